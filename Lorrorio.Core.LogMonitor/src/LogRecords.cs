/*
 * Parses tab-separated log lines into LogRecord objects, and LogRecords turns a sequence of lines
 * into a list with one record per line. LogColumns pairs each column name with its zero-based
 * field position. The LogRecord constructor reads each field by that position. LogEventArgs
 * carries a list of parsed records to event handlers.
 */
using System.Collections.Generic;
using System;

namespace Lorrorio.Core.LogMonitor
{
	public class LogEventArgs : EventArgs
	{
		public LogEventArgs(List<LogRecord> logs)
		{
			Logs = logs;
		}

		public List<LogRecord> Logs { get; private set; }
	}

	/// <summary>
	/// Each pair maps a column name to its zero-based tab field index, and Count matches the twelve
	/// indices 0 through 11.
	/// </summary>
	public static class LogColumns
	{
		public const int Count = 12;

		public static KeyValuePair<string, int> Time = new KeyValuePair<string, int>("Time", 0);
		public static KeyValuePair<string, int> Domain = new KeyValuePair<string, int>("Domain", 1);
		public static KeyValuePair<string, int> Machine = new KeyValuePair<string, int>("Machine", 2);
		public static KeyValuePair<string, int> User = new KeyValuePair<string, int>("User", 3);
		public static KeyValuePair<string, int> Type = new KeyValuePair<string, int>("Type", 4);
		public static KeyValuePair<string, int> Application = new KeyValuePair<string, int>("Application", 5);
		public static KeyValuePair<string, int> Assembly = new KeyValuePair<string, int>("Assembly", 6);
		public static KeyValuePair<string, int> Class = new KeyValuePair<string, int>("Class", 7);
		public static KeyValuePair<string, int> Method = new KeyValuePair<string, int>("Method", 8);
		public static KeyValuePair<string, int> Line = new KeyValuePair<string, int>("Line", 9);
		public static KeyValuePair<string, int> Message = new KeyValuePair<string, int>("Message", 10);
		public static KeyValuePair<string, int> State = new KeyValuePair<string, int>("State", 11);
	}

	public class LogRecord
	{
		public LogRecord(string line)
		{
			// 29/06/12_09:42:55.573	SAMPLEDOMAIN	SAMPLEHOST01	sampleuser	Information	SampleApp	SampleApp.exe	SampleApp	Root.Commands.ApplicationExit.Execute()	519	
			var items = line.Split('\t');
			// A line without any tab is kept whole as the Message and every other field is left
			// empty. An empty line also splits into one empty item, so it gives an empty Message.
			if (items.Length == 1)
			{
				Time = Domain = Machine = User = Type = Application = Assembly = Module = Method = Line = State = string.Empty;
				Message = items[0];
				return;
			}
			// Fields past index 11 are ignored, and missing ones become empty through SafeGet. The
			// Class column is stored in Module.
			Time = SafeGet(items, LogColumns.Time.Value);
			Domain = SafeGet(items, LogColumns.Domain.Value);
			Machine = SafeGet(items, LogColumns.Machine.Value);
			User = SafeGet(items, LogColumns.User.Value);
			Type = SafeGet(items, LogColumns.Type.Value);
			Application = SafeGet(items, LogColumns.Application.Value);
			Assembly = SafeGet(items, LogColumns.Assembly.Value);
			Module = SafeGet(items, LogColumns.Class.Value);
			Method = ExtractMethodName(SafeGet(items, LogColumns.Method.Value));
			Line = SafeGet(items, LogColumns.Line.Value);
			Message = SafeGet(items, LogColumns.Message.Value);
			State = SafeGet(items, LogColumns.State.Value);
		}

		/// <summary>
		/// An index past the end throws, and the exception is caught, so a line with fewer fields
		/// gives empty strings instead of failing.
		/// </summary>
		private static string SafeGet(string[] values, int index)
		{
			try { return values[index]; }
			catch (Exception) { return string.Empty; }
		}

		private static string ExtractMethodName(string fullyQualifiedMethod)
		{
			try
			{
				// IndexOf returns -1 when there is no space, so start falls to 0. For "void
				// Run(int x)", start is 5 and end is 8, which gives "Run". With no '(', the length
				// goes negative, Substring throws, and the input is returned unchanged.
				var start = fullyQualifiedMethod.IndexOf(' ') + 1;
				var end = fullyQualifiedMethod.IndexOf('(');
				return fullyQualifiedMethod.Substring(start, end - start);
			}
			catch
			{
				return fullyQualifiedMethod;
			}
		}

		public string Time { get; set; }
		public string Domain { get; set; }
		public string Machine { get; set; }
		public string User { get; set; }
		public string Type { get; set; }
		public string Application { get; set; }
		public string Assembly { get; set; }
		public string Module { get; set; }
		public string Method { get; set; }
		public string Line { get; set; }
		public string Message { get; set; }
		public string State { get; set; }
	}

	public class LogRecords : List<LogRecord>
	{
		/// <summary>
		/// Records keep the order of the input lines, and an empty sequence gives an empty list.
		/// </summary>
		public LogRecords(IEnumerable<string> lines)
		{
			foreach (var item in lines)
				Add(new LogRecord(item));
		}
	}
}
