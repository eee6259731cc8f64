using System.Linq;
using Lorrorio.Core;

namespace Lorrorio.Paris
{
	/// <summary>One section of a custom description: its size, the separator that follows it, and its
	/// custom and standard descriptions (e.g. "Section 2", or "Prefix A" for description 9).</summary>
	public class cCustomDescSection
	{
		private cCustomDescription mParent = null;
		private string mCustomDescription = "";
		private string mStandardDescription = "";

		public int Section { get; private set; }
		public int Size { get; private set; }
		public string Separator { get; private set; }

		internal void Initialize(cCustomDescription parent, int section, int size, string customDescription, string standardDescription, string separator)
		{
			mParent = parent;
			Section = section;
			Size = size;
			mCustomDescription = customDescription;
			mStandardDescription = standardDescription;
			Separator = separator ?? "";
		}

		/// <summary>cdmDefault takes the mode of the collection the description belongs to.</summary>
		public string GetDescription(epCustomDescMode mode = epCustomDescMode.cdmDefault)
		{
			if (mode == epCustomDescMode.cdmDefault) mode = mParent.Parent.Mode;
			return mode == epCustomDescMode.cdmCustom ? mCustomDescription : mStandardDescription;
		}

		/// <summary>Capitals upper-cases the value; right alignment pads it on the left to Size.</summary>
		public string FormatValue(string value)
		{
			if (mParent.Capitals) value = value.ToUpper();
			return mParent.Alignment == cApplication.Alignment.Right ? value.PadLeft(Size) : value;
		}

		/// <summary>A section value fails when it is longer than the section, or when it is not digits
		/// in the numeric section of description 9 (its suffix).</summary>
		public ReturnCode Validate(string value, ref string formattedValue, ref string errorMessage, ref cApplication.ValidationResult resultFlags)
		{
			if (value.Length > Size)
			{
				errorMessage = "'" + value + "' is too long for the " + GetDescription() + " of " + mParent.GetDescription() + ".";
				resultFlags |= cApplication.ValidationResult.TooLarge;
				return ReturnCode.Fail;
			}
			if (ParisFunctions.IsNumericSection(mParent.Number, mStandardDescription) && !value.Trim().All(char.IsDigit))
			{
				errorMessage = "The " + GetDescription() + " of " + mParent.GetDescription() + " must be numeric.";
				resultFlags |= cApplication.ValidationResult.InvalidNumeric;
				return ReturnCode.Fail;
			}
			formattedValue = FormatValue(value);
			if (formattedValue != value) resultFlags |= cApplication.ValidationResult.FormattingApplied;
			return ReturnCode.Success;
		}

		internal void Free()
		{
			mParent = null;
		}
	}
}
