/*
 * Declares four callback signatures that take cell addresses or file text and pass their results
 * back through ref parameters rather than return values.
 */
namespace Lorrorio.OC.Import.Wizard
{
	public delegate void AddressesIntersectDelegate(string svAddress1, string svAddress2, ref bool brIntersect);


	public delegate void CheckCellDelegate(string svAddress, ref string srWhatIsThere, ref int irReturnCode);


	public delegate void DecodeFileDefDelegate(ref string srXML, string svFile);


	public delegate void GetFileFormatDelegate(string svCellAddress, ref string srFileFormat, ref string srMessage);

}
