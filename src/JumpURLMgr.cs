/*
 * Fetches a jump information string from a configured URL and uses it to repoint the PHP endpoints
 * and platform ID in ThirdPlatformConfig. BeginGetServerListURL picks the URL and starts
 * RequestJumpURLInfo, which tries WWW once and then HttpWebRequest up to ten times. On success,
 * UpdateJumpURL parses the reply, rewrites the config and passes the text to the SDK setup.
 * Callers poll IsDone and Error: IsDone turns true only after a successful parse, and Error holds
 * the latest failure message.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections;
using UnityEngine;

public class JumpURLMgr : Singleton<JumpURLMgr> 
{
    //单例构造
	public JumpURLMgr(){}

	private bool isDone;
	public bool IsDone 
	{
		get { return isDone; }
	}

	private string error;

	private string jumpURLInfo = string.Empty;
	public string JumpURLInfo 
	{
		get { return jumpURLInfo; }
	}

	public string Error 
	{
		get { return error; }
	}

	/// <summary>
	/// 开始获取跳转地址 并且服务器列表
	/// </summary>
	public void BeginGetServerListURL()
	{
		isDone = false;
		error = null;

		// The configured URL is the default; the test jump URL replaces it only when debug display
		// and the test flag are both on, and an empty test URL falls back to the configured one.
		string jumpURL = Config.GetConfig().PHP_Jump_URL;

		//使用测试服的跳转地址
        if (ThirdPlatformConfig.isShowDebug && DebugAsset.Use_TestJumpURL )
	    {
	        jumpURL = DebugAsset.JumpTest_Url;

	        if (string.IsNullOrEmpty(jumpURL))
	        {
	            jumpURL = Config.GetConfig().PHP_Jump_URL;
	        }
	    }
	    
		// An empty URL records an error, but the coroutine is still started below.
		if (string.IsNullOrEmpty(jumpURL))
		{
			error = "jumpURL is null or empty!";
		}

		// Without a CoDelegator no request starts, so IsDone stays false and Error says why.
		if (SingletonMonoBehaviour<CoDelegator>.IsValid()) 
		{
			SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(RequestJumpURLInfo(jumpURL));
		}
		else 
		{
			error = "CoDelegator is null 无法启动协程获取服务器列表";
		}
	}

	/// <summary>
	/// 更新跳转地址 如果 PHPURL 和 PHPIP URL改变 也要一起更新
	/// </summary>
	void UpdateJumpURL()
	{
        string _PHPURL = string.Empty;
        string _PHPIP = string.Empty;		//直接使用服务器地址下载

		// Stays 0 when the reply has no third section.
		int _platformID = 0;         //srvSelectID=0

		if (string.IsNullOrEmpty(jumpURLInfo))
		{
			error = "跳转信息为空!!!!!!!!!!!!!!!!!!";
			return;
		}

		// Drops one trailing newline so it does not end up in the last field.
		if( jumpURLInfo.EndsWith("\n") ){
			jumpURLInfo = jumpURLInfo.Substring( 0, jumpURLInfo.Length - 1 );
		}
		//分析返回字符串
        //形式： RKPHPURL;RKPHPURLIPï¼RKSDKPlatform; 
        string[] phpURLMsg = jumpURLInfo.Split( new string[] { "||" }, System.StringSplitOptions.RemoveEmptyEntries );
        // The reply splits on "||". The first section holds the PHP URL and IP separated by ";",
        // and the third section, when present, holds the platform ID, parsed with int.Parse, so a
        // non-numeric value throws.
        if (phpURLMsg.Length > 0)
        {
            //RKPHPURL;RKPHPURLIP
            string[] address = phpURLMsg[0].Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (address.Length > 0)
            {
                _PHPURL = address[0];   //RKPHPURL   <<<===重先要更新的信息
                ThirdPlatformConfig.ThirdPlatform_PHPURL = _PHPURL;
            }
            if (address.Length > 1)
            {
                _PHPIP = address[1];    //RKPHPURLIP    <<<===重先要更新的信息
                ThirdPlatformConfig.ThirdPlatform_PHPIP = _PHPIP;
            }
        }

        if (phpURLMsg.Length > 2)
        {
            _platformID = int.Parse( phpURLMsg[2] );
        }

        
        //替换自检
        string tmpCheckURL = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL;
        // Keeps the path from the last ".com/" and prefixes the new PHP URL: for "x.com/a/v.php"
        // the index is 1, the substring starts at 5 and yields "/a/v.php", so the result is the
        // new URL plus "/a/v.php". Nothing changes when ".com/" is absent or at position 0.
        if (tmpCheckURL.LastIndexOf(".com/") > 0)
        {
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = _PHPURL +
                tmpCheckURL.Substring(tmpCheckURL.LastIndexOf(".com/") + 4, tmpCheckURL.Length - tmpCheckURL.LastIndexOf(".com/") - 4);
        }

        // Same rewrite for the IP endpoint, using the new PHP IP.
        string tmpCheckIP = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP;
        if (tmpCheckIP.LastIndexOf(".com/") > 0)
        {
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPIP = _PHPIP +
                tmpCheckIP.Substring(tmpCheckIP.LastIndexOf(".com/") + 4, tmpCheckIP.Length - tmpCheckIP.LastIndexOf(".com/") - 4);
        }

        ThirdPlatformConfig.ThirdPlatform_PlatformID = _platformID;

        //先用新数据初始化SDK
        Singleton<ThirdPlatformManager>.Instance.getSDKConfig( StringUtil.StringBuild( 11, ";_;_;", jumpURLInfo ) );

		isDone = true;
		error = null;
	}


	IEnumerator RequestJumpURLInfo( string _url )
	{
		bool isSuccess = false;
		int retryCount = 0;

		// Makes a single WWW attempt; its failure clears jumpURLInfo before the fallback.
		while ( (retryCount < 1 ) && !isSuccess ) 
		{
			retryCount ++;
			using ( WWW wwwObj = new WWW( _url ) ) 
			{
				int startTime = System.Environment.TickCount;
				while (!wwwObj.isDone) 
				{
					yield return null;
				}

				if (wwwObj.error != null) 
				{
					CatDebugger.LogError( string.Format("第{0}次 跳转地址数据请求失败(WWW方式)！", retryCount) );
					jumpURLInfo = string.Empty;
				}

				if (wwwObj.error == null && wwwObj.isDone) 
				{
					isSuccess = true;
					CatDebugger.Log("跳转地址 数据请求成功！");
					jumpURLInfo = wwwObj.text;
					break;
				}
			}
		}

		if ( !isSuccess ) 
		{
			// Fallback of up to 10 HttpWebRequest GETs with a 3000 ms timeout; a failure starting
			// or reading the response aborts the request and moves to the next try.
			retryCount = 0;
			//当WWW方式访问失败的时候 尝试HttpWebRequest 访问
			while ( (retryCount < 10) && !isSuccess ) 
			{
				retryCount ++;

				HttpWebRequest request = null;
				request = (HttpWebRequest)WebRequest.Create( _url );
				request.Timeout = 3000;//HTTP请求的超时时间，单位毫秒
				request.ServicePoint.Expect100Continue = false;
				request.Method = "GET";
				request.ContentType = "text/html;charset=UTF-8";

				IAsyncResult asyncResult = null;
				try 
				{
					asyncResult = request.BeginGetResponse(null, null);
				}
				catch(Exception e) 
				{
					CatDebugger.LogException( e );
					request.Abort();
					continue;
				}

				// A null async result aborts, and the loop simply goes on to the next attempt.
				if ( asyncResult == null) 
				{
					request.Abort();
				} 
				else 
				{
					while (!asyncResult.IsCompleted) 
					{
						yield return null;
					}

					HttpWebResponse response = null;
					try 
					{
						response = request.EndGetResponse(asyncResult) as HttpWebResponse;
						Stream myResponseStream = response.GetResponseStream();
						StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);

						jumpURLInfo = myStreamReader.ReadToEnd();

						myStreamReader.Close();
						myResponseStream.Close();
						response.Close();
						request.Abort();

						isSuccess = true;
						error = null;

					}
					catch (Exception e) 
					{
						CatDebugger.LogException( e );

						if ( response != null )
						{
							response.Close();	
						}
						request.Abort();

						error = e.Message;
						continue;
					}
					break;
				}
			}
		}

		// Only a successful fetch runs UpdateJumpURL; otherwise IsDone stays false and Error keeps
		// the last exception message or a generic one.
		if (isSuccess) 
		{
			this.UpdateJumpURL();
		}
		else 
		{
			CatDebugger.LogError("尝试多次 无法获取跳转地址！");
			if ( error == null ) 
			{
				error = "尝试多次 无法获取跳转地址！";
			}
		}
	}
}
