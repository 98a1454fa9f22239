/*
 * Stands in for the SDK on iOS with empty bodies. Value-returning methods give 0 or an empty
 * string, so callers see fixed results and no platform action takes place.
 */
using UnityEngine;

public class ThirdPlatformForIOS : ThirdPlatform
{
	public ThirdPlatformForIOS()
	{
	}
	
	//调用ADX SDK版本更新检测，sdk先调用cocos2dx里面的dispatchUpdateEvent方法然后，返回值为int类型，由sdk内部控制：0未更新 1版本过低需要更新 2发现新版本需要更新 -1更新下载出错；返回值用于游戏启动是的逻辑
	public override int processSDKVersionUpdate()
	{
		// Always 0, which the comment above lists as not updated, so startup carries on without an
		// update step.
		return 0;
	}
	
    //登录流程交互：登录接口可以使用loginCallBack接收返回的token值，如果token为""则调用sdk登录界面，反之为判断是否过期，然后进入游戏
	public override void processSDKLogin(string _loginCallBack)
	{
	}
	
	//登出帐号调用，调用sdk无登录界面，然后返回到sdk的回调里进行登录处理，有登录界面，然后返回
	public override void processSDKReLogin(int isSwitchAccount)
	{
	}
	
	//返回登录界面
	public override void processGameRetureLoginScreen()
	{
	}
	
	// 1.2.0新增调用ADXSDK进入游戏函数, 在角色进入游戏时调用
	public override void processEnterGame(string accountMSG)
	{
	}

	public override int processGameLogout()
	{
		return 0;
	}

	public override int getSDKUserCenterAmount()
	{
		return 0;
	}

	public override void processSDKUserCenterForIndex(int index)
	{
	}


	//新增获取是否需要调起平台界面
	public override int getIsOpenPlatformScreen(string payMSG)
	{
		return 0;
	}
	
    public override void processPlatformPay(string payMSG)
	{
	}
	
	//退出游戏 调用ADX SDK用客户的退出游戏接口退出。
	public override void processExitGame()
	{
	}
	
	//统计接口
	public override void statisticalInterface(string statisticalStr)
	{
	}

	//可配置的接口函数
	public override void getSDKConfig(string configStr)
	{
	}
	
	//语言和货币符号10000021 10000022  101 102
	public override string getSDKConfigInfo(string configStr)
	{
		// An empty string rather than null, so callers get a usable value.
		return string.Empty;
	}
	
	public override void pushLocalNotification(string content)
	{
	}
	
}
