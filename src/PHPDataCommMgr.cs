/*
 * Posts form-encoded parameters to a PHP endpoint and reports the reply through a callback taking
 * a success flag and text. RequestDataForWWWPost tries WWW posts up to the retry count. If none
 * returns a non-empty body, it starts RequestDataForHttpPost with the same arguments, which
 * retries with HttpWebRequest and always ends by calling the callback. The callback therefore
 * fires at most once: with the body on success, or with false and the last error after all
 * attempts fail. Invalid arguments end without calling it.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PHPDataCommMgr : Singleton<PHPDataCommMgr>
{
    //单例构造
    public PHPDataCommMgr() {}

    /// <summary>
    /// 请求PHP服务器数据
    /// </summary>
    /// <returns>数据请求逻辑处理协程对象</returns>
    /// <param name="_PHPDataRequestURL">PHP服务器地址.</param>
    /// <param name="_Parameters">数据请求的参数.</param>
    /// <param name="_RetryNum">尝试请求次数</param>
    /// <param name="_OnComplete">数据请求结果回调</param>
    public IEnumerator RequestDataForWWWPost(string _PHPDataRequestURL, IDictionary<string, string> _Parameters, 
        int _RetryNum = 3, Action<bool, string> _OnComplete = null)
    {
        // Null parameters or an empty URL end the coroutine at once without invoking the callback.
        if ( null == _Parameters || null == _PHPDataRequestURL || _PHPDataRequestURL.Length == 0 )
        {
            Debug.LogError("PHPDataComm post 参数有错");
            yield break;
        }

        int count = 0;
        bool isSuccess = false;

        // The body is encoded once and reused for each attempt.
        byte[] data = Encoding.UTF8.GetBytes(PostEncode(_Parameters));
        while ( count < _RetryNum && !isSuccess )
        {
            count++;
            using ( WWW PostData = new WWW(_PHPDataRequestURL, data) )
            {
                while (!PostData.isDone)
                {
                    yield return null;
                }

                // An error or an empty body both count as a failed attempt; only a non-empty body
                // succeeds and calls back with true.
                if (null != PostData.error)
                {
                    CatDebugger.LogError( "WWW PHP数据通信 Post请求数据失败：" + PostData.error + "已经尝试" + count + "次" );
                }
                else if( !string.IsNullOrEmpty(PostData.text) )
                {
                    CatDebugger.Log("WWW PHP数据通信 Post请求数据成功：" + PostData.text);
                    isSuccess = true;

                    if ( null != _OnComplete )
                    {
                        _OnComplete(true, PostData.text);
                    }
                    break;
                }
            }
            // Reached only after a failed attempt, since a success breaks out of the loop first;
            // Thread.Sleep blocks the calling thread for 100 ms.
            System.Threading.Thread.Sleep(100);//休眠100毫秒
        }
        
        // The WWW path never reports failure itself; the HttpWebRequest fallback does.
        if ( !isSuccess ) 
        {
            CoDelegator.Coroutine( this.RequestDataForHttpPost( _PHPDataRequestURL, _Parameters, _RetryNum, _OnComplete ) );
        }
    }

    /// <summary>
    /// 请求PHP服务器数据 使用HttpWebRequest
    /// </summary>
    /// <returns>数据请求逻辑处理协程对象</returns>
    /// <param name="_PHPDataRequestURL">PHP服务器地址.</param>
    /// <param name="_Parameters">数据请求的参数.</param>
    /// <param name="_retryCount">尝试请求次数</param>
    /// <param name="_OnComplete">数据请求结果回调</param>
    public IEnumerator RequestDataForHttpPost(string _PHPDataRequestURL, IDictionary<string, string> _Parameters, 
        int _retryCount = 3, Action<bool, string> _OnComplete = null)
    {
        bool bSucceed = false;
        int retry = 0;
        string retMessage = string.Empty;

        while (retry < _retryCount && !bSucceed)
        {
            retry++;

            // A new cookie container and request are made per attempt, so nothing carries over
            // between retries.
            CookieContainer cookie = new CookieContainer();
            var request = (HttpWebRequest)WebRequest.Create(_PHPDataRequestURL);

            //安排请求的数据发送到 php服务器
            request.ServicePoint.Expect100Continue = false;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.CookieContainer = cookie;
            request.Timeout = 3000;//HTTP请求的超时时间，单位毫秒
            // ContentLength must match the byte count written to the request stream below.
            byte[] data = Encoding.UTF8.GetBytes(PostEncode(_Parameters));
            request.ContentLength = data.Length;

            // A failure writing the body aborts the request, records the message and moves to the
            // next attempt.
            try 
            {
                using (Stream stream = request.GetRequestStream()) 
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            catch (Exception e) 
            {
                CatDebugger.LogException(e);
                request.Abort();
                bSucceed = false;
                retMessage = e.Message;
                continue;
            }

            IAsyncResult asyncResult = null;
            try 
            {
                asyncResult = request.BeginGetResponse(null, null);
            }
            catch(Exception e) 
            {
                CatDebugger.LogException( e );
                request.Abort();
                bSucceed = false;
                retMessage = e.Message;
                continue;
            }

            // A null async result records a message, and with no break the loop moves to the next
            // attempt.
            if (null == asyncResult) 
            {
                request.Abort();
                bSucceed = false;
                retMessage = "asyncResult is null!";
            } 
            else 
            {
                // Polls each frame and aborts once the elapsed time passes request.Timeout (3000
                // ms); after an abort, EndGetResponse throws and the catch treats the attempt as
                // failed.
                float startTime = Time.realtimeSinceStartup;
                while (!asyncResult.IsCompleted) 
                {
                    if ((Time.realtimeSinceStartup - startTime) * 1000f > request.Timeout)
                    {
                        request.Abort();
                        break;
                    }
                    yield return null;
                }

                HttpWebResponse response = null;
                try 
                {
                    // On success, the whole body is read as UTF-8 and becomes retMessage.
                    response = request.EndGetResponse(asyncResult) as HttpWebResponse;
                    response.Cookies = cookie.GetCookies(response.ResponseUri);
                    Stream myResponseStream = response.GetResponseStream();
                    StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
                    string retString = myStreamReader.ReadToEnd();

                    myStreamReader.Close();
                    myResponseStream.Close();
                    response.Close();
                    request.Abort();

                    bSucceed = true;
                    retMessage = retString;
                }
                catch (Exception e) 
                {
                    bSucceed = false;
                    if (null != response)
                    {
                        response.Close();
                    }
                    request.Abort();
                    CatDebugger.LogException(e);
                    retMessage = e.Message;

                    CatDebugger.LogError( "http PHP数据通信 Post请求数据失败：" + retMessage + "已经尝试" + retry + "次" );
                    System.Threading.Thread.Sleep(100);//休眠100毫秒
                    continue;
                }
                break;
            }
        }

        // Called once after the loop, e.g. with _retryCount 3 and three failures it receives false
        // and the third attempt's error message.
        if(null != _OnComplete)
        {
            _OnComplete(bSucceed, retMessage);
        }
    }

    /// <summary>
    /// 字符编码转换
    /// </summary>
    /// <returns>编码转换后的字符串.</returns>
    /// <param name="parameters">等待编码转换的数据.</param>
    static string PostEncode(IDictionary<string, string> parameters)
    {
        // Joins escaped key=value pairs with "&" in the dictionary's enumeration order, e.g.
        // {a:"1", b:null} gives a=1&b=, since null values become empty.
        StringBuilder buf = new StringBuilder();
        int i = 0;
        foreach (var pair in parameters)
        {
            if (i > 0)
            {
                buf.AppendFormat("&{0}={1}", WWW.EscapeURL(pair.Key), WWW.EscapeURL(pair.Value ?? string.Empty));
            }
            else
            {
                buf.AppendFormat("{0}={1}", WWW.EscapeURL(pair.Key), WWW.EscapeURL(pair.Value ?? string.Empty));
            }
            i++;
        }
        string ret_str = buf.ToString();
        
        // The encoded body is logged at warning level before it is returned.
        CatDebugger.LogWarning("<color=red>http send:</color>" + ret_str);
        
        return ret_str;
    }
}
