/*
 * Represents one import file format. The constructor has the wizard decode the definition file to
 * XML, then reads id, caption and license bit from the FileDefinition root. RecordTypes builds
 * cRecordType objects from the RowDef elements on first access, handing each the custom layouts
 * element kept from construction.
 */
using System.Collections.Generic;
using System.Xml;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;

namespace Lorrorio.OC.Import.Wizard
{
	class ImportType : IKeyedItem
	{
		XmlDocument omDoc;
		XmlElement omCustomLayouts;
		Dictionary<string, cRecordType> nmRecordTypes;

		public ImportType(string svFile, efdFileFormat evLicensedFormats, XmlElement ovCustomLayouts, ImportFormulaWizard ovWiz)
		{
			Log.Trace(svFile);
			omCustomLayouts = ovCustomLayouts;
			string slXML = string.Empty;
			ovWiz.DecodeDef(ref slXML, svFile);
			omDoc = XmlHelper.CreateDocument(slXML);
			// If there is no FileDefinition element, volEditor is null and the next line throws to
			// the caller.
			XmlElement volEditor = (XmlElement)omDoc.SelectSingleNode("FileDefinition");
			Key = volEditor.GetAttribute("id");
			Title = volEditor.GetAttribute("caption");
			IsLicensed = zzIsLicensed(Cast.ToInt(volEditor.GetAttribute("licensebit")), evLicensedFormats);
		}

		internal bool IsLicensed { get; }

		public string Key { get; }

		internal string Title { get; }

		internal Dictionary<string, cRecordType> RecordTypes
		{
			get
			{
				if (nmRecordTypes == null)
					zzLoadRecordTypes();
				return nmRecordTypes;
			}
		}

		/// <summary>
		/// licensebit is one-based: bit 3 tests the mask 2^(3-1)=4 against the licensed format
		/// flags. Bit 0 gives Pow 0.5, which casts to a mask of 0.
		/// </summary>
		bool zzIsLicensed(int ivBit, efdFileFormat evLicensedFormats)
		{
			return Cast.ToBool((int)(System.Math.Pow(2, ivBit - 1)) & (int)evLicensedFormats);
		}

		void zzLoadRecordTypes()
		{
			nmRecordTypes = new Dictionary<string, cRecordType>();
			XmlNodeList volRowDefs = omDoc.SelectNodes("/FileDefinition/RowDef");
			Log.Trace(Title, "Count", volRowDefs.Count);
			if (volRowDefs.Count < 1)
				return;
			foreach (XmlNode volRowDef in volRowDefs)
				zzLoadRecordType(volRowDef);
		}

		void zzLoadRecordType(XmlNode node)
		{
			try
			{
				var v = new cRecordType((XmlElement)node, omCustomLayouts);
				// Record types are keyed by Title, not Key. A duplicate title or a row that fails
				// to parse is logged and skipped, and the other rows still load.
				nmRecordTypes.Add(v.Title, v);
				Log.Trace(v.Title);
			}
			catch (System.Exception ex)
			{
				Log.Exception(ex);
			}
		}
	}
}
