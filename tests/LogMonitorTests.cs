using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Lorrorio.Core.LogMonitor;
using Lorrorio.Coreless.Log;
using Xunit;

namespace Lorrorio.Tests
{
    public class LogMonitorTests
    {
        // Writes a daily log the way the suite does: header row, then one tab-separated row an entry.
        internal static string WriteLog(params string[] messages)
        {
            var path = Path.Combine(Path.GetTempPath(), "LogMonitorTests", Guid.NewGuid().ToString("N"), "Log-2024-01-02.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var logger = new ApplicationLogger { Path = path };
            foreach (var message in messages)
                logger.AddEntry(message.StartsWith("Boom") ? DailyLogger.EntryType.Exception : DailyLogger.EntryType.Information,
                    "Tests", "Lorrorio.Tests", "LogMonitorTests", "void WriteLog()", "15", message, "");
            logger.TryFlushBuffer();
            return path;
        }

        private static List<LogRecord> Collect(LogMonitor monitor)
        {
            var records = new List<LogRecord>();
            monitor.LogsAdded += (s, e) => { lock (records) records.AddRange(e.Logs); };
            return records;
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        }

        [Fact]
        public void AppendExistingAndStartListening_RaisesTheLogThenEachAppendedLine()
        {
            var path = WriteLog("first", "second", "Boom");
            using (var monitor = new LogMonitor(path))
            {
                var records = Collect(monitor);
                monitor.AppendExistingAndStartListening();

                Assert.Equal(new[] { "first", "second", "Boom" }, records.Select(r => r.Message));
                Assert.Equal("Exception", records[2].Type);
                Assert.Equal("LogMonitorTests", records[2].Module);
                Assert.Equal("WriteLog", records[2].Method);

                File.AppendAllText(path, WriteLogLine("third"));
                WaitFor(() => records.Count > 3);
                Thread.Sleep(300);
                Assert.Equal(new[] { "first", "second", "Boom", "third" }, records.Select(r => r.Message));
            }
        }

        [Fact]
        public void AppendExisting_KeepsOnlyTheLastFiftyLines()
        {
            var path = WriteLog(Enumerable.Range(1, 60).Select(i => "entry " + i).ToArray());
            using (var monitor = new LogMonitor(path))
            {
                var records = Collect(monitor);
                monitor.AppendExistingAndStartListening();
                Assert.Equal(Enumerable.Range(11, 50).Select(i => "entry " + i), records.Select(r => r.Message));
            }
        }

        private static string WriteLogLine(string message)
        {
            return File.ReadLines(WriteLog(message)).Last() + Environment.NewLine;
        }
    }
}
