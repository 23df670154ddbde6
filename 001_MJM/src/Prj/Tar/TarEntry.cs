/*
 * Represents one tar archive member as a header plus a content block. It can be built from bytes,
 * from a file on disk or from a directory name, or parsed from the front of an archive image.
 * Parsing decrypts the header when needed to learn the size, copies the padded content, and cuts
 * the consumed bytes off the caller's array through ref. Repeated calls therefore walk an archive
 * entry by entry. Encryption touches only the header, and Encrypt and Decrypt do nothing when the
 * entry is already in the requested state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Prj.Tar.Internal;

namespace Prj.Tar
{
  public class TarEntry
  {
    /// <summary>
    /// Sized by TarUtil.CalcContentBlockSize. Bytes past header.Size are padding: they are written
    /// out but left out of Content.
    /// </summary>
    byte[] contentBlock;
    
    TarEntryHeader header = TarEntryHeader.Empty;
    

    /// <summary>
    /// Tarファイルに格納するデータ。
    /// <para>データはbyte配列で与えること。文字列は適当なエンコードでbyte配列に変換して使用する。</para>
    /// </summary>
    /// <param name="content">byte配列</param>
    public TarEntry(string entryName, byte[] content)
    {
      header.Name = entryName;
      header.Size = content.Length;

      // Calküle contentBlock size
      this.contentBlock = new byte[TarUtil.CalcContentBlockSize(content.Length)];
      // Only the first content.Length bytes are filled, and the rest of the block stays zero as
      // padding.
      Array.Copy(content, 0, contentBlock, 0, content.Length);
    }

    public TarEntry(string fileName)
    {
      var fileInfo = new FileInfo(fileName);
      if (!fileInfo.Exists)
      {
        throw new System.ArgumentException("file not found.");
      }

      // ディレクトリは格納できません。
      if (fileInfo.Attributes == FileAttributes.Directory)
      {
        throw new System.ArgumentException("directory not supported.");
      }

      List<byte> byteContent = new List<byte>();
      using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
      using (var br = new BinaryReader(fs))
      {
        byte[] bytes;
        // Reads half-block chunks until ReadBytes returns an empty array at end of stream. The
        // chunk size does not change the result.
        while ((bytes = br.ReadBytes(TarEntryHeader.BlockSize / 2)).Length > 0)
        {
          byteContent.AddRange(bytes);
        }
      }

      // The path as given, not just the bare file name, becomes the entry name.
      header.Name = fileName;
      header.LastModifiedTimeUTC = fileInfo.LastWriteTimeUtc;

      // default file mode
      var mode = TarEntryHeader.FileMode.OtherRead | TarEntryHeader.FileMode.GroupRead | TarEntryHeader.FileMode.UserRead; // read

      // Write bits for user, group and others are added only when the file is not read-only, while
      // read bits are always set.
      if ((fileInfo.Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
      {
        mode |= (TarEntryHeader.FileMode.OtherWrite | TarEntryHeader.FileMode.GroupWrite | TarEntryHeader.FileMode.UserWrite); // write
      }

      header.Mode = mode;

      header.Size = byteContent.Count;

      // Calküle contentBlock size
      this.contentBlock = new byte[TarUtil.CalcContentBlockSize(byteContent.Count)];
      Array.Copy(byteContent.ToArray(), 0, contentBlock, 0, byteContent.Count);
    }

    /// <summary>
    /// Used by the parsing and directory factories, which fill header and contentBlock themselves.
    /// </summary>
    TarEntry(){}

    public void WriteTo(BinaryWriter writer)
    {
      header.WriteTo(writer);
      writer.Write(contentBlock);
    }

    /// <summary>
    /// image must start with a header block followed by its full content block, or Array.Copy
    /// throws. On return image holds only the bytes after this entry, so after the first of two
    /// entries it starts at the second entry's header.
    /// </summary>
    public static TarEntry CreateFromBytes(ref byte[] image)
    {
      var block = new byte[TarEntryHeader.BlockSize];
      Array.Copy(image, block, block.Length);

      var header = new TarEntryHeader(block);

      // encrypted?
      var encrypted = header.IsEncrypted;
      // The header has to be plain to read Size. The entry is encrypted again at the end so its
      // state matches what was in the image.
      if(encrypted)
      {
        header.Decrypt();
      }

      var contentBlockSize = TarUtil.CalcContentBlockSize(header.Size);
      var contentBlock = new byte[contentBlockSize];
      Array.Copy(image, TarEntryHeader.BlockSize, contentBlock, 0, contentBlock.Length);

      var ret = new TarEntry();
      ret.header = header;
      ret.contentBlock = contentBlock;

      // save the rest of image.
      var pos = TarEntryHeader.BlockSize + contentBlockSize;
      var restBytes = new byte[image.Length - pos];
      Array.Copy(image, pos, restBytes, 0, restBytes.Length);

      image = restBytes;

      // encrypt if need
      if(encrypted)
      {
        ret.Encrypt();
      }

      return ret;
    }

    /// <summary>
    /// Parses the same way as CreateFromBytes, but checks both lengths first and reports a
    /// shortfall through errorMessage and false instead of throwing. On success tarBytes is
    /// advanced past the entry.
    /// </summary>
    public static bool CheckTarBytes(ref byte[] tarBytes, ref string errorMessage)
    {
      var block = new byte[TarEntryHeader.BlockSize];

      var headerBytesIsMatch = tarBytes.Length >= block.Length;
      if (!headerBytesIsMatch)
      {
        errorMessage = $"headerの長さが足りません。 tarBytes.length:{tarBytes.Length} < HeaderSize:{block.Length}";
        return false;
      }

      Array.Copy(tarBytes, block, block.Length);

      var header = new TarEntryHeader(block);

      // encrypted?
      var encrypted = header.IsEncrypted;
      if (encrypted)
      {
        header.Decrypt();
      }

      var contentBlockSize = TarUtil.CalcContentBlockSize(header.Size);
      var contentBlock = new byte[contentBlockSize];

      var contentBytesIsMatch = tarBytes.Length - TarEntryHeader.BlockSize >= contentBlockSize;
      if (!contentBytesIsMatch)
      {
        errorMessage = $"contentの長さが足りません。 tarBytes.content.length:{tarBytes.Length - TarEntryHeader.BlockSize} < ContentSize:{contentBlockSize}";
        return false;
      }

      Array.Copy(tarBytes, TarEntryHeader.BlockSize, contentBlock, 0, contentBlock.Length);

      var ret = new TarEntry();
      ret.header = header;
      ret.contentBlock = contentBlock;

      // save the rest of image.
      var pos = TarEntryHeader.BlockSize + contentBlockSize;
      var restBytes = new byte[tarBytes.Length - pos];
      Array.Copy(tarBytes, pos, restBytes, 0, restBytes.Length);

      tarBytes = restBytes;

      // encrypt if need
      if (encrypted)
      {
        ret.Encrypt();
      }

      return true;
    }

    /// <summary>
    /// ディレクトリのTarEntryを作成します。
    /// ディレクトリ名は最後に/を付けること。
    /// </summary>
    public static TarEntry CreateDirectory(string directoryName)
    {
      var header = TarEntryHeader.Empty;
      header.Name = directoryName;
      header.EntryType = TarEntryHeader.TypeFlag.DIRTYPE;

      // Directory entries carry no content, so only the header is written for them.
      var ret = new TarEntry
      {
        header = header,
        contentBlock = new byte[0]
      };

      return ret;
    }

    public string Name { get { return header.Name; } }

    public byte[] Content
    {
      get
      {
        // A fresh copy trimmed to header.Size, so padding is dropped and callers cannot change the
        // stored block.
        var ret = new byte[header.Size];
        Array.Copy(contentBlock, ret, ret.Length);
        return ret;
      }
    }

    public bool IsDirectory
    {
      get
      {
        return header.EntryType == TarEntryHeader.TypeFlag.DIRTYPE;
      }
    }

    public bool IsEncrypted { get { return header.IsEncrypted; } }

    public string Dump()
    {
      var ret = new StringBuilder();
      const int lineLength = 16;

      ret.Append(header.Dump());

      IEnumerable<byte> contentBlockBytes = contentBlock;
      while (contentBlockBytes.Count() > 0)
      {
        // Each line shows up to 16 bytes as two-digit hex separated by spaces. For example, a
        // 20-byte block gives one line of 16 and one of 4.
        ret.Append(contentBlockBytes.Take(lineLength).Select(b => b.ToString("X2")).Aggregate(string.Empty, (string r, string s) => r = r + s + " "));
        ret.Append("\n");

        contentBlockBytes = contentBlockBytes.Skip(lineLength);
      }

      return ret.ToString();
    }

    public void Encrypt()
    {
      // Returning early means header.Encrypt runs only on a plain header.
      if (header.IsEncrypted)
      {
        return;
      }

      header.Encrypt();
    }

    public void Decrypt()
    {
      if (!header.IsEncrypted)
      {
        return;
      }

      header.Decrypt();
    }
  }
}
