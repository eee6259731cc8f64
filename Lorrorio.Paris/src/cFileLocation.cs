using System;
using System.Collections.Generic;
using Lorrorio.Core;
using Lorrorio.Core.Collections;
using Lorrorio.Core.Utility;

namespace Lorrorio.Paris
{
	/// <summary>This object reflects the settings associated with a file type or file 
	/// group as seen in the Setup System Databases File Location Setup screen.</summary>
	public class cFileLocation : IKeyedItem
	{
		#region Properties

		/// <summary>
		/// Collections find this object by Extension, which the property summary describes as blank
		/// for a named group.
		/// </summary>
		public string Key { get { return this.Extension; } }

		#endregion Properties

		#region Variable Declarations

		// Private variables
		private List<KeyValuePair<string, string>> mNames = null;

		#endregion Variable Declarations

		#region CTOR / DTOR

		public cFileLocation() { }

		~cFileLocation()
		{
		}

		#endregion CTOR / DTOR

		#region Properties : Public

		/// <summary>If the file group consists of one or more file groupings, this value
		/// will be true.</summary>
		public bool Named { get; private set; }

		/// <summary>This property can be used if the group has not been named. It represents
		/// the path to the files of the group.</summary>
		public string Path { get; private set; }

		/// <summary>If the group consists of one or more named file groupings, this will
		/// become a variable-size array containing the named groupings.</summary>
		public List<KeyValuePair<string, string>> Names
		{
			// Created on first read, so Names is never null, even after Free has dropped the list.
			get { if(this.mNames == null) this.mNames = new List<KeyValuePair<string, string>>(); return this.mNames; }
		}

		/// <summary>Contains the English language description of the file type, in
		/// English or the language of the system the Timberline software was
		/// installed in.</summary>
		public string Description { get; private set; }

		/// <summary>The file extension being defined; for example, AMK. If more than
		/// one file extension is being defined (a "named group"), a blank string
		/// will be returned.</summary>
		public string Extension { get; internal set; }

		#endregion Properties : Public

		#region Methods : IDisposable Support

		internal void Free()
		{
			mNames = null;
		}

		#endregion Methods : IDisposable Support

		#region Methods : Internal

		/// <summary>
		/// Named is always overwritten. An empty or null path or description leaves the earlier
		/// value in place, which on a new object is null.
		/// </summary>
		internal void Initialize(bool bvNamed, string svPath = "", string svDescription = "")
		{
			Named = bvNamed;
			if(!string.IsNullOrEmpty(svPath)) Path = svPath;
			if(!string.IsNullOrEmpty(svDescription)) Description = svDescription;
		}

		#endregion Methods : Internal
	}
}
