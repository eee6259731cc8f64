/*
 * Static helpers for A1-style addresses: they split column letters from row digits, convert
 * letters to numbers and back, and drop the row's absolute marker.
 */
using System;
using Lorrorio.Core.Utility;

namespace Lorrorio.OC.Import.Wizard
{
	class cCellRef
	{
		internal const string spcCellSelectorTooltip = "Click to select a cell in Excel";

		/// <summary>
		/// When the reference is on the destination's row, the second $ is removed so the row
		/// becomes relative: "$B$5" with destination "C5" gives "$B5". Other rows, a missing $ or
		/// any exception return the input unchanged.
		/// </summary>
		internal static string FixupCellReference(string svReference, string svDestinationCellAddress)
		{
			try
			{
				var ivDestinationRow = GetRowNumber(svDestinationCellAddress);
				if (ivDestinationRow < 1)
					return svReference;
				if (ivDestinationRow != GetRowNumber(svReference))
					return svReference;
				var ivFirstDollarPos = svReference.IndexOf('$') + 1;
				if (ivFirstDollarPos < 1)
					return svReference;
				var ivSecondDollarPos = svReference.IndexOf('$', ivFirstDollarPos) + 1;
				if (ivSecondDollarPos < 1)
					return svReference;
				return svReference.Substring(0, ivSecondDollarPos - 1) + svReference.Substring(ivSecondDollarPos);
			}
			catch (Exception)
			{
				return svReference;
			}
		}

		internal static string GetColumnLetter(string svAddress)
		{
			// Letters are everything before the first digit, so "$ab$12" gives "AB"; with no
			// digit, the whole stripped string is returned.
			svAddress = svAddress.Replace("$", "").ToUpper();
			for (var ivnStrPos = 1; ivnStrPos <= svAddress.Length; ivnStrPos++)
				if (General.IsInteger(svAddress.Substring(ivnStrPos - 1, 1)))
					return svAddress.Substring(0, ivnStrPos - 1);
			return svAddress;
		}

		/// <summary>
		/// Bijective base 26: 28 gives (27 % 26)=1, which is 'B', then (28-1)/26=1, which is 'A',
		/// so the result is "AB"; zero or a negative value gives an empty string.
		/// </summary>
		internal static string GetColumnLetter(int ivnColumn)
		{
			int ivnCharValue;
			string slVal = string.Empty;
			while (ivnColumn > 0)
			{
				ivnCharValue = (ivnColumn - 1) % 26;
				slVal = ((char)(65 + ivnCharValue)) + slVal;
				ivnColumn = (ivnColumn - ivnCharValue) / 26;
			}
			return slVal;
		}

		internal static int GetColumnNumber(string svAddress)
		{
			string lsColumnn = GetColumnLetter(svAddress);
			int liLength = lsColumnn.Length;
			int liPower = 0;
			int ilnColunmn = 0;
			for (var i = liLength - 1; i >= 0; i--)
			{
				// Letters are weighted by powers of 26 from the right, with A=1: "AB" is
				// 1*26+2=28.
				ilnColunmn += ((lsColumnn[i]) - 64) * (int)Math.Pow(26, liPower);
				liPower++;
			}
			return ilnColunmn;
		}

		internal static int GetRowNumber(string svAddress)
		{
			// Parses from the first digit onward, so "$B$5" gives 5; -1 means there is no digit.
			for (var ivnStrPos = 1; ivnStrPos <= svAddress.Length; ivnStrPos++)
				if (General.IsInteger(svAddress.Substring(ivnStrPos - 1, 1)))
					return Cast.ToInt(svAddress.Substring(ivnStrPos - 1));
			return -1;
		}
	}
}
