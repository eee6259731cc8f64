/*
 * Tails a log file and raises LogsAdded with the lines appended to it. The watcher's Changed event
 * runs OnFileChanged, which reads from the saved byte offset mLastReadPosition to the end and
 * moves the offset forward, so each change reports only new lines. StartListening must be called
 * before changes are reported. AppendExistingAndStartListening first replays up to the last 50
 * lines, read backwards from the end, then starts listening.
 */
using Lorrorio.Core.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Lorrorio.Core.LogMonitor
{
  public class LogMonitor : IDisposable
  {
    private StandardFileWatcher mFileWatcher;
    /// <summary>
    /// Byte offset up to which the file has been read; the backward scan, StartListening and the
    /// change handler all set it.
    /// </summary>
    private long               mLastReadPosition;

    private const int cLastFewLogCount = 50;



    public LogMonitor() : this( Log.FilePath )
    {
    }
    public LogMonitor( string path )
    {
      InitializeWatcher( path );
    }
    ~LogMonitor()
    {
      // The watcher may be finalized already, so only the handler is let go here.
      StopListening();
    }



    public event EventHandler<LogEventArgs> LogsAdded;



    public void Dispose()
    {
      // The handler is unhooked before the watcher is disposed, and the finalizer is then
      // suppressed.
      StopListening();
      mFileWatcher.Dispose();
      GC.SuppressFinalize( this );
    }



    private void InitializeWatcher( string logFilePath )
    {
      if ( mFileWatcher != null )
      {
        mFileWatcher.Changed -= OnFileChanged;
        mFileWatcher?.Dispose();
      }

      mFileWatcher = new StandardFileWatcher( logFilePath );
    }
    public void StartListening()
    {
      if ( File.Exists( mFileWatcher.FullPath ) )
      {
        using ( FileStream fs = new FileStream( mFileWatcher.FullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
        {
          // Starting at the current length keeps existing content from being reported; if the file
          // is missing, the offset stays at its previous value (0 on a new monitor), so the first
          // change reads from the top.
          mLastReadPosition = fs.Length;
        }
      }

      mFileWatcher.Changed += OnFileChanged;
    }
    public void StopListening()
    {
      mFileWatcher.Changed -= OnFileChanged;
    }
    public void AppendExistingAndStartListening()
    {
      IEnumerable<string> content = new List<string>();
      if ( File.Exists( mFileWatcher.FullPath ) )
      {
        content = GetReverseLogContent();
        // content is typed IEnumerable, so this is LINQ's Reverse, which returns a new sequence in
        // file order, oldest first.
        RaiseLogsAdded( content.Reverse().ToList() );
      }

      StartListening();
    }



    private List<string> GetLogContent()
    {
      List<string> records = new List<string>();
      try
      {
        using ( FileStream fs = new FileStream( mFileWatcher.FullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
        {
          using ( StreamReader sr = new StreamReader( fs ) )
          {
            // An offset past the end means the file shrank or was replaced, so reading restarts
            // from the top.
            if ( mLastReadPosition > fs.Length )
            {
              mLastReadPosition = 0;
            }
            if ( mLastReadPosition == 0 )
            {
              // When reading from the top, the first line, the header row, is discarded.
              sr.ReadLine();
            }
            else
            {
              fs.Seek( mLastReadPosition, SeekOrigin.Begin );
            }

            string line;
            while ( ( line = sr.ReadLine() ) != null )
            {
              records.Add( line );
              mLastReadPosition = fs.Position;
            }
          }
        }
        return records;
      }
      catch ( Exception )
      {
        // On any failure, the lines collected so far are still returned.
        return records;
      }
    }
    private List<string> GetReverseLogContent()
    {
      List<string> records = new List<string>();

      try
      {
        int          count = 0;
        StringBuilder sb    = new StringBuilder();
        using ( FileStream fs = new FileStream( mFileWatcher.FullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
        {
          fs.Seek( 0, SeekOrigin.End );
          mLastReadPosition = fs.Position;

          // Scans backwards a byte at a time down to the start; the header row, having no newline
          // before it, is never kept. Each step reads one byte and steps back again.
          for ( long i = mLastReadPosition; i > 0; i-- )
          {
            fs.Seek( -1, SeekOrigin.Current );
            var b = fs.ReadByte();
            sb.Append( (char)b );

            fs.Seek( -1, SeekOrigin.Current );
            if ( b == '\n' )
            {
              // The first newline found from the end is the trailing one, and its segment is
              // blank, so its count is undone. Only non-blank segments count, so with 50 the scan
              // stops at the 51st counted newline before adding that line, which keeps at most 50.
              if ( ++count == cLastFewLogCount+1 )
              {
                break;
              }

              var str = sb.ToString();
              if ( String.IsNullOrWhiteSpace( str ) )
              {
                sb.Remove( 0, sb.Length );
                count--;
              }
              else
              {
                // Lines are added newest first, with newline characters trimmed from both ends.
                records.Add( Str.Reverse( str ).Trim( Environment.NewLine.ToCharArray() ) );
                sb.Remove( 0, sb.Length );
              }
            }
          }
        }

        return records;
      }
      catch ( Exception )
      {
        return records;
      }
    }

    private void RaiseLogsAdded( List<LogRecord> records )
    {
      // Listeners receive a null sender.
      LogsAdded?.Invoke( null, new LogEventArgs( records ) );
    }
    private void RaiseLogsAdded( IEnumerable<string> lines )
    {
      // An empty batch raises no event.
      if ( lines.Count() == 0 )
      {
        return;
      }
      RaiseLogsAdded( new LogRecords( lines ) );
    }

    private void OnFileChanged( object sender, FileSystemEventArgs e )
    {
      var content = GetLogContent();
      RaiseLogsAdded( content );
    }
  }
}
