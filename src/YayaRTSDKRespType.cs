using UnityEngine;

/// <summary>
/// Explicit, gap-free response ids from 0 to 11, which keep their values if members are reordered.
/// </summary>
public enum YayaRTSDKRespType
{
    LoginResp = 0,
    ReLoginResp = 1,
    LogoutResp = 2,
    SendTextMsgResp = 3,
    ReceiveTextMsgResp = 4,
    MicStateResp = 5,
    VoiceStateResp = 6,
    SendRTVoiceErrResp = 7,
    UserStatusResp = 8,
    KickOutResp = 9,
    SettingMicModeResp = 10,
    MicModeChangeResp = 11,
}
