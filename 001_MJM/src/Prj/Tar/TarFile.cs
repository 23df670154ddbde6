/*
 * Keeps an in-memory list of TarEntry objects and converts it to and from the tar byte layout.
 * Reading loads the whole image, then lets TarEntry.CreateFromBytes take one entry off the front
 * at a time. It stops when the bytes run out or two all-zero blocks mark the end, and entries are
 * kept decrypted. Writing encrypts each entry only while it is written, then appends the two-block
 * end marker. ExtractAll recreates the entries under a folder and throws for any entry whose path
 * resolves outside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prj.Tar.Internal;

namespace Prj.Tar
{
  public class TarFile
  {
    public string FileName = string.Empty;

    List<TarEntry> entries = new List<TarEntry>();

    public TarFile() : this(string.Empty) {}
    public TarFile(string fileName)
    {
      this.FileName = fileName;
    }

    /// <summary>
    /// 指定したファイル名のTarファイルをTarEntryリストに格納して返します。
    /// </summary>
    /// <param name="fileName">読み出すTarファイル名</param>
    public static TarFile Read(string fileName)
    {
      using(var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
      using(var br = new BinaryReader(fs))
      {
        // The buffer is sized from the stream length up front, and the loop fills it block by
        // block at the running offset pos.
        var image = new byte[fs.Length];

        long pos = 0;
        byte[] bytes;
        while((bytes = br.ReadBytes(TarEntryHeader.BlockSize)).Length > 0)
        {
          Array.Copy(bytes, 0L, image, pos, bytes.Length);
          pos += bytes.Length;
        }

        return TarFile.Read(image);
      }
    }

    /// <summary>
    /// 指定したバイナリのTarファイル(image)からTarEntryを読み出す。
    /// </summary>
    /// <param name="bytes">Tarファイルのバイナリ</param>
    static public TarFile Read(byte[] bytes)
    {
      var ret = new TarFile();

      // With fewer than two blocks left, the end check is skipped and an entry is parsed directly.
      // The trailing bytes must then form a whole entry, or CreateFromBytes throws.
      while(bytes.Length > 0)
      {
        if(bytes.Length >= TarEntryHeader.BlockSize * 2)
        {
          var nullblock = true;
          // Both blocks must be entirely zero to count as the end. A single zero block is handed
          // to CreateFromBytes as a header.
          for(var i = 0; i < TarEntryHeader.BlockSize * 2; i++)
          {
            if(bytes[i] != 0)
            {
              nullblock = false;
              break;
            }
          }

          if(nullblock == true)
          {
            // end of archive
            break;
          }
        }

        var entry = TarEntry.CreateFromBytes(ref bytes);
        
        if(entry.IsEncrypted)
        {
          // Entries are held decrypted in memory, and WriteTo encrypts them only while writing.
          entry.Decrypt();
        }

        ret.entries.Add(entry);
      }

      return ret;
    }

    /// <summary>
    /// Returns true only when at least one entry was parsed and none failed. Empty input, or input
    /// that starts with the end marker, gives false with an empty message.
    /// </summary>
    static public bool CheckTarBytes(byte[] bytes, out string errorMessage)
    {
      bool ret = false;

      string _errorMessage = string.Empty;
      while(bytes.Length > 0)
      {
        if(bytes.Length >= TarEntryHeader.BlockSize * 2)
        {
          var nullblock = true;
          for(var i = 0; i < TarEntryHeader.BlockSize * 2; i++)
          {
            if(bytes[i] != 0)
            {
              nullblock = false;
              break;
            }
          }

          if(nullblock == true)
          {
            // end of archive
            break;
          }
        }

        // The ref call shortens the local bytes by one entry on success, which moves the loop
        // forward. The caller's array is left unchanged.
        ret = TarEntry.CheckTarBytes(ref bytes, ref _errorMessage);
        if(!ret)
        {
          break;
        }
      }

      errorMessage = string.IsNullOrEmpty(_errorMessage) ? string.Empty : _errorMessage;

      return ret;
    }

    public TarEntry AddFile(string fileName)
    {
      var entry = new TarEntry(fileName);
      entries.Add(entry);
      return entry;
    }

    public TarEntry AddEntry(string entryName, byte[] byteContent)
    {
      var entry = new TarEntry(entryName, byteContent);
      entries.Add(entry);
      return entry;
    }

    public TarEntry AddDirectory(string directoryName)
    {
      var entry = TarEntry.CreateDirectory(directoryName);
      entries.Add(entry);
      return entry;
    }

    public void RemoveEntry(string fileName)
    {
      // Removes every entry with this exact name, not just the first.
      entries.RemoveAll(entry => entry.Name == fileName);
    }

    public void RemoveEntry(TarEntry entry)
    {
      // Matches by reference, since TarEntry keeps the default equality, and removes only the
      // first occurrence.
      entries.Remove(entry);
    }

    public void Write()
    {
      // FileMode.Create truncates an existing file at FileName.
      using(var fs = new FileStream(FileName, FileMode.Create, FileAccess.Write))
      using (var bw = new BinaryWriter(fs))
      {
        WriteTo(bw);
      }
    }

    public void Write(string fileName)
    {
      this.FileName = fileName;
      Write();
    }

    public void WriteTo(BinaryWriter writer)
    {
      foreach(var entry in entries)
      {
        entry.Encrypt();
        entry.WriteTo(writer);
        // Every entry ends up decrypted after writing, including one that was encrypted
        // beforehand.
        entry.Decrypt();
      }

      writer.Write(makeEndOfArchive());
    }

    public TarEntry this[int index] { get { return entries[index]; } }
    public int Count { get { return entries.Count; } }
    public IEnumerable<TarEntry> Entries { get { return entries; } }

    public void ExtractAll(string path)
    {
      if (string.IsNullOrEmpty(path))
      {
        path = "./";
      }

      // The trailing slash lets path + entry.Name form a file path directly.
      if (path[path.Length - 1] != '/')
      {
        path += "/";
      }

      if (!Directory.Exists(path))
      {
        Directory.CreateDirectory(path);
      }

      var baseFullPath = Path.GetFullPath(path);
      // A trailing separator on the base stops a sibling such as out2 from passing the prefix test
      // for out.
      if (baseFullPath[baseFullPath.Length - 1] != Path.DirectorySeparatorChar &&
          baseFullPath[baseFullPath.Length - 1] != Path.AltDirectorySeparatorChar)
      {
        baseFullPath += Path.DirectorySeparatorChar;
      }

      foreach (var entry in Entries)
      {
        if (!isUnderDirectory(baseFullPath, path + entry.Name))
        {
          throw new IOException("entry is outside the extraction directory: " + entry.Name);
        }

        // For a file entry a/b.txt the split gives a and b.txt, and dropping the last element
        // leaves a. For a directory entry a/b/ the split gives a, b and an empty element. Removing
        // the empty one and then the last leaves a, and b itself is created further down.
        var dirElements = entry.Name.Split('/').ToList();
        dirElements.Remove(string.Empty);
        dirElements.RemoveAt(dirElements.Count - 1);

        string tempPath = path;

        foreach (var dirElement in dirElements)
        {
          tempPath = string.Format("{0}/{1}", tempPath, dirElement);

          // Each intermediate directory is checked as well before it is created.
          if (!isUnderDirectory(baseFullPath, tempPath))
          {
            throw new IOException("entry is outside the extraction directory: " + entry.Name);
          }

          if (!Directory.Exists(tempPath))
          {
            Directory.CreateDirectory(tempPath);
          }
        }

        var fileName = path + entry.Name;
        if (entry.IsDirectory)
        {
          // directory
          if(!Directory.Exists(fileName))
          {
            Directory.CreateDirectory(fileName);
          }
        }
        else
        {
          // file
          using (var s = new FileStream(fileName, FileMode.Create, FileAccess.Write))
          using (var bw = new BinaryWriter(s))
          {
            bw.Write(entry.Content);
          }
        }
      }
    }

    static bool isUnderDirectory(string baseFullPath, string targetPath)
    {
      var fullPath = Path.GetFullPath(targetPath);
      // The second test accepts the base directory itself, whose full path lacks the trailing
      // separator.
      return fullPath.StartsWith(baseFullPath, StringComparison.Ordinal) ||
             fullPath + Path.DirectorySeparatorChar == baseFullPath;
    }

    byte[] makeEndOfArchive()
    {
      // Two zero blocks mark the end of the archive, the same pattern Read and CheckTarBytes stop
      // at.
      return new byte[TarEntryHeader.BlockSize * 2];
    }
  }
}
