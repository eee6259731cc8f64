// Stand-in for System.Management (WMI), which mono does not implement: the types and members Core calls
// (EnvironmentReport: Win32_OperatingSystem; UNC: a Win32_LogicalDisk object; OS.GetChildProcesses: a
// Win32_Process query), answered from this machine by the classes of Win32Classes.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Management
{
	public class ManagementException : SystemException
	{
		public ManagementException(string message) : base(message) { }
	}

	public class PropertyData
	{
		internal PropertyData(object value) { Value = value; }

		public object Value { get; }
	}

	public class PropertyDataCollection
	{
		readonly Dictionary<string, object> values;

		internal PropertyDataCollection(Dictionary<string, object> values) { this.values = values; }

		// WMI property names are not case-sensitive; an unknown one is "Not found".
		public PropertyData this[string propertyName] => new PropertyData(Get(values, propertyName, "Not found"));

		internal static object Get(Dictionary<string, object> values, string name, string error) =>
			values.TryGetValue(name, out var value) ? value : throw new ManagementException(error);
	}

	public class ManagementBaseObject
	{
		readonly Dictionary<string, object> values;

		internal ManagementBaseObject(Dictionary<string, object> values) { this.values = values; }

		// Fetched on first use where the object is bound to a path only.
		internal virtual Dictionary<string, object> Values => values;

		public PropertyDataCollection Properties => new PropertyDataCollection(Values);

		public object this[string propertyName] => Properties[propertyName].Value;
	}

	public class ManagementPath
	{
		public ManagementPath(string path) { Path = path; }

		public string Path { get; }
	}

	public class ManagementObject : ManagementBaseObject
	{
		Dictionary<string, object> fetched;

		public ManagementObject() : base(null) { }

		internal ManagementObject(Dictionary<string, object> values) : base(values) { }

		public ManagementPath Path { get; set; }

		// Class='key', Class.KeyProperty='key' or Class=@ (a singleton): the instance whose key has that value.
		internal override Dictionary<string, object> Values {
			get {
				if (Path == null) return base.Values;
				if (fetched != null) return fetched;
				// System.Management also accepts a server and namespace in front of the class (as
				// in \\server\root\cimv2:Class.Key='x'). Here only the bare class form matches
				// this pattern, and anything else throws "Invalid object path".
				var m = Regex.Match(Path.Path, @"^\s*(\w+)(?:\.(\w+))?\s*=\s*(?:'(.*)'|""(.*)""|(@|[\w.-]+))\s*$");
				if (!m.Success) throw new ManagementException("Invalid object path");
				var wmiClass = Win32Classes.Find(m.Groups[1].Value);
				var key = m.Groups[2].Success ? m.Groups[2].Value : wmiClass.Key;
				var value = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Success ? m.Groups[4].Value : m.Groups[5].Value;
				fetched = wmiClass.Instances().FirstOrDefault(i => value == "@" || string.Equals(Convert.ToString(PropertyDataCollection.Get(i, key, "Invalid object path")), value, StringComparison.OrdinalIgnoreCase));
				return fetched ?? throw new ManagementException("Not found");
			}
		}
	}

	public class ManagementClass : ManagementObject
	{
		readonly string className;

		/// <summary>
		/// The argument is used only as a class name, unlike System.Management, which also accepts
		/// a full path with server and namespace. Win32Classes.Find throws "Invalid class" for
		/// anything but a bare name it knows.
		/// </summary>
		public ManagementClass(string path) { className = path; }

		public ManagementObjectCollection GetInstances() =>
			new ManagementObjectCollection(Win32Classes.Find(className).Instances().Select(i => new ManagementObject(i)));
	}

	public class ManagementObjectCollection
	{
		readonly List<ManagementBaseObject> objects;

		internal ManagementObjectCollection(IEnumerable<ManagementBaseObject> objects) { this.objects = objects.ToList(); }

		public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(objects.GetEnumerator());

		public class ManagementObjectEnumerator : IDisposable
		{
			List<ManagementBaseObject>.Enumerator objects;

			internal ManagementObjectEnumerator(List<ManagementBaseObject>.Enumerator objects) { this.objects = objects; }

			public ManagementBaseObject Current => objects.Current;

			public bool MoveNext() => objects.MoveNext();

			public void Dispose() { }
		}
	}

	public class ManagementObjectSearcher : IDisposable
	{
		readonly string query;

		public ManagementObjectSearcher(string queryString) { query = queryString; }

		// WQL: SELECT * | property, ... FROM class [WHERE property = value]
		public ManagementObjectCollection Get() {
			// Only SELECT ... FROM class with at most one property = value condition is read.
			// WQL's AND, OR, LIKE and comparison operators, which System.Management hands to WMI,
			// are not handled here.
			var m = Regex.Match(query, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*(?:'(.*)'|""(.*)""|(\S+)))?\s*$", RegexOptions.IgnoreCase);
			if (!m.Success) throw new ManagementException("Invalid query");
			var selected = m.Groups[1].Value.Split(',').Select(p => p.Trim()).ToList();
			var where = m.Groups[3].Value;
			var value = m.Groups[4].Success ? m.Groups[4].Value : m.Groups[5].Success ? m.Groups[5].Value : m.Groups[6].Value;
			var found = Win32Classes.Find(m.Groups[2].Value).Instances()
				.Where(i => where == "" || string.Equals(Convert.ToString(PropertyDataCollection.Get(i, where, "Invalid query")), value, StringComparison.OrdinalIgnoreCase))
				.Select(i => selected.Contains("*") ? i : selected.ToDictionary(p => p, p => PropertyDataCollection.Get(i, p, "Invalid query"), StringComparer.OrdinalIgnoreCase));
			return new ManagementObjectCollection(found.Select(i => new ManagementObject(i)));
		}

		public void Dispose() { }
	}
}
