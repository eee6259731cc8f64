// Stand-in for the DSOFile COM component (dsofile.dll), which reads a document's properties
// without its program. It supplies the coclass OleDocumentProperties behind the DSOFile interfaces
// Lorrorio.Excel.Clients.Automation declares, and reads custom properties for real: from the OLE property set of a binary
// document (.xlt, .xls) and from docProps/custom.xml of a zip package (.xltx, .xltm).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using OpenMcdf;

namespace DSOFile
{
    public class OleDocumentProperties : _OleDocumentProperties
    {
        static readonly Guid sUserDefinedProperties = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");
        DocumentCustomProperties mCustomProperties;

        /// <summary>Reads the file's custom properties; changes to them are not written back.</summary>
        public void Open(string sFileName, bool ReadOnly = false, dsoFileOpenOptions Options = dsoFileOpenOptions.dsoOptionDefault)
        {
            // ReadOnly and Options have no effect in this stub, while DSOFile opens the file for
            // writing unless ReadOnly is set.
            byte[] signature = new byte[4];
            using (FileStream file = File.OpenRead(sFileName))
                file.Read(signature, 0, 4);
            Name = Path.GetFileName(sFileName);
            mCustomProperties = new DocumentCustomProperties(signature[0] == 'P' && signature[1] == 'K' ? ReadPackage(sFileName) : ReadOle(sFileName));
        }

        public CustomProperties CustomProperties => mCustomProperties ?? throw new InvalidOperationException("No document is open.");
        public string Name { get; private set; }

        static Dictionary<string, object> ReadPackage(string fileName)
        {
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            using (ZipArchive zip = ZipFile.OpenRead(fileName))
            {
                ZipArchiveEntry entry = zip.GetEntry("docProps/custom.xml");
                if (entry == null)
                    return result;
                using (Stream stream = entry.Open())
                    foreach (XElement property in XDocument.Load(stream).Root.Elements())
                    {
                        XElement value = property.Elements().First();
                        string text = value.Value;
                        result[(string)property.Attribute("name")] =
                            value.Name.LocalName == "i4" || value.Name.LocalName == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
                            : value.Name.LocalName == "r8" ? double.Parse(text, CultureInfo.InvariantCulture)
                            : value.Name.LocalName == "bool" ? (object)(text == "true" || text == "1")
                            : value.Name.LocalName == "filetime" ? DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal)
                            : text;
                    }
            }
            return result;
        }

        /// <summary>
        /// The user-defined section of the "\x05DocumentSummaryInformation" property set: property
        /// 0 is the dictionary of names, property 1 the code page of the texts.
        /// </summary>
        static Dictionary<string, object> ReadOle(string fileName)
        {
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            byte[] data;
            using (RootStorage root = RootStorage.OpenRead(fileName))
            {
                if (!root.TryOpenStream("\u0005DocumentSummaryInformation", out CfbStream stream))
                    return result;
                using (stream)
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    data = memory.ToArray();
                }
            }
            int sections = BitConverter.ToInt32(data, 24), section = -1;
            for (int i = 0; i < sections; i++)
                if (new Guid(data.Skip(28 + 20 * i).Take(16).ToArray()) == sUserDefinedProperties)
                    section = BitConverter.ToInt32(data, 44 + 20 * i);
            if (section < 0)
                return result;

            var offsets = new Dictionary<int, int>();
            for (int i = 0, count = BitConverter.ToInt32(data, section + 4); i < count; i++)
                offsets[BitConverter.ToInt32(data, section + 8 + 8 * i)] = section + BitConverter.ToInt32(data, section + 12 + 8 * i);
            Encoding encoding = offsets.TryGetValue(1, out int codePage) ? CodePage(BitConverter.ToUInt16(data, codePage + 4)) : Encoding.Default;
            if (!offsets.TryGetValue(0, out int dictionary))
                return result;
            for (int i = 0, at = dictionary + 4, count = BitConverter.ToInt32(data, dictionary); i < count; i++)
            {
                int id = BitConverter.ToInt32(data, at), length = BitConverter.ToInt32(data, at + 4);
                bool unicode = encoding.CodePage == 1200;
                string name = encoding.GetString(data, at + 8, unicode ? 2 * length : length).TrimEnd('\0');
                at += 8 + (unicode ? (2 * length + 3) / 4 * 4 : length);
                if (offsets.TryGetValue(id, out int value))
                    result[name] = ReadValue(data, value, encoding);
            }
            return result;
        }

        static Encoding CodePage(int codePage)
        {
            try
            {
                return Encoding.GetEncoding(codePage);
            }
            catch (Exception)
            {
                return Encoding.Default;
            }
        }

        /// <summary>A typed value: VT_I2, VT_I4, VT_R8, VT_BOOL, VT_LPSTR, VT_LPWSTR or VT_FILETIME.</summary>
        static object ReadValue(byte[] data, int at, Encoding encoding)
        {
            switch (BitConverter.ToUInt16(data, at))
            {
                case 2: return (int)BitConverter.ToInt16(data, at + 4);
                case 3: return BitConverter.ToInt32(data, at + 4);
                case 5: return BitConverter.ToDouble(data, at + 4);
                case 11: return BitConverter.ToInt16(data, at + 4) != 0;
                case 30: return encoding.GetString(data, at + 8, BitConverter.ToInt32(data, at + 4)).TrimEnd('\0');
                case 31: return Encoding.Unicode.GetString(data, at + 8, 2 * BitConverter.ToInt32(data, at + 4)).TrimEnd('\0');
                case 64: return DateTime.FromFileTimeUtc(BitConverter.ToInt64(data, at + 4));
                default: return null;
            }
        }

        sealed class DocumentCustomProperties : CustomProperties
        {
            readonly Dictionary<string, DocumentCustomProperty> mItems;

            internal DocumentCustomProperties(Dictionary<string, object> values)
            {
                mItems = values.ToDictionary(v => v.Key, v => new DocumentCustomProperty(v.Value), StringComparer.OrdinalIgnoreCase);
            }

            /// <summary>By name; null when there is no such property.</summary>
            public CustomProperty this[object Index]
                => mItems.TryGetValue(Convert.ToString(Index), out DocumentCustomProperty property) ? property : null;

            public IEnumerator GetEnumerator() => mItems.Values.GetEnumerator();
        }

        sealed class DocumentCustomProperty : CustomProperty
        {
            object mValue;

            internal DocumentCustomProperty(object value)
            {
                mValue = value;
            }

            public object get_Value() => mValue;
            public void set_Value(ref object pvValue) => mValue = pvValue;
        }
    }

    /// <summary>CustomProperty.Value, which the interface declares only as its accessor methods.</summary>
    public static class CustomPropertyExtensions
    {
        extension(CustomProperty property)
        {
            public object Value => property.get_Value();
        }
    }
}
