/*
 * Represents one import file format. The constructor obtains the decoded definition XML through
 * the wizard's DecodeFileDef event, then reads the id, caption and license bit from the root
 * FileDefinition element. Record types are parsed only when RecordTypes is first read; each RowDef
 * becomes a cRecordType that shares the custom layouts element.
 */
using System;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Lorrorio.OC.Import.Wizard
{
    class cFileDef
    {
        private XmlDocument omDoc;
        private XmlElement omCustomLayouts;
        private string smID;
        private string smTitle;
        private bool bmIsLicensed;
        private Microsoft.VisualBasic.Collection nmRecordTypes;

        internal bool IsLicensed
        {
            get
            {
                return this.bmIsLicensed;
            }
        }

        internal string ID
        {
            get
            {
                return this.smID;
            }
        }

        internal string Title
        {
            get
            {
                return this.smTitle;
            }
        }

        /// <summary>
        /// The first read builds the collection; later reads return the same instance without
        /// reparsing.
        /// </summary>
        internal Collection RecordTypes
        {
            get
            {
                if (this.nmRecordTypes is null)
                    this.zzLoadRecordTypes();
                return this.nmRecordTypes;
            }
        }

        // Decodes an OCI file format definition file (.OCI); the
        // RecordTypes collection is built on first use.
        public cFileDef(string svFile, efdFileFormat evLicensedFormats, XmlElement ovCustomLayouts, ImportFormulaWizard ovWiz)
        {
            this.omDoc = new XmlDocument();
            // With no resolver, the loaded XML can't pull in external resources.
            this.omDoc.XmlResolver = null;
            this.omCustomLayouts = ovCustomLayouts;

            string decodedDef = "";
            // The event handler must put the definition XML in decodedDef; the constructor loads
            // whatever text comes back.
            ovWiz.DecodeDef(ref decodedDef, svFile);

            this.omDoc.LoadXml(decodedDef);

            var ll_FileDef = (XmlElement)this.omDoc.SelectSingleNode("FileDefinition");
            this.smID = ll_FileDef.GetAttribute("id");
            this.smTitle = ll_FileDef.GetAttribute("caption");
            this.bmIsLicensed = this.zzIsLicensed(Conversions.ToInteger(ll_FileDef.GetAttribute("licensebit")), evLicensedFormats);
        }

        /// <summary>
        /// License bit n maps to the flag value 2^(n-1). Example: licensebit 3 tests 4, which is
        /// set in licensed formats 5 (binary 101), while licensebit 2 tests 2, which is not.
        /// </summary>
        private bool zzIsLicensed(int ivBit, efdFileFormat evLicensedFormats)
        {
            return (checked((long)Math.Round(Math.Pow(2.0, ivBit - 1))) & (int)evLicensedFormats) != 0L;
        }

        private void zzLoadRecordTypes()
        {
            this.nmRecordTypes = new Collection();
            XmlNodeList ll_RowDefs = this.omDoc.SelectNodes("/FileDefinition/RowDef");
            if (ll_RowDefs.Count >= 1)
            {
                int loopTo = checked(ll_RowDefs.Count - 1);
                for (int ipcLoopRow = 0; ipcLoopRow <= loopTo; ipcLoopRow = checked(ipcLoopRow + 1))
                {
                    var cRowParse = new cRecordType((XmlElement)ll_RowDefs.Item(ipcLoopRow), this.omCustomLayouts);
                    // Items are keyed by title, and the Visual Basic Collection throws on a
                    // duplicate key.
                    this.nmRecordTypes.Add(cRowParse, cRowParse.Title);
                }
            }
        }
    }
}
