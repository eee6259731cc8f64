/*
 * Integer constants for the dictionary layout, grouped as positions and sizes, plus the enum that
 * picks standard or custom descriptions.
 */
namespace Lorrorio.Paris
{
	internal static class DictionaryConst
	{

		public const int lpcDataStart = 104;

		/// <summary>
		/// Positions pair by name with the sizes below, except the item-space position, which has
		/// no matching size.
		/// </summary>
		public const int lpcHeaderCountPos = 42;
		public const int lpcRecordCountPos = 44;
		public const int lpcAltKeyCountPos = 45;
		public const int lpcFieldCountPos = 48;
		public const int lpcItemSpacePos = 50;

		public const int lpcHeaderSize = 46;
		public const int lpcRecordSize = 94;
		public const int lpcAltKeySize = 105;
		public const int lpcFieldSize = 52;

	}
}


namespace Lorrorio.Paris
{
	/// <summary>
	/// Selects standard or custom descriptions; cdmDefault (0) defers to the collection's mode.
	/// </summary>
	public enum epCustomDescMode
	{
		cdmDefault = 0,
		cdmStandard = 1,
		cdmCustom = 2
	}


}
