// Stand-in for the WMI classes Core asks for, read from this (Linux) machine: Win32_OperatingSystem from
// /etc/os-release and the kernel release, Win32_Process from /proc/<pid>/stat, and Win32_LogicalDisk, which
// has no instances here: Linux has no drive letters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
	class Win32Classes
	{
		public string Key;
		public Func<IEnumerable<Dictionary<string, object>>> Instances;

		static readonly Dictionary<string, Win32Classes> classes = new Dictionary<string, Win32Classes>(StringComparer.OrdinalIgnoreCase) {
			["Win32_OperatingSystem"] = new Win32Classes { Key = "Name", Instances = OperatingSystem },
			["Win32_Process"] = new Win32Classes { Key = "Handle", Instances = Processes },
			["Win32_LogicalDisk"] = new Win32Classes { Key = "DeviceID", Instances = Enumerable.Empty<Dictionary<string, object>> },
		};

		public static Win32Classes Find(string className) =>
			classes.TryGetValue(className, out var found) ? found : throw new ManagementException("Invalid class");

		static Dictionary<string, object> Instance() => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		static IEnumerable<Dictionary<string, object>> OperatingSystem() {
			var release = File.Exists("/etc/os-release") ? File.ReadAllLines("/etc/os-release") : new string[0];
			var caption = release.Where(l => l.StartsWith("PRETTY_NAME=")).Select(l => l.Substring(12).Trim('"')).FirstOrDefault();
			var os = Instance();
			os["Caption"] = caption ?? Environment.OSVersion.Platform.ToString();
			os["Name"] = os["Caption"];
			os["Version"] = Environment.OSVersion.Version.ToString();
			os["CSDVersion"] = null; // no service pack
			yield return os;
		}

		// /proc/<pid>/stat: "pid (comm) state ppid ...", comm may hold spaces and parentheses.
		static IEnumerable<Dictionary<string, object>> Processes() {
			foreach (var dir in Directory.GetDirectories("/proc")) {
				if (!uint.TryParse(Path.GetFileName(dir), out var pid)) continue;
				string stat;
				try { stat = File.ReadAllText(Path.Combine(dir, "stat")); }
				catch (IOException) { continue; } // ended meanwhile
				var fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
				var process = Instance();
				process["Handle"] = pid.ToString();
				process["ProcessId"] = pid;
				process["ParentProcessId"] = uint.Parse(fields[1]);
				yield return process;
			}
		}
	}
}
