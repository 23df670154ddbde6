/*
 * Immutable description of one downloadable file entry: its checksum, size, path split into
 * directory and name, and file type. CompareTo is a field-by-field equality test, not an ordering.
 */
using System.IO;
using MJM.Delivery;

namespace DLFileList
{
  public class DLFileData
  {
    public readonly ulong Checksum;
    public readonly string ChecksumStr;
    public readonly long FileSize;
    public readonly string ParentPath;
    public readonly string FileName;
    public readonly FileType FileType;

    public DLFileData( ulong checksum, long filesize, string filepath, FileType fileType )
    {
      this.Checksum = checksum;
      this.FileSize = filesize;
      // The leading slash is trimmed. With '/' as the separator, "/a/b/c.addon" gives ParentPath
      // "a/b" and FileName "c.addon".
      this.ParentPath = Path.GetDirectoryName(filepath).TrimStart( '/' );
      this.FileName = Path.GetFileName(filepath);
      this.FileType = fileType;
      // The checksum is formatted as 16 lowercase hex digits, zero-padded, so 255 becomes
      // "00000000000000ff".
      this.ChecksumStr = checksum.ToString("x16");
    }

    public bool CompareTo( DLFileData opponent )
    {
      if ( this.Checksum != opponent.Checksum )	{ return false; }
      if ( this.FileSize != opponent.FileSize )	{ return false; }
      if ( this.ParentPath != opponent.ParentPath ) { return false; }
      if ( this.FileName != opponent.FileName )	{ return false; }
      if ( this.FileType != opponent.FileType )	{ return false; }
      return true;
    }

  }
}
