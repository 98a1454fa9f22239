using UnityEngine;
using System;
using System.IO;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class ThirdPlatformConfig : Singleton<ThirdPlatformConfig>
{
	#region SDK需求
	static public int AccountID = -1;
	static public uint PlayerID = 0;
	/// <summary>
	/// 角色名，其他平台为用户名
	/// </summary>
	static public string PlayerName = string.Empty;
	static public uint PlayerLevel = 0;

	static public string ServerID = string.Empty;
	static public string ServerName = string.Empty;
	static public string ServerIP = string.Empty;
	static public string ServerPoint = string.Empty;
	
	public string AndroidDeviceName = string.Empty;
	static public string AndroidAPKSign = string.Empty;
	static public int ThirdPlatform_GameID = 2;
	static public int ThirdPlatform_PlatformID = 30;
	static public int PHPServerType = 0;
	static public string ThirdPlatform_VersionRequestPHPURL = (Environment.GetEnvironmentVariable("GAME_WEB_URL") ?? "http://www.game.example") + "/Source/index"; //正式服
	static public string ThirdPlatform_VersionRequestPHPIP = (Environment.GetEnvironmentVariable("GAME_WEB_URL") ?? "http://203.0.113.10") + "/Source/index";
	static public string ThirdPlatform_NoticeRequestPEnd = "/type/502";
	static public string ThirdPlatform_Carrier = "examplestudio";
	static public string ThirdPlatform_Channel = "examplestudio";

    static public string ThirdPlatform_Adfrom1 = "examplestudio"; //渠道标识
    static public string ThirdPlatform_Adfrom2 = "examplestudio"; //推广渠道号
	
	static public bool isFristLogin = true;
	static public bool isFristEnterMainCity = true;
	
	static public string ThirdPlatform_PHPURL = Environment.GetEnvironmentVariable("GAME_WEB_URL") ?? string.Empty;
	static public string ThirdPlatform_PHPIP = string.Empty;

	static public bool isCreatePlayerSuccess = false;
	static public bool isShowDebug = false;
	#endregion

	public string GetCompanyName ()
	{
		return "ExampleStudio";
	}

	public ThirdPlatformAccessType GetThirdPlatformAccessType ()
	{
		return ThirdPlatformAccessType.RUGoogleForAOS;
	}

//        +++++++此处为SDK实施后的包名配置+++++++++

	public string GetBundleID (ThirdPlatformAccessType _platformType)
	{
		switch (_platformType) {
			case ThirdPlatformAccessType.MechanistForIOS:
				return "com.example.hos.ios";
			case ThirdPlatformAccessType.MechanistForAOS:
				return "com.example.hos.aos";

			case ThirdPlatformAccessType.SDKForIOS:
				return "com.example.hos.sdk.ios";

			case ThirdPlatformAccessType.PHLAppStoreForIOS:
				return "com.example.hos.phl.ios";
			case ThirdPlatformAccessType.PHLGoogleForAOS:
				return "com.example.hos.phl.aos";
			case ThirdPlatformAccessType.PHLAppStoreTestForIOS:
				return "com.example.hos.phl.test";
		
			case ThirdPlatformAccessType.DranoNexAppStoreForIOS:
				return "com.example.hos.partner.ios";
			case ThirdPlatformAccessType.DranoNexGoogleForAOS:
				return "com.example.hos.partner.aos";

			case ThirdPlatformAccessType.RUAppStoreForIOS:
				return "com.example.hos.rus.appstore";
			case ThirdPlatformAccessType.RUGoogleForAOS:
				return "com.example.hos.rus.google";
            
			case ThirdPlatformAccessType.None:
				return "com.example.hos";
			case ThirdPlatformAccessType.TWJalriZoForAOS:
				return "com.example.hos.hk.and";

			default:
				CatDebugger.LogError("GetCompnayName No this platform company name");
				return "com.example.hos";
		}	

	}

	public void SetPlatformIcon(ThirdPlatformAccessType _platformType, int[] _fileName)
	{
		string strOriginIcon = Application.dataPath + "/Logo/";
		string strTargetIconPath = "default/";
		switch (_platformType) 
		{
			case ThirdPlatformAccessType.MechanistForIOS:
				strTargetIconPath = "default/";
				break;
			case ThirdPlatformAccessType.MechanistForAOS:
				strTargetIconPath = "default/";
				break;
			case ThirdPlatformAccessType.SDKForIOS:
				strTargetIconPath = "test/";
				break;

			case ThirdPlatformAccessType.PHLAppStoreForIOS:
			case ThirdPlatformAccessType.PHLAppStoreTestForIOS:
			case ThirdPlatformAccessType.PHLGoogleForAOS:
				strTargetIconPath = "default/";
				break;

			case ThirdPlatformAccessType.DranoNexAppStoreForIOS:
			case ThirdPlatformAccessType.DranoNexGoogleForAOS:
				strTargetIconPath = "cylefen/";
				break;

			case ThirdPlatformAccessType.RUAppStoreForIOS:
			case ThirdPlatformAccessType.RUGoogleForAOS:
				strTargetIconPath = "ru/";
				break;
            
			case ThirdPlatformAccessType.None:
				strTargetIconPath = "default/";
				break;
			case ThirdPlatformAccessType.TWJalriZoForAOS:
				strTargetIconPath = "TWJalriZo/";
				break;

			default:
				break;
		}
		if(!strTargetIconPath.EndsWith("/")) strTargetIconPath += "/";

		foreach(int icon in _fileName)
		{
			if(!File.Exists(strOriginIcon + strTargetIconPath + icon + ".png"))
			{
				CatDebugger.LogError("Icon文件不存在：" + strOriginIcon + strTargetIconPath + icon + ".png");
			}
			else
			{
				if(File.Exists(strOriginIcon + icon + ".png"))
				{
					File.Delete(strOriginIcon + icon + ".png");
				}
				File.Copy(strOriginIcon + strTargetIconPath + icon + ".png", strOriginIcon + icon + ".png");
			}
		}
	}

	public void SetPlatformSplash(ThirdPlatformAccessType _platformType)
	{
		string strOriginIcon = Application.dataPath + "/Logo/";
		string strTargetIconPath = "default/";

		string[] Icons = new string[] {"splash_image_3by2.png", "splash_image_4by3.png", "splash_image_16by9.png"};

		switch (_platformType) 
		{
			case ThirdPlatformAccessType.MechanistForIOS:
				strTargetIconPath = "default/";
				break;
			case ThirdPlatformAccessType.MechanistForAOS:
				strTargetIconPath = "default/";
				break;
			case ThirdPlatformAccessType.SDKForIOS:
				strTargetIconPath = "default/";
				break;
			case ThirdPlatformAccessType.PHLAppStoreForIOS:
			case ThirdPlatformAccessType.PHLAppStoreTestForIOS:
			case ThirdPlatformAccessType.PHLGoogleForAOS:
				strTargetIconPath = "default/";
				break;

			case ThirdPlatformAccessType.DranoNexAppStoreForIOS:
			case ThirdPlatformAccessType.DranoNexGoogleForAOS:
				strTargetIconPath = "cylefen/";
				break;

			case ThirdPlatformAccessType.RUAppStoreForIOS:
			case ThirdPlatformAccessType.RUGoogleForAOS:
				strTargetIconPath = "ru/";
				break;
                
			case ThirdPlatformAccessType.None:
				strTargetIconPath = "default/";
				break;

			case ThirdPlatformAccessType.TWJalriZoForAOS:
				strTargetIconPath = "TWJalriZo/";
				break;
			default:
				break;
		}
		if(!strTargetIconPath.EndsWith("/")) strTargetIconPath += "/";

		foreach(string icon in Icons)
		{
			if(!File.Exists(strOriginIcon + strTargetIconPath + icon))
			{
				CatDebugger.LogError("Icon文件不存在：" + strOriginIcon + strTargetIconPath + icon);
			}
			else
			{
				if(File.Exists(strOriginIcon + icon))
				{
					File.Delete(strOriginIcon + icon);
				}
				File.Copy(strOriginIcon + strTargetIconPath + icon, strOriginIcon + icon);
			}
		}
	}

	public ThirdPlatformAccessType GetLoginPlatformName()
	{
		if(GetThirdPlatformAccessType() == ThirdPlatformAccessType.MechanistForAOS || GetThirdPlatformAccessType() == ThirdPlatformAccessType.MechanistForIOS)
		{
			return ThirdPlatformAccessType.None;
		}
		else
		{
			return GetThirdPlatformAccessType();
		}
	}
	
	public bool IsThirdPlatform()
	{
		if (GetThirdPlatformAccessType() == ThirdPlatformAccessType.None || 
			GetThirdPlatformAccessType() == ThirdPlatformAccessType.MechanistForAOS || 
			GetThirdPlatformAccessType() == ThirdPlatformAccessType.MechanistForIOS) return false;
		else return true;
	}

	public bool IsHaveThirdInterface()
	{
		if(GetThirdPlatformAccessType() == ThirdPlatformAccessType.None) return false;
		return true;
	}
}
