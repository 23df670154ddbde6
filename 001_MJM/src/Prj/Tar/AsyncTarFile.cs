/*
 * Runs tar reads and writes on the thread pool so the caller is not blocked. Each public call sets
 * Writing or Reading before queueing work, and the worker sets Ready once the TarFile call
 * returns. Callers poll CurrentStatus for Ready before using TarFileData.
 */
using System.Threading;

namespace Prj.Tar
{
  public class AsyncTarFile
  {
    public enum Status
    {
      /// <summary>
      /// Default value, reported by a new instance until a read or write starts.
      /// </summary>
      Uninitialized,
      Reading,
      Writing,
      Ready,
    }

    public TarFile TarFileData { get; private set; }
    public Status CurrentStatus { get; private set; }

    public AsyncTarFile()
    {
      // Empty archive; the Read factories replace it on the worker thread.
      TarFileData = new TarFile();
    }

    public void Write()
    {
      // Set before queueing so a caller never sees a stale Ready before the worker starts.
      CurrentStatus = Status.Writing;
      ThreadPool.QueueUserWorkItem(writeToFileTask, this);
    }

    public void Write(string fileName)
    {
      CurrentStatus = Status.Writing;

      var args = TupleUtil.Make(this, fileName);
      ThreadPool.QueueUserWorkItem(writeToFileWithFileNameTask, args);
    }

    public static AsyncTarFile Read(string fileName)
    {
      var ret = new AsyncTarFile();
      ret.CurrentStatus = Status.Reading;

      var args = TupleUtil.Make(ret, fileName);
      ThreadPool.QueueUserWorkItem(readFromFileTask, args);

      // Returned before reading finishes, still holding the empty TarFile until Ready.
      return ret;
    }

    public static AsyncTarFile Read(byte[] bytes)
    {
      var ret = new AsyncTarFile();
      ret.CurrentStatus = Status.Reading;

      var args = TupleUtil.Make(ret, bytes);
      ThreadPool.QueueUserWorkItem(readFromBytesTask, args);

      return ret;
    }

    static void writeToFileTask(object asyncTarFileObj)
    {
      var asyncTarFile = asyncTarFileObj as AsyncTarFile;
      // Leaves status unchanged if the state object is not an AsyncTarFile.
      if (asyncTarFile == null)
      {
        return;
      }

      asyncTarFile.CurrentStatus = Status.Writing;

      asyncTarFile.TarFileData.Write();

      asyncTarFile.CurrentStatus = Status.Ready;
    }

    static void writeToFileWithFileNameTask(object argsObj)
    {
      var args = (Tuple<AsyncTarFile, string>)argsObj;

      args.Item1.CurrentStatus = Status.Writing;
      args.Item1.TarFileData.Write(args.Item2);
      args.Item1.CurrentStatus = Status.Ready;
    }

    static void readFromFileTask(object argsObj)
    {
      var args = (Tuple<AsyncTarFile, string>)argsObj;

      args.Item1.CurrentStatus = Status.Reading;
      args.Item1.TarFileData = TarFile.Read(args.Item2);
      // Reached only after TarFile.Read returns, so a throw leaves status at Reading.
      args.Item1.CurrentStatus = Status.Ready;
    }

    static void readFromBytesTask(object argsObj)
    {
      var args = (Tuple<AsyncTarFile, byte[]>)argsObj;

      args.Item1.CurrentStatus = Status.Reading;
      args.Item1.TarFileData = TarFile.Read(args.Item2);
      args.Item1.CurrentStatus = Status.Ready;
    }
  }
}
