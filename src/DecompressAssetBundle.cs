/*
 * Extracts 7z archives into a target directory through the lzma plugin. State lives in static
 * fields. ProcessDecompress or ProcessDecompress2 records the archive path, target directory,
 * callback and delete flag, and one of the two extract routines then reads them, so overlapping
 * calls overwrite each other's settings. ProcessDecompress2 first writes an in-memory archive to a
 * temporary file. The getters expose the archive size and lzma's counters.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 解压7z格式的AssetBundle压缩包
/// </summary>
public class DecompressAssetBundle : Singleton<DecompressAssetBundle>
{
	public static int returnCode = 0;
	public static int progress = 0;

	static long zipFileSize = 0;
	static string TargetFilePath = string.Empty;
	static string ZipFilePath = string.Empty;	
	public static Action<bool> onComplete = null;
	public static bool isDeleteZipFile = false;
	
	public void InitZipFile(string _zipFilePath)
	{
		ZipFilePath = _zipFilePath;
		zipFileSize = lzma.get7zInfo(ZipFilePath, null, null);
	}
	
	public void ProcessDecompress(string _zipFilePath,string _targetFilePath,bool _isDeleteZipFile = false, Action<bool> _onComplete = null)
	{
        // Only the directory part of _targetFilePath is used: '/data/a/b.unity3d' gives
        // '/data/a/', and GetDirectoryName of that gives '/data/a', which is created when absent.
        string dirPath = Path.GetDirectoryName(_targetFilePath);
        if (!dirPath.EndsWith("/"))
        {
            dirPath += "/";
        }
		TargetFilePath = dirPath;

		string d = Path.GetDirectoryName(TargetFilePath);
		if(!Directory.Exists(d))
			Directory.CreateDirectory(d);
		
		if(_zipFilePath.StartsWith("file://"))
		{
			_zipFilePath = _zipFilePath.Substring("file://".Length);
		}
		ZipFilePath = _zipFilePath;
		
		zipFileSize = lzma.get7zInfo(ZipFilePath, null, null);
		
		onComplete = _onComplete;
		isDeleteZipFile = _isDeleteZipFile;
		
		// With no callback the extraction runs directly; with one it runs inside a coroutine
		// started through CoDelegator.
		if (onComplete==null)
		{
			Decompress1();
		}
		else
		{
			CoDelegator.Coroutine(Decompress());
		}
	}
	
	public void ProcessDecompress2(byte[] _zipFilePath, string _targetFilePath, bool _isDeleteZipFile = false, Action<bool> _onComplete = null)
	{
		// The temporary name depends only on the byte count, e.g. 2048 bytes gives
		// '___2048.ziptmp' under LocalSave's path, so two archives of equal length share one file
		// path.
		string tempFile = LocalSave.GetLocalPath() + string.Format("___{0}.ziptmp", _zipFilePath.Length);
		LocalSave.SaveFile(tempFile, _zipFilePath);
		
        string dirPath = Path.GetDirectoryName(_targetFilePath);
        if (!dirPath.EndsWith("/"))
        {
            dirPath += "/";
        }
        TargetFilePath = dirPath;

		string d = Path.GetDirectoryName(TargetFilePath);
		if(!Directory.Exists(d))
			Directory.CreateDirectory(d);
		
		ZipFilePath = tempFile;
		
		zipFileSize = lzma.get7zInfo(ZipFilePath, null, null);
		
		onComplete = _onComplete;
		isDeleteZipFile = _isDeleteZipFile;
		
		if (onComplete==null)
		{
			Decompress1();
		}
		else
		{
			CoDelegator.Coroutine(Decompress());
		}
	}
	
	public int GetDecompressProgress()
	{
		return progress;
	}
	
	public long GetZipFileSize()
	{
		return zipFileSize;
	}
	
	public int GetZipFileTotal()
	{
		return lzma.trueTotalFiles;
	}
	
	/// <summary>
	/// Joins each lzma.ninfo entry with the sinfo entry at the same index, each followed by '|', so
	/// two entries give 'n0|s0|n1|s1|'; an unset ninfo gives an empty string.
	/// </summary>
	public string GetZipFileInfo()
	{
		string r = string.Empty;
		if (lzma.ninfo!=null)
		{
			for (int i=0;i<lzma.ninfo.Count;i++)
			{
				r += lzma.ninfo[i] + "|" + lzma.sinfo[i] + "|";
			}
		}
		return r;
	}

	public void DeleteZipFile()
	{
		if (File.Exists(ZipFilePath))
		{
			File.Delete(ZipFilePath);
		}
	}

	/// <summary>
	/// Only reached when onComplete is null, so neither callback branch runs here and only the
	/// optional archive deletion has effect. A return code of 1 is taken as success.
	/// </summary>
	void Decompress1()
	{
		returnCode = lzma.doDecompress7zip(ZipFilePath, TargetFilePath, true, true, null, null);
		
		if (onComplete != null && returnCode == 1)
		{
			onComplete(true);
		}
		else if (onComplete != null)
		{
			onComplete(false);
			//删除不完整的文件
			CatDebugger.Log("---------------------------解压失败 " + TargetFilePath);
			if (File.Exists(TargetFilePath))
			{
				File.Delete(TargetFilePath);
			}
		}
		if (isDeleteZipFile)
			DeleteZipFile();
	}
	
	/// <summary>
	/// Same steps as Decompress1 with a callback set. The callback gets true for return code 1.
	/// Otherwise it gets false, and TargetFilePath is removed if a file exists there. The optional
	/// archive deletion runs last.
	/// </summary>
	IEnumerator Decompress()
	{
	    returnCode = lzma.doDecompress7zip(ZipFilePath, TargetFilePath, true, true, null, null);
		
        if (onComplete != null && returnCode == 1)
        {
            onComplete(true);
        }
        else if (onComplete != null)
        {
            onComplete(false);
            //删除不完整的文件
            CatDebugger.Log("---------------------------解压失败 " + TargetFilePath);
            if (File.Exists(TargetFilePath))
            {
                File.Delete(TargetFilePath);
            }
        }

        if (isDeleteZipFile)
			DeleteZipFile();

        yield break;
	}
}
