// Stand-in for the host desktop's COM registrar Sage.Desktop.DesktopRegistrar and its TaskRegistrar: a task
// group's task file is read and kept (a copy beside the record file, named after the group), and each call is
// written as a line to the record file $SAGEDESKTOP_RECORD (default SageDesktop/tasks.txt beside this assembly).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace Sage.Desktop
{
	[ProgId("Sage.Desktop.DesktopRegistrar")]
	public class DesktopRegistrar
	{
		public TaskRegistrar TaskRegistrar { get; } = new TaskRegistrar();
	}

	public class TaskRegistrar
	{
		static string Record => Environment.GetEnvironmentVariable("SAGEDESKTOP_RECORD") ??
			Path.Combine(Path.GetDirectoryName(typeof(TaskRegistrar).Assembly.Location), "SageDesktop", "tasks.txt");

		static string Registered(string group) => Path.Combine(Path.GetDirectoryName(Record), group + ".xml");

		public void RegisterTasks(string group, string taskFile, string developerKey)
		{
			new XmlDocument().Load(taskFile);
			Directory.CreateDirectory(Path.GetDirectoryName(Record));
			File.Copy(taskFile, Registered(group), true);
			File.AppendAllText(Record, "RegisterTasks\t" + group + "\t" + taskFile + "\t" + developerKey + Environment.NewLine);
		}

		public void UnRegisterTasks(string group)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Record));
			File.Delete(Registered(group));
			File.AppendAllText(Record, "UnRegisterTasks\t" + group + Environment.NewLine);
		}
	}
}
