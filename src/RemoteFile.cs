using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Fetches one remote file to a local path over HTTP, on a worker, while a coroutine waits for it.
/// Pooled by DownloadAssetBundleMgr: Reset before each use.
/// </summary>
public class RemoteFile
{
    public const int MaxConnectLimit = 4;

    // Start of the current download round and the bytes fetched in it, for the transfer rate.
    public static int gStartTickcount = 0;
    public static long gTotalDownloadSize = 0;

    private static HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    public bool Done { get; private set; }
    public bool HaveError { get; private set; }
    public string Error { get; private set; }

    public void Reset()
    {
        Done = false;
        HaveError = false;
        Error = null;
    }

    /// <summary>
    /// Ends once the file is written or the request failed; a failed file is removed.
    /// </summary>
    public IEnumerator DownloadRemoteFile(string _remoteUrl, string _localPath)
    {
        Reset();
        Task<long> task = Fetch(_remoteUrl, _localPath);
        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
        {
            Interlocked.Add(ref gTotalDownloadSize, task.Result);
        }
        else
        {
            HaveError = true;
            Error = task.Exception != null ? task.Exception.GetBaseException().Message : "download cancelled";
            CatDebugger.LogError("RemoteFile " + _remoteUrl + ": " + Error);
            if (File.Exists(_localPath))
            {
                File.Delete(_localPath);
            }
        }
        Done = true;
    }

    private static async Task<long> Fetch(string _remoteUrl, string _localPath)
    {
        using (HttpResponseMessage response = await s_client.GetAsync(_remoteUrl).ConfigureAwait(false))
        {
            response.EnsureSuccessStatusCode();
            string folder = Path.GetDirectoryName(_localPath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (FileStream output = File.Create(_localPath))
            {
                await response.Content.CopyToAsync(output).ConfigureAwait(false);
                return output.Length;
            }
        }
    }
}
