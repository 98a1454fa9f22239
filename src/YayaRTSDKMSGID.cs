/*
 * Zero-based request ids for the real-time SDK, running from 0 to 9.
 */
using UnityEngine;

public enum YayaRTSDKMSGID
{
    YayaRTSDKInit = 0,
    YayaRTSDKLogin, 
    YayaRTSDKLogout,
    YayaRTSDKSendTextMsg,  
    YayaRTSDKOpenMic,  
    YayaRTSDKCloseMic,  
    YayaRTSDKPauseVoicePlay,  
    YayaRTSDKResumeVoicePlay,  
    YayaRTSDKCheckVoicePlayState,     
    YayaRTSDKSettingMicMode,  
}
