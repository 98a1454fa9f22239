/*
 * Bridges the platform SDK calls to Java on Android. Each override gets UnityPlayer's static
 * currentActivity and calls the Java method of the same name with the same arguments. It returns
 * that method's int or string result where one exists. The using blocks release both JNI
 * references after every call, and no state is kept between calls.
 */
using UnityEngine;

public class ThirdPlatformForAndroid : ThirdPlatform
{
	public ThirdPlatformForAndroid()
	{
	}
	
	//调用ADX SDK版本更新检测，sdk先调用cocos2dx里面的dispatchUpdateEvent方法然后，返回值为int类型，由sdk内部控制：0未更新 1版本过低需要更新 2发现新版本需要更新 -1更新下载出错；返回值用于游戏启动是的逻辑
	public override int processSDKVersionUpdate()
	{
        // The Java method is looked up by name and argument types when called, so these must match
        // the activity's method exactly.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<int>("processSDKVersionUpdate");       // 参数不对时控制台会报错，导致的问题就是unity不调用initSdk等函数了
			}
		}
	}
	
    //登录流程交互：登录接口可以使用loginCallBack接收返回的token值，如果token为""则调用sdk登录界面，反之为判断是否过期，然后进入游戏
	public override void processSDKLogin(string _loginCallBack)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The callback string is forwarded as a Java String without inspection.
				jo.Call("processSDKLogin", _loginCallBack);
			}
		}
	}
	
	//登出帐号调用，调用sdk无登录界面，然后返回到sdk的回调里进行登录处理，有登录界面，然后返回
	public override void processSDKReLogin(int isSwitchAccount)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// isSwitchAccount goes across as a Java int, unchanged.
				jo.Call("processSDKReLogin", isSwitchAccount);
			}
		}
	}
	
	//返回登录界面
	public override void processGameRetureLoginScreen()
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("processGameRetureLoginScreen");;
			}
		}
	}
	
	// 1.2.0新增调用ADXSDK进入游戏函数, 在角色进入游戏时调用
	public override void processEnterGame(string accountMSG)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("processEnterGame", accountMSG);
			}
		}
	}

	/// <summary>
	/// Whatever int Java returns is passed back untouched; this class gives it no meaning.
	/// </summary>
	public override int processGameLogout()
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<int>("processGameLogout");
			}
		}
	}

	/// <summary>
	/// The count comes straight from the Java side, with no caching here.
	/// </summary>
	public override int getSDKUserCenterAmount()
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<int>("getSDKUserCenterAmount");
			}
		}
	}

	/// <summary>
	/// index is forwarded as is, with no range check on this side.
	/// </summary>
	public override void processSDKUserCenterForIndex(int index)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("processSDKUserCenterForIndex", index);
			}
		}
	}


	//新增获取是否需要调起平台界面
	public override int getIsOpenPlatformScreen(string payMSG)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The int answer is returned unchanged; callers interpret it.
				return jo.Call<int>("getIsOpenPlatformScreen", payMSG);
			}
		}
	}

	//新支付接口
	public override void processPlatformPay(string payMSG)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Nothing is returned here; any pay result must reach the game by some other route
				// than this call.
				jo.Call("processPlatformPay", payMSG);
			}
		}
	}

	//退出游戏 调用ADX SDK用客户的退出游戏接口退出。
	public override void processExitGame()
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("processExitGame");
			}
		}
	}
	
	//统计接口
	public override void statisticalInterface(string statisticalStr)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// statisticalStr is sent as one string; any structure inside it is left to the
				// Java side.
				jo.Call("statisticalInterface", statisticalStr);
			}
		}
	}

	//可配置的接口函数
	public override void getSDKConfig(string configStr)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("getSDKConfig", configStr);
			}
		}
	}
	
	//语言和货币符号10000021 10000022  101 102
	public override string getSDKConfigInfo(string configStr)
	{
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Java's string result is converted and returned directly.
				return jo.Call<string>("getSDKConfigInfo", configStr);
			}
		}
	}
	
	public override void pushLocalNotification(string content)
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Like every other method here, it opens and disposes fresh JNI references per
				// call.
				jo.Call("pushLocalNotification", content);
			}
		}
	}
	
}
