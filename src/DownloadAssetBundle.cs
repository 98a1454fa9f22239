/*
 * Downloads a URL to a local file on a background thread. It either makes a full download with
 * retries or resumes an existing partial file. The URL, path and callback are static and set just
 * before each thread starts, so a second call replaces them for any thread still running. Both
 * thread bodies finish through DownloadFinishCallBack, which invokes the callback on that worker
 * thread.
 */
using System;
using System.IO;
using System.Threading;
using System.Net;


/// <summary>
/// 使用断点下载
/// </summary>

[Obsolete("下载使用RemoteFile类型")]
public class DownloadAssetBundle : Singleton<DownloadAssetBundle>
{
	//--------------------------------------------------DownloadAllFile Params----（可多线程下载）
	public static Thread th1;	
	public static string downloadURL = string.Empty;
    public static string saveFilePath = string.Empty;	
	/// <summary>
	/// Must be non-null before a thread finishes, since DownloadFinishCallBack invokes it without a
	/// check.
	/// </summary>
	public static Action<EResult> onComplete;
	/// <summary>
	/// Fraction from 0 to 1, written only by DownFile on its worker thread and reset to 0 when a
	/// full download starts.
	/// </summary>
	public float progress;
	
	//--------------------------------------------------DownloadFPointFile Params----（断点、单线程下载）
	public static Thread th2;	
	bool stop;
	byte[] buffer;

	public void DownloadAllFile(string _downloadURL, string _saveFilePath, Action<EResult> _onComplete,bool isCreateDirectory = true)
	{
		downloadURL = _downloadURL;
		saveFilePath = _saveFilePath;
		onComplete = _onComplete;
		progress = 0;
		
		if(isCreateDirectory)
		{
			string d = Path.GetDirectoryName(saveFilePath);
			if(!Directory.Exists(d))
				Directory.CreateDirectory(d);
		}
		
		stop = false;		
		th1 = new Thread(new ThreadStart(DownFile));
		th1.Start();
	}
	
	public void DownloadNextFile(string _downloadURL, string _saveFilePath, Action<EResult> _onComplete)
	{
		downloadURL = _downloadURL;
		saveFilePath = _saveFilePath;
		onComplete = _onComplete;
	
		string d = Path.GetDirectoryName(saveFilePath);
		if(!Directory.Exists(d))
			Directory.CreateDirectory(d);
		
		th2 = new Thread(new ThreadStart(FPointDown));
		th2.Start();
	}

	/// <summary>
	/// Tries up to 10 times with a 2-second timeout. Each attempt recreates the file with
	/// FileMode.Create, so a failed attempt's partial data is discarded. Example: 1024 of 4096
	/// bytes read gives progress 0.25. The finally block closes the file and response even after
	/// success, and the result goes to the callback once, after the loop.
	/// </summary>
	public void DownFile()
	{
		bool isSuccess = false;
		int errTryCount = 0;
        while (errTryCount < 10 && !isSuccess) // 尝试次数
		{
			errTryCount++;
			Uri url = null;
			HttpWebRequest req = null;
			HttpWebResponse reponse = null;
			FileStream fs = null;
			
			try
			{
				url = new Uri(downloadURL);
				req = (HttpWebRequest)WebRequest.Create(url);

				req.Timeout = 2 * 1000;
				req.ServicePoint.Expect100Continue = false;
				req.Method = "GET";
				reponse = (HttpWebResponse)req.GetResponse();
				Stream stream = reponse.GetResponseStream();
				fs = new FileStream(saveFilePath, FileMode.Create, FileAccess.Write);

				long fileSize = reponse.ContentLength;
				int allReadLength = 0; //临时计数变量，记录已经下载的大小
				int readLength = 0; //通知每次从网络上读取到的长度

				// The 4096-byte buffer is allocated once per instance and reused by later
				// downloads.
				if(buffer==null)
					buffer = new byte[4096];
				
				while ((readLength = stream.Read(buffer, 0, buffer.Length)) != 0)
				{
					fs.Write(buffer, 0, readLength); //写入文件
					allReadLength = allReadLength + readLength; //为已经下载的大小赋值 
					progress = (float)allReadLength / reponse.ContentLength; //进度条赋值;                   
				}

				stream.Close();
				fs.Close();
				isSuccess = true;
				break;// 成功要退出啊完成工作
			}
			catch (Exception ex)
			{
				CatDebugger.LogError(ex.ToString());
				isSuccess =false;
				continue;
			}
			finally
			{
				if (fs != null) fs.Close();
				if (reponse != null) reponse.Close();
				if (req != null) req.Abort();
			}
		}

		if (isSuccess)
		{
			DownloadFinishCallBack(EResult.Success);
		}			
		else
		{
			DownloadFinishCallBack(EResult.Failed);
        }			
    }
	
	/// <summary>
	/// A first request only reads the total length. The existing file length becomes the start
	/// offset, and the second request asks for a byte range from there. Example: total 10000 with
	/// 4000 bytes on disk gives a range starting at 4000, and the new bytes are appended. A file
	/// already at or beyond the total length reports success without downloading.
	/// </summary>
	public void FPointDown()
	{
		FileStream fs = null;
		Stream ns = null;
		try
		{
		HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(downloadURL);
		HttpWebRequest httpReq2 = (HttpWebRequest)WebRequest.Create(downloadURL);
		
		long totalBytes;
		using (WebResponse probe = httpReq2.GetResponse())
			totalBytes = probe.ContentLength;
		long startPos = 0;
		
		if (File.Exists(saveFilePath))
		{
			fs = File.OpenWrite(saveFilePath);
			startPos = fs.Length;
			
			if (totalBytes - startPos <= 0)
			{
				fs.Close();
				CatDebugger.Log("已经完成下载成功！");
				DownloadFinishCallBack(EResult.Success);
				return;
			}
			// OpenWrite leaves the position at 0, so seeking startPos from Current moves to the
			// end of the existing data.
			fs.Seek(startPos, SeekOrigin.Current); //移动文件流中的当前指针
		}
		else
		{
			fs = new FileStream(saveFilePath, FileMode.Create);
		}
		if (startPos > 0)
		{
			httpReq.AddRange((int)startPos);
		}
		
		ns = httpReq.GetResponse().GetResponseStream();
		
		int nReadSize = 0;
		int BufferSize = 8192;
		byte[] bytes = new byte[BufferSize];
		
		nReadSize = ns.Read(bytes, 0, BufferSize);
		while (nReadSize > 0)
		{
			//断点续传读的方式
			fs.Write(bytes, 0, nReadSize);
			nReadSize = ns.Read(bytes, 0, BufferSize);
			CatDebugger.Log("已经下载:" + fs.Length / 1024 + "kb/" + totalBytes / 1024 + "kb----" + ((double)fs.Length / (double)totalBytes).ToString() + "%");		
		}
		ns.Close();
		fs.Close();
		}
		catch (Exception ex)
		{
			// Any failure reports Failed once and returns before the success call below; the
			// finally block still closes both streams.
			CatDebugger.LogError(ex.ToString());
			DownloadFinishCallBack(EResult.Failed);
			return;
		}
		finally
		{
			if (ns != null) ns.Close();
			if (fs != null) fs.Close();
		}
		
		DownloadFinishCallBack(EResult.Success);
	}	
	

	void DownloadFinishCallBack(EResult result)
	{
		onComplete(result);
	}	

	public void StopThread()
	{
		stop = true;
	}
}
