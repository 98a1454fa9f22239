/// <summary>
/// Where DownloadAssetBundleMgr is in bringing a priority's bundles in: nothing yet, sorting what
/// must be fetched, unpacking the archives already at hand, then downloading and unpacking the rest.
/// </summary>
public enum BundleProgressState
{
    none,
    prepare,
    decompress,
    downloadCompress
}
