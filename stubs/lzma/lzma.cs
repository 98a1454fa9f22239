// Stand-in for the lzma plugin the game unpacks its 7z archives with: reads the archive's list and unpacks it, over SharpCompress.
using System;
using System.Collections.Generic;
using System.IO;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;

public class lzma
{
    // The names and sizes of the files of the archive last read by get7zInfo, and their count.
    public static List<string> ninfo = new List<string>();
    public static List<long> sinfo = new List<long>();
    public static int trueTotalFiles = 0;

    /// <summary>
    /// Reads the archive's file list into ninfo and sinfo and returns their total size, or -1 when
    /// the archive cannot be read. With a buffer the archive is read from it, not from the path.
    /// </summary>
    public static long get7zInfo(string _7zPath, string _tempPath = null, byte[] _fileBuffer = null)
    {
        ninfo.Clear();
        sinfo.Clear();
        trueTotalFiles = 0;
        long total = 0;
        try
        {
            using (SevenZipArchive archive = Open(_7zPath, _fileBuffer))
            {
                foreach (SevenZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.IsDirectory)
                        continue;
                    ninfo.Add(entry.Key);
                    sinfo.Add(entry.Size);
                    total += entry.Size;
                    trueTotalFiles++;
                }
            }
        }
        catch (Exception)
        {
            return -1;
        }
        return total;
    }

    /// <summary>
    /// Unpacks the archive into the folder: 1 when done, -1 when the archive cannot be read, -2
    /// when a file cannot be written. Without full paths every file lands in the folder itself;
    /// with an entry name only that file is unpacked. progress[0] counts the files written.
    /// </summary>
    public static int doDecompress7zip(string _7zPath, string _outFolder, bool _largeFiles = false, bool _fullPaths = false, string _entry = null, int[] _progress = null)
    {
        SevenZipArchive archive;
        try
        {
            archive = Open(_7zPath, null);
        }
        catch (Exception)
        {
            return -1;
        }
        using (archive)
        {
            try
            {
                foreach (SevenZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.IsDirectory || (_entry != null && entry.Key != _entry))
                        continue;
                    string target = Path.Combine(_outFolder, _fullPaths ? entry.Key : Path.GetFileName(entry.Key));
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
                    using (FileStream output = File.Create(target))
                        entry.WriteTo(output, null);
                    if (_progress != null && _progress.Length > 0)
                        _progress[0]++;
                }
            }
            catch (Exception)
            {
                return -2;
            }
        }
        return 1;
    }

    static SevenZipArchive Open(string _7zPath, byte[] _fileBuffer)
    {
        if (_fileBuffer != null)
            return SevenZipArchive.Open(new MemoryStream(_fileBuffer), null);
        if (!File.Exists(_7zPath))
            throw new FileNotFoundException(_7zPath);
        return SevenZipArchive.Open(_7zPath, null);
    }
}
