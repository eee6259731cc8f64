/*
 * Converts between A1-style cell addresses and their parts (column letters, column numbers and row
 * numbers) using 1-based Visual Basic string functions throughout. FixupCellReference builds on
 * GetRowNumber to drop the row's absolute marker when a reference lies on the destination row.
 */
using System;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Lorrorio.OC.Import.Wizard
{
    class cCellRef
    {
        internal const string spcCellSelectorTooltip = "Click to select a cell in Excel";

        public cCellRef()
        {
        }
        /// <summary>
        /// When both addresses share a row, removes the second "$", so a fully absolute reference
        /// gets a relative row. Example: reference "$A$5" with destination "B5" gives row 5 for
        /// both; the first "$" is at 1 and the second at 3, so the result is "$A" + "5" = "$A5". A
        /// destination with no row, a different row, fewer than two "$", or any exception returns
        /// svReference unchanged.
        /// </summary>
        internal static string FixupCellReference(string svReference, string svDestinationCellAddress)
        {
            string result;
            try
            {
                // Deal with reference column absolute rows.
                int ilDestinationRow = GetRowNumber(svDestinationCellAddress);
                if (ilDestinationRow < 1)
                {
                    result = svReference;
                }
                else if (ilDestinationRow != GetRowNumber(svReference))
                {
                    result = svReference;
                }
                else
                {
                    string ilCommaPosition = Conversions.ToString(Strings.InStr(svReference, "$", CompareMethod.Binary));
                    if (Conversions.ToDouble(ilCommaPosition) < 1.0)
                    {
                        result = svReference;
                    }
                    else
                    {
                        string ilPositionOfOneTo = Conversions.ToString(Strings.InStr(checked((int)Math.Round(Conversions.ToDouble(ilCommaPosition) + 1.0)), svReference, "$", CompareMethod.Binary));
                        if (Conversions.ToDouble(ilPositionOfOneTo) < 1.0)
                        {
                            result = svReference;
                        }
                        else
                        {
                            result = checked(Strings.Left(svReference, (int)Math.Round(Conversions.ToDouble(ilPositionOfOneTo) - 1.0)) + Strings.Mid(svReference, (int)Math.Round(Conversions.ToDouble(ilPositionOfOneTo) + 1.0)));
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e;
                e = ex;
                result = svReference;
                ProjectData.ClearProjectError();
                return result;
            }
        }

        /// <summary>
        /// Strips "$", upper-cases, and returns everything before the first digit, so "$b$12" gives
        /// "B". With no digit, the whole cleaned string is returned; a null address throws.
        /// </summary>
        internal static string GetColumnLetter(string svAddress)
        {
            string result;
            svAddress = Strings.UCase(svAddress.Replace("$", ""));
            int ilLength = svAddress.Length;
            for (int ipxPosition = 1; ipxPosition <= ilLength; ipxPosition = checked(ipxPosition + 1))
            {
                if (Versioned.IsNumeric(Strings.Mid(svAddress, ipxPosition, 1)))
                {
                    result = Strings.Left(svAddress, checked(ipxPosition - 1));
                    return result;
                }
            }
            result = svAddress;
            return result;
        }

        /// <summary>
        /// Bijective base-26 conversion: subtracting 1 before the modulus makes 26 map to "Z"
        /// instead of carrying. Example: 28 gives remainder 1 ("B"), then (28 - 1) / 26 = 1 gives
        /// "A", so the result is "AB". Zero or negative input returns an empty string.
        /// </summary>
        internal static string GetColumnLetter(int ivnColumn)
        {
            int ipxPosition;
            string result = "";
            while (ivnColumn > 0)
            {
                ipxPosition = checked(ivnColumn - 1) % 26;
                result = Conversions.ToString(Strings.Chr(checked(65 + ipxPosition))) + result;
                ivnColumn = checked(ivnColumn - ipxPosition) / 26;
            }
            return result;
        }

        /// <summary>
        /// Reads the column letters right to left as base-26 digits with A = 1. Example: "AB3"
        /// gives B = 2 × 1 plus A = 1 × 26, which is 28, the inverse of GetColumnLetter(int).
        /// </summary>
        internal static int GetColumnNumber(string svAddress)
        {
            {
                string columnLetter;
                int result;

                columnLetter = GetColumnLetter(svAddress);

                int ilLength = columnLetter.Length;
                int ivnPower = 0;
                int ivnNumber = default;
                for (int ipxPosition = ilLength; ipxPosition >= 1; ipxPosition = checked(ipxPosition + -1))
                {
                    ivnNumber = checked((int)Math.Round(ivnNumber + (Strings.Asc(Strings.Mid(columnLetter, ipxPosition, 1)) - 64) * Math.Pow(26.0, (double)ivnPower)));
                    ivnPower = checked(ivnPower + 1);
                }
                result = ivnNumber;
                return result;
            }
        }

        /// <summary>
        /// Converts everything from the first digit to the end of the string into an integer, so
        /// "$A$5" gives 5; returns -1 when there is no digit.
        /// </summary>
        internal static int GetRowNumber(string svAddress)
        {
            int result;
            int ilLength = svAddress.Length;
            for (int ipxPosition = 1; ipxPosition <= ilLength; ipxPosition = checked(ipxPosition + 1))
            {
                if (Versioned.IsNumeric(Strings.Mid(svAddress, ipxPosition, 1)))
                {
                    result = Conversions.ToInteger(Strings.Mid(svAddress, ipxPosition));
                    return result;
                }
            }
            result = -1;
            return result;
        }
    }
}
