using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;
using Lorrorio.Paris;
using System;
using System.Text;

namespace Lorrorio.Paris
{
    /// <summary>Custom field descriptions set the title of individual fields in the database, and set the masks used to format and validate data for those fields.  For example, a custom field description of "Customer ID" might reference the "slCUSTOMER_ID" database field, and might dictate that it be maintained with the format "MA-NNN-NNNN", for example, "PK-087-9099".  Individual product layers can set their own description and mask for fields, overriding the standard values set by Timberline.  This allows product layers to add to the 255 limit of customer descriptions.  Note that for US Standard versions of layer software, the custom descriptions are actually set in their various .ctl files.  The database only holds filler entries for this purpose.</summary>
	/// <seealso cref="Paris.cCustomDescription"/>
	public class cCustomDescription : IKeyedItem
	{
		#region Properties

		/// <summary>The identifier used to find a row in the XPCustomDescs table.  Consists of the application and field number.</summary>
		public string Key { get { return CustomDescriptionKey; } }

		/// <summary>The identifier used to find a row in the XPCustomDescs table.  Consists of the application and field number.</summary>
		public string CustomDescriptionKey { get; set; } // XPKey, Lorrorio.Paris.dbo.XPCustomDescs

		#endregion Properties
		private string lmInstanceID = Guid.NewGuid().ToString();

		#region Variable Declarations - cCustomDescription Object
		// Private dynamic variables
		private string mCustomDescription	= "";
		private string mDefaultDescription	= "";
		/// <summary>
		/// Created on first access through Sections. Example, InputMask, SectionValue,
		/// UnFormattedSize and zzMinimumSize read this field directly and rely on that access
		/// having happened.
		/// </summary>
		private cCustomDescSections ompSections = null;
		private cCustomDescList ompCustomDescList = null;
		#endregion Variable Declarations - cCustomDescription Object

		#region CTOR / DTOR
		/// <summary>
		/// <para>Constructor for the cCustomDescription object.</para>
		/// </summary>
		public cCustomDescription() { }

		~cCustomDescription()
		{
		}
		#endregion CTOR / DTOR

		#region Methods : Internal

		/// <summary>
		/// Stores the values as given without checking them.
		/// </summary>
		internal void Initialize(int ivSize, cApplication.Alignment evAlign, string svNumber,
						string svCustomDescription, string svDefaultDescription, string svApplication,
						cCustomDescriptions ovParent)
		{
			Size				= ivSize;
			Alignment			= evAlign;
			Number				= svNumber;
			mCustomDescription	= svCustomDescription;
			mDefaultDescription	= svDefaultDescription;
			Application			= svApplication;
			Parent				= ovParent;
		}
		#endregion Methods : Internal

		#region Properties : Public (Non-iDescribable)

		#region Acquired local database values

		/// <summary>Set this to true if the custom description value will always be stored in the database 
		/// with one or more separating characters.</summary>
		public bool  IsSectioned { get; set; }

		/// <summary>Set this to true if the formatted service must always contain an upper-case 
		/// alphabetical character.</summary>
		public bool	 Capitals { get; set; }

		/// <summary>Determines how the value is aligned inside its CheckerBoard field.
		/// This property has no usefulness in C# programs.</summary>
		public cApplication.Alignment Alignment { get; set; }

		/// <summary>Holds the information on how much space to give each section of the formatted 
		/// value (or field) and the characters to be used to separate each user value.</summary>
		public cCustomDescSections Sections
		{ get { if(ompSections == null) ompSections = new cCustomDescSections(); return ompSections; } }
		#endregion Acquired local database values

		#region Acquired XP database values
		/// <summary>The description that the product will use when referencing this field, unless the product overrides it.
		/// This value will also be returned when the flag to return the raw value from different environments.</summary>
		public string GetDescription(epCustomDescMode ivMode = epCustomDescMode.cdmDefault)
		{
			// cdmDefault defers to the collection's mode, so Parent must be set. Any mode other
			// than cdmCustom or cdmStandard yields an empty string, not a fallback.
			switch(ivMode == epCustomDescMode.cdmDefault? Parent.Mode : ivMode)
			{
				case epCustomDescMode.cdmCustom:
					return mCustomDescription;
				case epCustomDescMode.cdmStandard:
					return mDefaultDescription;
			}
			return string.Empty;
		}

		internal void SetDescription(epCustomDescMode ivMode = epCustomDescMode.cdmCustom, string value = null)
		{
			// Every mode other than cdmCustom, including cdmDefault, writes the standard
			// description.
			switch(ivMode)
			{
				case epCustomDescMode.cdmCustom:
					mCustomDescription = value;
					break;
				default:
					mDefaultDescription = value;
					break;
			}
		}

		/// <summary>The number of the field within applications.  This number is unique 
		/// only within the scope of the application in which it resides.</summary>
		public string Number { get; private set; }	// XPKey

		/// <summary>The application this field is defined to use.</summary>
		public string Application { get; private set; }	// XPKey

		/// <summary>The number of characters the field value will occupy when it is 
		/// stored in the table (which the user may see, depending upon how the environment 
		/// administrator has set up the schema).  This setting includes the characters used 
		/// to store separate sections of the field value.</summary>
		public int Size { get; set; }

		#endregion Acquired XP database values
		#endregion Properties : Public (Non-iDescribable)

		#region Properties : Public iDescribable
		/// <summary>The Collections of cCustomDescription objects to which this iDescribable object belongs.
		/// Can be used to obtain the Dataset or Environment iDescribable object that ultimately owns this object.</summary>
		internal cCustomDescriptions Parent { get; set; }
		
		/// <summary>An example of a field with this formatting.</summary>
		public string Example 
		{ 
			// Multi-section fields join one '#' per character of each section with the separators
			// between them. Otherwise Size '#' characters are shown.
			get
			{
				StringBuilder buf = new StringBuilder();
				if(ompSections.Count > 1) 
				{
					for (int ili=ompSections.Count,iii=0; iii<ili; iii++)
					{
						buf.Append(new string('#', ompSections[iii].Size));
						if (iii < ompSections.Count - 1) { buf.Append(ompSections[iii].Separator); }
					}
				}
				else { buf = new StringBuilder(new string('#', Size)); }
				return buf.ToString();
			}
		} 
		#endregion Properties : Public iDescribable

		#region Methods : Public (Non-iDescribable)

		/// <summary>Obtains the custom value list from the current environment for this custom field.
		/// If the field has no custom list defined, there will be zero items in the collection.</summary>
		public cCustomDescList ValueList
		{ get { if(ompCustomDescList == null) ompCustomDescList = new cCustomDescList(); return ompCustomDescList; } }

		/// <summary>Calls the Validate function but only has a return code, without the other parameters.</summary>
		/// <param name="svValue">The value to be validated.</param>
		/// <returns>A ReturnCode value indicating whether the value passes the database's test (formatting) for validity.</returns>
		public ReturnCode Validate(string svValue)
		{
			string slFormattedValue = "";
			string slErrorMessage = "";
			cApplication.ValidationResult erResultFlags = 0;
			int iriInvalidSection = 0;
			return Validate(svValue, ref slFormattedValue, ref slErrorMessage, ref erResultFlags, ref iriInvalidSection);
		}

		/// <summary>Calls the Validate function but only has a return code and a formatted value, without the other parameters.</summary>
		/// <param name="svValue">The value to be validated.</param>
		/// <param name="srFormattedValue">An empty string that will be filled with the formatted value, if validation is successful.</param>
		/// <returns>A ReturnCode value indicating whether the value passes the database's test (formatting) for validity.</returns>
		public ReturnCode Validate(string svValue, ref string srFormattedValue)
		{
			string slErrorMessage = "";
			cApplication.ValidationResult erResultFlags = 0;
			int iriInvalidSection = 0;
			return Validate(svValue, ref srFormattedValue, ref slErrorMessage, ref erResultFlags, ref iriInvalidSection);
		}

		/// <summary>Calls the Validate function but only has a return code, a formatted value and an error message, without the other parameters.</summary>
		/// <param name="svValue">The value to be validated.</param>
		/// <param name="srFormattedValue">An empty string that will be filled with the formatted value, if validation is successful.</param>
		/// <param name="srErrorMessage">An empty string that will be filled with a reason that the value is invalid, if validation is successful.</param>
		/// <returns>A ReturnCode value indicating whether the value passes the database's test (formatting) for validity.</returns>
		public ReturnCode Validate(string svValue, ref string srFormattedValue, ref string srErrorMessage)
		{
			cApplication.ValidationResult erResultFlags = 0;
			int iriInvalidSection = 0;
			return Validate(svValue, ref srFormattedValue, ref srErrorMessage, ref erResultFlags, ref iriInvalidSection);
		}

		/// <summary>Calls the Validate function but only has a return code, a formatted value and an error message, without the other parameters.</summary>
		/// <param name="svValue">The value to be validated.</param>
		/// <param name="srFormattedValue">An empty string that will be filled with the formatted value, if validation is successful.</param>
		/// <param name="srErrorMessage">An empty string that will be filled with a reason that the value is invalid, if validation is successful.</param>
		/// <param name="erResultFlags">An empty enumeration that will be filled with a value indicating why the validation was not successful.</param>
		/// <returns>A ReturnCode value indicating whether the value passes the database's test (formatting) for validity.</returns>
		public ReturnCode Validate(string svValue, ref string srFormattedValue, ref string srErrorMessage, ref cApplication.ValidationResult erResultFlags)
		{
			int iriInvalidSection = 0;
			return Validate(svValue, ref srFormattedValue, ref srErrorMessage, ref erResultFlags, ref iriInvalidSection);
		}

		/// <summary>Determines whether a given value will be valid for storing in the database, according to the 
		/// custom description's definition of its type.</summary>
		/// <param name="svValue">The value to be validated.</param>
		/// <param name="srFormattedValue">An empty string that will be filled with the formatted value, if validation is successful.</param>
		/// <param name="srErrorMessage">An empty string that will be filled with a reason that the value is invalid, if validation is successful.</param>
		/// <param name="erResultFlags">An empty enumeration that will be filled with a value indicating why the validation was not successful.</param>
		/// <param name="iriInvalidSection">An empty enumeration that will be filled with the index of the section that caused the value to fail its test.</param>
		/// <returns>A ReturnCode value indicating whether the value passes the database's test (formatting) for validity.</returns>
		public ReturnCode Validate(string svValue, ref string srFormattedValue, ref string srErrorMessage, ref cApplication.ValidationResult erResultFlags, ref int iriInvalidSection)
		{
			ReturnCode llReturn = 0;
			int ilPrevPos = 0, ilStart = 0, ilLen = 0;
			string slSectionValue = "", slFormattedValue = "";

			// Unformatting first lets "PK-087-9099" and "PK0879099" pass the same checks. The
			// length limits below apply to the value without separators.
			string slUnformatted = this.UnFormatValue(svValue);

			// The blank check runs before the length checks, so an empty value gets its own
			// message and flag instead of TooSmall.
			if(string.IsNullOrEmpty(slUnformatted))
			{
				srErrorMessage = "A blank " + this.GetDescription() + " is not valid.";
				erResultFlags = cApplication.ValidationResult.BlankValue;
				return this.HandleValidationFail(ref srErrorMessage);
			}

			// Is the value long enough to be formatted?
			if(slUnformatted.Length < this.zzMinimumSize())
			{
				srErrorMessage = "'" + svValue + "' is too short to be a valid " + GetDescription() + ".";
				erResultFlags = cApplication.ValidationResult.TooSmall;
				return this.HandleValidationFail(ref srErrorMessage);
			}
			else if (slUnformatted.Length > this.UnFormattedSize())
			{
				// Is the value too long to be formatted?
				srErrorMessage = "'" + svValue + "' is too long to be a valid " + this.GetDescription() + ".";
				erResultFlags = cApplication.ValidationResult.TooLarge;
				return this.HandleValidationFail(ref srErrorMessage);
			}

			// Prepare to step through the sections.
			ilPrevPos = slUnformatted.Length + 1;

			// Sections are cut from the right, so the leftmost section takes whatever length
			// remains. ilPrevPos starts one past the end because positions here are one-based,
			// which matches the Substring(ilStart - 1) below. With 9 characters and section sizes
			// 2, 3 and 4 this gives characters 6..9, then 3..5, then 1..2.
			for(int iii = this.Sections.Count - 1; iii >= 0; iii--)
			{
				cCustomDescSection section = this.Sections[iii];
				this.zzFindSubstringBoundsR2L(ilPrevPos, section.Size, out ilStart, out ilLen);
				slSectionValue = slUnformatted.Substring(ilStart - 1, ilLen);

				string slFormattedSectionValue = string.Empty;
				llReturn = section.Validate(slSectionValue, ref slFormattedSectionValue, ref srErrorMessage, ref erResultFlags);
				// The first failing section ends the loop. iriInvalidSection gets its index, and
				// srErrorMessage keeps the text the section wrote, with the format example
				// appended.
				if (llReturn != 0)
				{
					iriInvalidSection = iii;
					return this.HandleValidationFail(ref srErrorMessage);
				}
				// Assembled right to left as FormatValue does, each section followed by its separator.
				slFormattedValue = slFormattedSectionValue + section.Separator + slFormattedValue;
				ilPrevPos -= ilLen;
			}

			// This is 0 only when every section passed. With no sections, any value inside the
			// length limits is accepted.
			srFormattedValue = slFormattedValue;
			return llReturn;
		}

		/// <summary>
		/// Every failure path returns -1, so callers can tell failures apart only by erResultFlags
		/// and iriInvalidSection.
		/// </summary>
		private ReturnCode HandleValidationFail(ref string srErrorMessage)
		{
			srErrorMessage += "  The value must be in the format of " + this.Example + ".";
			return (ReturnCode)(-1);
		}

		/// <summary>Takes a user value and returns a value that is formatted according to the custom description schema.</summary>
		/// <param name="svValue">The value to be formatted.</param>
		/// <returns>The formatted version of the user's value.</returns>
		public string FormatValue(string svValue)
		{
			int iliSection	= 0;
			int ilPrevStart	= 0;

			string	slFormattedValue	= string.Empty;
			string	slSectionValue		= string.Empty;

			try
			{
				int	ilStart	= 0;
				int	ilLen	= 0;

				// first, make sure it hasn't already been formatted.
				if (this.IsFormatted(svValue)) return svValue;

				// As in Validate, positions are one-based and ilPrevStart starts one past the end. For
				// example, with 9 characters and a last section of size 4, this takes Substring(5, 4),
				// the last four characters.
				ilPrevStart = svValue.Length + 1;

				for(iliSection=Sections.Count-1; iliSection>=0; iliSection--)
				{
					cCustomDescSection section	= Sections[iliSection];
					zzFindSubstringBoundsR2L(ilPrevStart, section.Size, out ilStart, out ilLen);
					slSectionValue				= svValue.Substring(ilStart - 1, ilLen);
					// Each section is put in front of what has been built so far, so the result is
					// assembled right to left, and each section's own separator follows it.
					slFormattedValue			= section.FormatValue(slSectionValue) + section.Separator + slFormattedValue;
					ilPrevStart					= ilPrevStart - ilLen;
				}

				return slFormattedValue;
			}
			catch(Exception ex)
			{
				Log.Exception(ex,
					"svValue"			, svValue,
					"slFormattedValue"	, slFormattedValue,
					"slSectionValue"	, slSectionValue,
					"iliSection"		, iliSection,
					"ilPrevStart"		, ilPrevStart
					);
				return svValue;
			}
		}

		/// <summary>Returns an input mask specific to the sections of a given custom description.</summary>
		/// <returns>An input mask to be used via a validation control such as AspNetMaskedEdit or the Windows Forms masked edit box.</returns>
		/// <example>Assuming that the custom description is being used for entering postal zip codes, a masked text box control's Mask 
		/// property can be set as follows; mediGender.Mask = mOrganization.CustomDescription(460706).InputMask;</example>
		public string InputMask()
		{
			// '>' makes a masked-edit control upper-case what follows. A backslash makes each
			// separator a literal rather than a mask character. A single-section mask requires the
			// first character ('A') and leaves the remaining Size - 1 optional.
			StringBuilder buf = new StringBuilder();
			if (this.ompSections.Count > 1)
			{
				if (this.Capitals) { buf = new StringBuilder(">"); }
				
				for (int iii=0; iii<this.ompSections.Count; iii++)
				{
					if(iii == 0) { buf.Append(new string('?', this.ompSections[iii].Size - 1) + "?"); }
					else { buf.Append(new string('?', this.ompSections[iii].Size)); }
					if (iii < this.ompSections.Count - 1) { buf.Append("\\" + this.ompSections[iii].Separator); }
				}
			}
			else
			{
				if (this.Capitals) buf = new StringBuilder(">");
				buf.Append("A" + new string('?', this.Size - 1));
			}
			return buf.ToString();
		}

		/// <summary>Determines whether a value has been properly formatted and stored in the database, based on its Custom Description Schema.</summary>
		/// <param name="svValue">The custom description value to test for formatting.</param>
		public bool IsFormatted(string svValue)
		{
			// A null or empty value is never treated as formatted.
			if (string.IsNullOrEmpty(svValue)) return false;

			int iliStart = 1;
			int iliStop  = Sections.Count - 1;

			if(Sections.Count > 0)
			{
				// Outer test to see whether there is more than one section.
				// sum the lengths of all but the first section and the separator character
				// ensure there are separator characters in the place of each one
				// if there is a separator and the size isn't greater than the length of the first part, 
				// it's probably formatted.  If not, it isn't.
				// If there are not at least two sections, then it isn't formatted.
				bool blFormatted = true;
				// Padding on the left to Size right-aligns the value, so separator positions can
				// be counted back from the end. With sizes 2, 3 and 4, separator "-" (Size 11) and
				// "PK-087-9099", the first check reaches a sum of 4, so index 6 must be "-".
				// Adding the separator and 3 gives 8, so index 2 must be "-".
				string slPadded = new string(' ', this.Size - svValue.Length) + svValue;
				int ilSum = 0;
				// Only sections after the first are checked, each against the separator of the
				// section before it. The loop does not stop at the first mismatch. With a single
				// section the loop does not run and the value counts as formatted.
				for(int iiliSection = iliStop; iiliSection >= iliStart; iiliSection--)
				{
					ilSum = ilSum + Sections[iiliSection].Size;
					if(ilSum > svValue.Length) { blFormatted = false; }
					else if(slPadded.Substring(slPadded.Length - ilSum - 1, 1) != Sections[iiliSection - 1].Separator)
						blFormatted = false;
					ilSum = ilSum + Sections[iiliSection - 1].Separator.Length;
				}
				return blFormatted;
			}
			else { return true; }
		}

		/// <summary>Removes the formatting (sections and separating characters) from a value, so that its unformatted equivalent can be compared to another unformatted value.</summary>
		/// <param name="svValue">The custom description value to have its formatting (sections and separating characters) removed.</param>
		/// <returns>The value, unformatted.</returns>
		public string UnFormatValue(string svValue)
		{
			try
			{
				StringBuilder buf = new StringBuilder();

				// Only values with more than one section that already look formatted are rebuilt.
				// Everything else is just trimmed, and any exception returns the input untrimmed.
				if(this.Sections.Count > 1)
				{
					if(this.IsFormatted(svValue))
					{
						// The value is right-aligned to Size and each section is copied in order,
						// stepping over exactly one separator character. "PK-087-9099" becomes
						// "PK0879099", and the final Trim removes the padding.
						string temp = new string(' ', this.Size - svValue.Length) + svValue;
						int ilPos = 1;
						for(int iii = 0; iii < ompSections.Count; iii++)
						{
							buf.Append(temp.Substring(ilPos - 1, ompSections[iii].Size));
							ilPos = ilPos + ompSections[iii].Size + 1;
						}
						return buf.ToString().Trim();
					}
					else{ return svValue.Trim(); }
				}
				return svValue.Trim();
			}
			catch { return svValue; }
		}

		/// <summary>Pulls a section apart from a value, if the value is formatted and the schema has more than one section.</summary>
		/// <param name="svValue">The complete value from which the section should be pulled.</param>
		/// <param name="ivSection">The index (position) of the section that should be pulled from the value.</param>
		/// <returns>A string that represents the portion of the original value represented by the specified section of the field layout.</returns>
		public string SectionValue(string svValue, int ivSection)
		{
			int ilPos = 0;
			int ilLen = 0;
			if(ompSections.Count > 1 || ivSection > ompSections.Count )
			{
				ilPos = 1;
				if(ivSection>1)
				{
					for(int iii=0; iii<ivSection-1; iii++) ilPos = ilPos + ompSections[iii].Size + 1;
				}
				ilLen = ompSections[ivSection-1].Size;
			}
			else
			{
				ilPos = 1;
				ilLen = Size;
			}
			// If the value isn't formatted, do it.
			string slFormatted = FormatValue(svValue);
			// Padding to Size right-aligns the formatted value before the section is cut out at
			// its position.
			slFormatted = new string(' ', Size - slFormatted.Length) + slFormatted;
			return slFormatted.Substring(ilPos - 1, ilLen).Trim();
		}

		/// <summary>Provides the size of the field without its format separator characters.</summary>
		/// <returns>The integer size of the field.</returns>
		/// <note>This function was added to replace the inconsistent use of the "Size - 1" mechanism scattered 
		/// throughout the codebase to select its size.</note>
		public int UnFormattedSize()
		{
			// Subtracts one character per separator, so three sections in an 11-character field
			// leave 9 characters.
			if(ompSections.Count > 1) { return this.Size - (ompSections.Count - 1); }
			else { return this.Size; }
		}
		#endregion Methods : Public (Non-iDescribable)

		#region Methods : Private - cEnvironment
		/// <summary>
		/// The section ends just before ivPrevPos. If it would start before position 1, it is
		/// clipped to start at 1 and keeps only what fits. For example, ivPrevPos 3 and size 4 give
		/// start 1 and length 2.
		/// </summary>
		private void zzFindSubstringBoundsR2L(int ivPrevPos, int ivSize, out int irStart, out int irLen)
		{
			irLen = ivSize;
			irStart = ivPrevPos - irLen;
			if (irStart < 1)
			{
				irLen = irLen + irStart - 1;
				irStart = 1;
			}
		}

		private int zzMinimumSize()
		{
			// The shortest value accepted is UnFormattedSize less all but one character of
			// Sections[1]. With UnFormattedSize 9 and Sections[1].Size 3, the minimum is 7. A
			// single-section field needs only one character.
			if(ompSections.Count > 1) { return this.UnFormattedSize() - (ompSections[1].Size - 1); }
			else { return 1; }
		}
		#endregion Methods : Private - cEnvironment

		#region Methods : IDisposable Support

		/// <summary>
		/// Releases both child collections and drops Parent. Afterwards GetDescription in default
		/// mode has no Parent to read a mode from, while Sections and ValueList build fresh empty
		/// collections on next access.
		/// </summary>
		internal void Free()
		{
			if (ompSections != null)
			{
				ompSections.Free();
				ompSections = null;
			}
			if(ompCustomDescList != null)
			{
				ompCustomDescList.Free();
				ompCustomDescList = null;
			}
			Parent = null;
		}

		#endregion Methods : IDisposable Support
	}
}
