/*
 * Extracts 7z archives into the folder that contains a destination path, using the lzma plugin.
 * The source is either a file path or a byte array that is first written to a temporary file. Both
 * methods report through optional callbacks and a bool return. Only a decompressor result of 1
 * counts as success, and a thrown exception becomes code -5 after logging.
 */
using UnityEngine;
using System;
using System.IO;
public class ZipProxy
{
         
  public static readonly string UNITYFILE_EXT = ".unity3d";
  public static readonly string BANKFILE_EXT = ".bank";
  public static readonly string ZIPFILE_EXT = ".7z";
  public static readonly string ZIPTEMPFILE_FORMAT = "___{0}.ziptmp";
  public static bool unzip(string srcPath, string _dstPath, Action<float, long> processCallback, Action<bool> endCallback)
  {
      // Only the directory part of _dstPath is used, with a trailing slash added; for example,
      // a/b/c.unity3d yields folder a/b plus a slash.
      string dstFolder = System.IO.Path.GetDirectoryName(_dstPath);
      if (!dstFolder.EndsWith("/"))
          dstFolder = dstFolder + "/";
      if (srcPath.StartsWith("file://"))
      {
          srcPath = srcPath.Substring("file://".Length);
      }

      // Progress is reported only as 0 before and 1 after extraction, with a total of 1.
      if (processCallback != null)
          processCallback(0f, 1);

      int resultCode = 0;
      try
      {
          if (LocalSave.MakeSureDir(dstFolder))
              resultCode = lzma.doDecompress7zip(srcPath, dstFolder);
          if (processCallback != null)
              processCallback(1f, 1);
      }
      catch (Exception e)
      {
          CatDebugger.LogError(e.Message);
          resultCode = -5;
      }

      if (resultCode == 1)
      {
          if (endCallback != null)
              endCallback(true);
          return true;
      }
      else
      {
          CatDebugger.LogError("lzma.doDecompress7zip: failed, by reason = " + resultCode);
          if (endCallback != null)
              endCallback(false);
          return false;
      }
  }
  public static bool unzip2(byte[] input, string _dstPath, Action<float, long> processCallback, Action<bool> endCallback)
  {
      string dstFolder = System.IO.Path.GetDirectoryName(_dstPath);
      if (input == null)
          return false;
      // The temporary name embeds the byte count; for example, 2048 bytes gives ___2048.ziptmp
      // under the local save path.
      string tmpzipFilePath = LocalSave.GetLocalPath() + string.Format(ZIPTEMPFILE_FORMAT, input.Length);
      LocalSave.SaveFile(tmpzipFilePath, input);
      if (!dstFolder.EndsWith("/"))
          dstFolder = dstFolder + "/";

      int resultCode = 0;
      try
      {
          if (LocalSave.MakeSureDir(dstFolder))
          {
              // Inputs larger than 12 * 1024 * 1024 = 12,582,912 bytes pass true as the plugin's
              // third argument.
              resultCode = lzma.doDecompress7zip(tmpzipFilePath, dstFolder, input.Length > 12 * 1024 * 1024);
              LocalSave.DeleteFile(tmpzipFilePath);
          }
      }
      catch (Exception e)
      {
          CatDebugger.LogError(e.Message);
          resultCode = -5;
      }

      if (resultCode == 1)
      {
          if (endCallback != null)
              endCallback(true);
          return true;
      }
      else
      {
          CatDebugger.LogError("lzma.doDecompress7zip: failed, by reason = " + resultCode);
          if (endCallback != null)
              endCallback(false);
          return false;
      }
  }
}
