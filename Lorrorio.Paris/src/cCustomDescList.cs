using System.Collections.Generic;

namespace Lorrorio.Paris
{
	/// <summary>The custom value list of a custom description: the values a user may pick, and the
	/// one given when none is picked.</summary>
	public class cCustomDescList : List<string>
	{
		/// <summary>The first entry of the list as stored; it is not one of the items.</summary>
		public string DefaultValue { get; set; }

		internal void Free()
		{
			Clear();
			DefaultValue = null;
		}
	}
}
