// Stand-in for the accounting host's COM data-folder object tsDataFolder.DataFolder: the company name of a
// data folder, as the host's company list (Shared\Config\Cpl.xsr under its application data directory, named in
// the registry) gives it; "" for a folder the list does not hold.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Win32;

namespace tsDataFolder
{
	[ProgId("tsDataFolder.DataFolder")]
	public class DataFolder
	{
		public string GetCompanyName(string path)
		{
			string appData;
			using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Timberline\General"))
				appData = key?.GetValue("Application Data Directory") as string;
			string list = Path.Combine(appData ?? "", "Accounting", "Shared", "Config", "Cpl.xsr");
			if (!File.Exists(list)) return "";
			var doc = new XmlDocument();
			doc.Load(list);
			foreach (XmlElement folder in doc.SelectNodes("//DataFolderPath"))
				if (string.Equals(folder.InnerText.TrimEnd('\\', '/'), path.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase))
					return folder.ParentNode.ParentNode.ParentNode.SelectSingleNode("CompanyName")?.InnerText ?? "";
			return "";
		}
	}
}
