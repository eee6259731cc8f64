/*
 * Carries a fixed set of descriptive strings for one file. Only code in this assembly can create
 * an instance, because the constructor is internal. The values are filled once through Initialize
 * and are then read-only from outside.
 */
using System.Xml.XPath;
using Lorrorio.Core;

namespace Lorrorio.Paris
{
	public class cFileProperties
	{

		#region "Constructors and destructors"

		internal cFileProperties()
		{
			// Empty
		}

		~cFileProperties()
		{
			// Empty
		}

		#endregion

		#region "Public properties"

		public string SpecialBuild { get; private set; }

		public string ProductVersion { get; private set; }

		public string ProductName { get; private set; }

		public string PrivateBuild { get; private set; }

		public string OriginalFilename { get; private set; }

		public string LegalTrademarks { get; private set; }

		public string LegalCopyright { get; private set; }

		public string InternalName { get; private set; }

		public string FileVersion { get; private set; }

		public string FileDescription { get; private set; }

		public string CompanyName { get; private set; }

		public string Comments { get; private set; }

		#endregion

		/// <summary>
		/// The object holds nothing to release, so calling Free has no effect.
		/// </summary>
		internal void Free()
		{
			// Empty
		}


		/// <summary>
		/// Each argument is stored as given, with no checks, so null or empty values pass straight
		/// through. svDescription maps to FileDescription and svVersion maps to FileVersion.
		/// </summary>
		internal void Initialize(string svComments, string svCompanyName, string svDescription, string svVersion,
			string svInternalName, string svLegalCopyright, string svLegalTrademarks, string svOriginalFilename,
			string svPrivateBuild, string svProductName, string svProductVersion, string svSpecialBuild)
		{
			Comments = svComments;
			CompanyName = svCompanyName;
			FileDescription = svDescription;
			FileVersion = svVersion;
			InternalName = svInternalName;
			LegalCopyright = svLegalCopyright;
			LegalTrademarks = svLegalTrademarks;
			OriginalFilename = svOriginalFilename;
			PrivateBuild = svPrivateBuild;
			ProductName = svProductName;
			ProductVersion = svProductVersion;
			SpecialBuild = svSpecialBuild;
		}

	}

}
