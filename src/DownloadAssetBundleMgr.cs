using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using Debug = UnityEngine.Debug;
using System.Security.Cryptography;

public class DownloadAssetBundleMgr : Singleton<DownloadAssetBundleMgr> {

	public class DownloadItem : IDisposable
	{
		public string shortPath;
		public string DownloadUrl;
		public string fileName;
		public string sourcePath;
		public string targetPath;
		public int version;
		public bool isDecompressFile;
		public bool deleteSourceFile;
		public int wwwDownloadCount;
		public int httpDownloadCount;
		public bool isLocalFile;
		public int Size;
		public string Crc;

		public DownloadItem ()
		{
			Reset();
		}

		public void Reset()
		{
			httpDownloadCount = 0;
			wwwDownloadCount = 0;
			DownloadUrl = string.Empty;
			sourcePath  = string.Empty;
			targetPath  = string.Empty;
			isDecompressFile = false;
			deleteSourceFile = false;
			Size = 0;
			Crc = string.Empty;
		}

		public void Dispose()
		{
			Reset();
		}
	}

	public const int bigFileSize = 10*1024;	//大于 10 k的文件使用同步解压 小于 10 K的文件使用异步接压

	//备添加后缀
	private List<string> mNeedDownloadSuffixList = new List<string> (){".7z" ,".bank",".ini",".unity3d"};
	//具体下载的资源
	private List<RefAssetVersion> mPriorityAssetBundle = new List<RefAssetVersion>();

	//此次实际待下载的资源
	private List<RefAssetVersion> mToDownloadList = new List<RefAssetVersion>();
	//此次实际需要解压的资源
	private List<RefAssetVersion> mToDecompressList = new List<RefAssetVersion>();

	//已经下载完成等待解压完成的资源
	private List<DownloadItem> mProcessAssetList  = new List<DownloadAssetBundleMgr.DownloadItem>();

	//用于记录该资源之前是否已经下载过
	private static int sLoadedPriority = 0;

	public int threadCount = 4;

	public int ProcessTotalCount 		= 0;
	public int ProcessCompleteCount 	= 0;
	public int DownloadTotalCount 		= 0;
	public int DownloadCompleteCount 	= 0;

	//记录玩家是否拒绝了下载请求 退出了游戏
	private bool isQuitGame = false;
	//记录下载资源总尺寸
	public long mDownloadAssetSize = 0;
	//解压失败数量
	public int decompressFailCount = 0;

	public static bool UseDisk = true; //useDisk flag

	private exPool<RemoteFile> remoteFilePool = null;
	private bool InErrorProcessing = false;

	private float progress;
	public float Progress
	{
		get { return progress;}
		set
		{
			progress = value;
			UncompressWin.UpdateProgress2(progress);
			int progreseNumber = (int)(progress * 100);
			string temp_str = string.Format("{0}%",progreseNumber);
			int current = Singleton<DownloadAssetBundleMgr>.Instance.ProcessCompleteCount;
			int total	= Singleton<DownloadAssetBundleMgr>.Instance.ProcessTotalCount;
			if(total!=0 && current != total) //解压过程中设置一开始total为0 后面为真正的结果总数
			{
				temp_str += string.Format(" ({0}/{1})", current, total);
			}

			UncompressWin.UpdateProgressTip(temp_str);
		}
	}

	private BundleProgressState progressState;

	public BundleProgressState ProgressState
	{
		get { return progressState; }
	}

	public IEnumerator DownloadProrityAssetBundle(int _prority)
	{
		if(_prority <= sLoadedPriority)
		{
			printf("当前需要下载的资源优先级小于内存已经加载的最大优先级，说明该资源已经加载过了");
			yield break;
		}
		Application.targetFrameRate = 1000;

		mPriorityAssetBundle.Clear();
		mToDownloadList.Clear();
		mToDecompressList.Clear();
		mDownloadAssetSize = 0;
		ProcessTotalCount 		= 0;
		ProcessCompleteCount 	= 0;
		isQuitGame 				= false;
		decompressFailCount     = 0;
		progress = 0;
		progressState = BundleProgressState.none;

		if(!LocalSave.GetBool("copyAssetFinished"))
		{
			Debug.Log("------------------- 开始执行Android拷贝Asset资源至目标路径 -------------------");

			var __time = Time.realtimeSinceStartup;
			float _temp_process = 0;
#if (UNITY_ANDROID && UNITY_EDITOR) || UNITY_ANDROID

			(Singleton<ThirdPlatformManager>.Instance).getSDKConfig((int)InfoType.ASSET_BUNDLE_INSTALL + ";_;_;" + "0" + ";_;_;"
							+"InstallAssetBundle/android"+ ";_;_;" + LocalSave.GetLocalPath());
 
			while (!ThirdPlatformManager.copyAssetsFileFinish)
			{
				_temp_process = 0.1f + ((Time.realtimeSinceStartup - __time)/300.0f);

				if(_temp_process > 0.2f)
					_temp_process = 0.2f;

				Debug.Log("------------------- _temp_process : " + _temp_process + " -------------------");

				Progress = _temp_process;

				yield return null;
			}

			__time = Time.realtimeSinceStartup - __time;
			Debug.Log("------------------- 拷贝完毕, 用时 : " + __time + " -------------------");
#endif
		}

		//设置最大线程数
		ThreadPool.SetMaxThreads(threadCount,threadCount);
		mPriorityAssetBundle = Singleton<RefAssetVersionMgr>.Instance.FilterToPriority(_prority);
		bool isNeedDownload = false;
		int wwwCount = 0;
		int toDecompressCount = 0;
		progressState = BundleProgressState.prepare;

		UncompressWin.SetLoadingInfo(string.Empty);
        UncompressWin.SetShowTip(true);
        UncompressWin.SetTipInfo(GameMessage.GetLang("InitGameAsset"));

		for(int index = 0 ; index< mPriorityAssetBundle.Count; index++)
		{
			//准备阶段 进度为0.2f
			Progress = 0.2f + (index * 0.1f/mPriorityAssetBundle.Count);
			RefAssetVersion asset = mPriorityAssetBundle[index];
			isNeedDownload = false;
			for(int i = 0; i<mNeedDownloadSuffixList.Count; i++)
			{
				if(asset.Path.EndsWith(mNeedDownloadSuffixList[i]))
				{
					isNeedDownload = true;
					break;
				}
			}
			if(!isNeedDownload)
				continue;

			//如果是直接来自加载包的资源
			if(asset.IsFromInstal())
			{
				//判断下载资源是否已经存在指定文件夹
				if(!File.Exists(asset.GetLoadUrl()))
				{
					string AssetPath = asset.GetUrl();
					string destFilePath = asset.GetLoadUrl ();// 资源读取路径    
					if (!string.IsNullOrEmpty(asset.SevenZIPUrl))
					{
						destFilePath = asset.SevenZIPUrl;//7z读取路径
					}

					string dstPath =  Path.GetDirectoryName(asset.GetLoadUrl());//资源保存路径

					if(!dstPath.EndsWith("/"))
						dstPath +="/";

                    string outpath = Path.GetDirectoryName(dstPath);

					if (!Directory.Exists(outpath))//如果资源目录不存在，就创建资源目录
					{
						Directory.CreateDirectory(outpath);
					}

					if (!File.Exists(destFilePath))
					{
						Debug.Log("|-------- 目标路径里找不到7z文件 , 可能为资源拷贝失败 : " + destFilePath);
						if (AssetPath.StartsWith("jar:file://") || AssetPath.StartsWith("file://"))//Android读取资源 
						{
							if (Application.platform == RuntimePlatform.Android)
							{
								if (wwwCount > 10)
								{
									yield return null;
								}

								using(WWW www = new WWW(AssetPath))
								{
									wwwCount ++;
									while (!www.isDone)
									{
										yield return null;
									}

									if (!string.IsNullOrEmpty(www.error))
									{
										CatDebugger.LogWarning("使用www读取文件失败: " + www.error + " 改为下载此资源");
										asset.SetUrl(RefAssetVersionMgr.GetRemoteBasePath() + asset.VersionPath);
										mToDownloadList.Add(asset);
                                        continue;
									}

									if (www.bytes != null)
									{
                                        if (File.Exists(destFilePath))
                                        {
                                            FileInfo fileInfo = new FileInfo(destFilePath);
                                            //安装路径的文件和包中的相同，那就不保存了
                                            if (fileInfo.Length != www.size)
                                            {
                                                LocalSave.DeleteFile(destFilePath);
                                                LocalSave.SaveFile(destFilePath, www.bytes);
                                            }
                                            
                                        }
                                        else
                                        {
                                            LocalSave.SaveFile(destFilePath, www.bytes);
                                        }
									}
								}
								wwwCount--;
							}
							else
							{
								FileInfo sourceFileInfo = new FileInfo(AssetPath);
                                if (sourceFileInfo.Exists)
                                {
                                    sourceFileInfo.CopyTo(destFilePath, true);
                                }                            
                                else
                                {
                                    CatDebugger.LogWarning("随包资源不存在: " + AssetPath + " 改为下载此资源");
                                    asset.SetUrl(RefAssetVersionMgr.GetRemoteBasePath() + asset.VersionPath);
                                    mToDownloadList.Add(asset);
                                    continue;
                                }
							}
						}
						else
						{
							FileInfo sourceFileInfo = new FileInfo(AssetPath);
                            if (sourceFileInfo.Exists)
                            {
                                sourceFileInfo.CopyTo(destFilePath, true);
                            }
                            else
                            {
                                CatDebugger.LogWarning("随包资源不存在: " + AssetPath + " 改为下载此资源");
                                asset.SetUrl(RefAssetVersionMgr.GetRemoteBasePath() + asset.VersionPath);
                                mToDownloadList.Add(asset);
                                continue;
                            }
						}
					}

					//记录等待解压的资源
					if(destFilePath.EndsWith(".7z"))
					{
						toDecompressCount++;
						if(asset.Size < bigFileSize)
						{
							AddToCompress(asset);
						}
						else
						{
							mToDecompressList.Add(asset);
						}
					}
				}
			}
			//记录等待从CDN下载的资源
			else
			{
				if(File.Exists(asset.GetLoadUrl()))
				{
					continue;
				}
				else
				{
					mToDownloadList.Add(asset);
					mDownloadAssetSize += asset.Size;
				}
			}

			if(index % 10 == 0)
				yield return null;
		}

		DownloadTotalCount = mToDownloadList.Count;
		ProcessTotalCount  = mToDownloadList.Count + toDecompressCount;
		Progress = 0.3f + (ProcessCompleteCount* 0.6f/ProcessTotalCount);
		yield return null;
		progressState = BundleProgressState.decompress;

		if(mToDecompressList.Count > 0)
		{
			UncompressWin.SetTipInfo(GameMessage.GetLang("unpacking"));
		}

		CatDebugger.Log("待解压的资源数为:" + toDecompressCount);
		//资源预处理后 进度为0.3f 之后开始解压
		for(int iIndex = 0; iIndex < mToDecompressList.Count; iIndex++)
		{
			RefAssetVersion asset = mToDecompressList[iIndex];
			AddToCompress(asset);
			yield return null;
		}

		if(mToDownloadList.Count == 0)
			yield break;

		//开始下载 资源下载完成后会开启后台所有线程进行解压
		//请等所有线程进行完毕后，执行之后的操作
		mProcessAssetList.Clear();
		progressState = BundleProgressState.downloadCompress;

		if(mToDownloadList.Count > 0)
		{
			UncompressWin.SetLoadingInfo(string.Empty);
            UncompressWin.SetShowTip(true);
			UncompressWin.SetTipInfo(GameMessage.GetLang("ResourceUpdateTip"));
		}

		for(int index = 0; index < mToDownloadList.Count; index++)
		{
			RefAssetVersion asset = mToDownloadList[index];
			DownloadItem item = new DownloadItem();
			item.shortPath  = asset.Path;
			item.DownloadUrl = asset.GetUrl();
			item.fileName 	= Path.GetFileName(asset.Path);
			item.targetPath  = asset.GetLoadUrl();
			item.version     = asset.Version;
			item.sourcePath	= LocalSave.GetLocalPath() + asset.VersionPath;
			if(asset.GetUrl().EndsWith(".7z"))
			{
				item.isDecompressFile = true;
			}
			else
			{
				item.isDecompressFile = false;
			}
			item.deleteSourceFile = true;
			item.Size = asset.Size;
			item.Crc = asset.Crc;
			mProcessAssetList.Add(item);
		}

		if(DownloadTotalCount >0 && Unity.IsWellNetwork())
		{
			CatDebugger.Log("判断当前是wifi环境，直接开启下载");
			CoDelegator.Coroutine(DoDownloadAssetBundle());
		}
		else if(DownloadTotalCount > 0)
		{
			CatDebugger.Log("判断当前是非wifi环境，需要用户确认是否继续下载");
			GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("DownloadTips"),
			                                     GameMessage.GetLang("QuitGame"),
			                                     GameMessage.GetLang("Continue"),
					() =>
					{
						GameMessage.CloseDownloadConfirmCancelBox();
						//如果是用户选择了退出游戏 那其他线程将不再进行任何操作
						//不再进行任何下载解压操作
						isQuitGame = true;
						Singleton<ThirdPlatformManager>.Instance.QuitGame();
					},
					() =>
					{
						GameMessage.CloseDownloadConfirmCancelBox();
						//显示信息框 之后开始下载
						CoDelegator.Coroutine(DoDownloadAssetBundle());
					});
		}
	}

	void AddToCompress(RefAssetVersion _assetversion)
	{
		RefAssetVersion asset = _assetversion;
		DownloadItem item = new DownloadItem();
		item.shortPath  = asset.Path;
		item.DownloadUrl = string.Empty;
		item.fileName 	= Path.GetFileName(asset.Path);

		if(File.Exists(asset.SevenZIPUrl))
		{
			item.sourcePath =  asset.SevenZIPUrl;
		}
		else
		{
			Debug.LogError("7z文件压缩文件不存在 "+ asset.SevenZIPUrl);
			return;
		}

		item.targetPath  = asset.GetLoadUrl();
		item.version     = asset.Version;
		item.isLocalFile = true;//判断该文件是不是从服务器下载下来的文件
		if(!item.sourcePath.EndsWith(".7z"))
		{
			Debug.LogWarning("扩展名不是7z 无法解压!");
			return;
		}
		item.deleteSourceFile = true;
		item.Size = asset.Size;
		item.Crc = asset.Crc;
		AsyncDecompress(item);
	}

	/// <summary>
	/// 通知模型管理器异步资源已经下载完毕 可以进行调用
	/// </summary>
	/// <param name="_prority">Priority.</param>
	public void ProcessFinish(int _prority)
	{
		sLoadedPriority = _prority;
	}

	/// <summary>
	/// 异步下载
	/// </summary>
	IEnumerator DoDownloadAssetBundle()
	{
		if (remoteFilePool == null)
		{
			remoteFilePool = new exPool<RemoteFile>();
			ServicePointManager.DefaultConnectionLimit = RemoteFile.MaxConnectLimit;
			ServicePointManager.Expect100Continue = false;
			ServicePointManager.MaxServicePoints = 0;
			remoteFilePool.Init(20);
		}

		RemoteFile.gStartTickcount = Environment.TickCount;
		RemoteFile.gTotalDownloadSize = 0;

		for(int i = 0 ; i<mProcessAssetList.Count; ++i)
		{
			//解压出错不开始继续下载
			while (InErrorProcessing)
				yield return null;
			
			DownloadItem downloadItem = mProcessAssetList[i];

			//如果线程数达到上限 阻塞线程 防止线程数过多引发游戏进程闪退
			while(remoteFilePool.idx >= remoteFilePool.size)
				yield return null;

			RemoteFile rf = remoteFilePool.Request(false);

			if(rf == null)
			{
				//此处节点如果触发说明线程池中以及没有多余线程对象 
				//这里不应该执行 因为该线程不占用线程池的资源
				CatDebugger.LogError("无法获取下载对象");
			}
			else
			{
				//解压出错不开始继续下载
				while (InErrorProcessing)
					yield return null;

				CoDelegator.Instance.StartCoroutine(DownloadFile(downloadItem, rf));
			}
		}
	}

	/// <summary>
	/// 下载资源进行到最后一步 每个enumerator对象的目的是循环下载
	/// </summary>
	/// <returns>The file.</returns>
	/// <param name="item">Item.</param>
	/// <param name="rf">Rf.</param>
	IEnumerator DownloadFile(DownloadItem downloadItem, RemoteFile rf)
	{
		if(rf == null)
			yield break;

		rf.Reset();
		string remoteFile = downloadItem.DownloadUrl;
		string localFile = downloadItem.sourcePath;
		bool success = false;

		downloadItem.httpDownloadCount = 1; //使用Http下载

		//循环下载文件 循环50次后还无法下载文件 游戏资源无法下载
		while (downloadItem.httpDownloadCount <= 50) 
		{
			yield return CoDelegator.Instance.StartCoroutine(rf.DownloadRemoteFile(remoteFile, localFile));

			if (rf.Done && !rf.HaveError) 
			{
				Interlocked.Increment(ref DownloadCompleteCount);
				//如果下载的 标志为压缩资源 就开启压缩子线程
				if (downloadItem.sourcePath.EndsWith(".7z")) 
				{
					AsyncDecompress (downloadItem);
				} 
				else 
				{
					Interlocked.Increment(ref ProcessCompleteCount);
				}
				success = true;
				break;
			}

			//如果出现解压错误 那么这里不再进行任何操作
			if (InErrorProcessing) 
			{
				break;
			} 
			else 
			{
				//如果此轮下载没有完成 也没有报错 等待0.1s后重试
				float timer = Time.time;
				while(Time.time - timer < 0.1f) {
					yield return null;
				}
				downloadItem.httpDownloadCount++;
			}

		}


		//如果下载成功就不管了
		if(success) 
		{
			remoteFilePool.Return (rf);
			Debug.Log(downloadItem.fileName +" 下载成功!");
			yield break;
		}

		//重试
		bool retryDonwloadFlag = false;
		while (InErrorProcessing) 
		{
			retryDonwloadFlag = true;
			yield return null;
		}

		//有其他线程报错了 需要重新开始下载该文件
		if (retryDonwloadFlag) 
		{
			CoDelegator.Instance.StartCoroutine(DownloadFile (downloadItem, rf));
			yield break;
		}

		CatDebugger.LogError("资源下载失败 已经尝试过50次 Http下载 " +downloadItem.fileName);
		InErrorProcessing = true;
		GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("AssetVersionRequestFail"), GameMessage.GetLang("QuitGame"),
                                             GameMessage.GetLang("Retry"), () =>
        {
            UIWindowController.Instance.CloseWindow("DownloadPromptWin");
			Singleton<ThirdPlatformManager>.Instance.QuitGame();
		}, () =>
        {
			InErrorProcessing = false;
            UIWindowController.Instance.CloseWindow("DownloadPromptWin");
			CoDelegator.Instance.StartCoroutine(DownloadFile(downloadItem, rf));
		});

	}

	void AsyncDecompress(DownloadItem item)
	{
		if(item!=null)
		{
			if(File.Exists(item.sourcePath))
			{
				if(item.Size > bigFileSize)
				{
					CatDebugger.Log("同步解压大文件 " + item.fileName);
					DoDecompress(item);
				}
				else
				{
					ThreadPool.QueueUserWorkItem(DoDecompress,item);
				}
			}
			else
			{
				Debug.LogError(string.Format("{0} 不存在 无法解压",item.sourcePath));
			}
		}
		else
		{
			Debug.LogError("待解压对象为空 无法执行解压");
		}
	}

	void DoDecompress(System.Object i)
	{
		DownloadItem item = (DownloadItem)i;
		if(item == null)
			return;

		try
		{
			string sourceFilePath = item.sourcePath;
			string targetFilePath = Path.GetDirectoryName(item.targetPath);
			if(!targetFilePath.EndsWith("/"))
				targetFilePath +="/";

			if (!Directory.Exists(targetFilePath))//如果资源目录不存在，就创建资源目录
			{
				Directory.CreateDirectory(targetFilePath);
			}
			int result = 0;
			int resultCounter = 0;

			printf("正在解压:"+sourceFilePath + " 目标: "+targetFilePath);
			//解压不成功进行重试 尝试三次
			while(true)
			{
				result = lzma.doDecompress7zip(sourceFilePath, targetFilePath , true , true);
				resultCounter ++ ;
				if(result == 1 || resultCounter > 3)
					break;
			}

			if(resultCounter>1)
			{
				printf( string.Format("{0} 解压重试了 {1} 次 结果：{2} " , item.fileName , resultCounter , result) ,true );
			}

			if (result != 1)//正常返回1
			{
				printf(string.Format ("解压 [{0}] 出错 错误号:{1} targetFilePaht:{2}\r\n", item.sourcePath, result, targetFilePath),true);
				DecompressFail(item);
			}
			else
			{
				Interlocked.Increment (ref ProcessCompleteCount);
			}

			if(item.deleteSourceFile)
			{
				File.Delete (item.sourcePath);
			}
		}
		catch(Exception e)
		{
			Debug.LogError(string.Format("解压错误 {0} stack \r\n Trace {1} ",e.Message,e.StackTrace));
			DecompressFail(item);
		}
		finally
		{
			if(item!=null)
			{
				item.Dispose();
				item = null;
			}
		}
	}

	//打印需要打印信息
	private void printf(string log , bool isError = false)
	{	 	
		if(isError)
			Debug.LogError("-------------------------------"+log);
		else
			CatDebugger.Log(" download assetbundle ----------"+ log);
	}


	private void DownloadFail(DownloadItem _item)
	{
        GameMessage.DownloadConfirmCancelBox(GameMessage.GetLang("DownloadFailTips"),
                                             GameMessage.GetLang("QuitGame"),
                                             GameMessage.GetLang("Continue"),
                 () =>
              {
                  isQuitGame = true;
                  Singleton<ThirdPlatformManager>.Instance.QuitGame();
              },null);
	}

	/// <summary>
	/// 回调 解压失败 错误代码 进度数减一
	/// 如果出现错误不应该删除文件 下次可以只进行解压不会资源重新下载 
	/// </summary>
	private void DecompressFail(DownloadItem _item)
	{
		if(File.Exists(_item.targetPath))
		{
			File.Delete(_item.targetPath);
		}

		Interlocked.Increment(ref decompressFailCount);
	}
}
