/*
 * Holds facts about one drive, keyed by Root. Initialize fills the volume details plus Active and
 * DriveType. Root is set only through its public setter, so Key stays null until Root is assigned.
 */
using System.Xml.XPath;
using Lorrorio.Core;
using Lorrorio.Core.Utility;
using Lorrorio.Core.Collections;

namespace Lorrorio.Paris
{
	public class cDrive : IKeyedItem
	{

		#region "Constructors and destructors"

		public cDrive()
		{
			// Empty
		}

		~cDrive()
		{
			// Empty
		}

		#endregion


		#region "Public properties"

		public string FileSystem { get; private set; }
		public int MaxFileNameLength { get; private set; }
		public string VolumeName { get; private set; }
		public string SerialNumber { get; private set; }

		public string Key
		{
			get { return Root; }
		}

		public string Root { get; set; }
		public string DriveLetter { get; private set; }
		public System.IO.DriveType DriveType { get; set; }
		public bool Active { get; set; }

		#endregion

		/// <summary>
		/// DriveLetter is stored separately and Root is not derived from it.
		/// </summary>
		internal void Initialize(string svDriveLetter, bool bvActive,
			System.IO.DriveType evDriveType, int lvMaxFileNameLength, string svFileSystem, string svSerialNumber,
			string svVolumeName)
		{
			Active = bvActive;
			DriveType = evDriveType;
			MaxFileNameLength = lvMaxFileNameLength;
			DriveLetter = svDriveLetter;
			FileSystem = svFileSystem;
			SerialNumber = svSerialNumber;
			VolumeName = svVolumeName;
		}

	}


}
