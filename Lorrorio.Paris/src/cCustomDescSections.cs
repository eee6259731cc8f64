using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lorrorio.Paris
{
	/// <summary>The sections of a custom description, keyed "%number.section" and indexed from 0 in
	/// section order once sorted.</summary>
	public class cCustomDescSections : IEnumerable<KeyValuePair<string, cCustomDescSection>>
	{
		private List<KeyValuePair<string, cCustomDescSection>> mSections = new List<KeyValuePair<string, cCustomDescSection>>();

		public int Count { get { return mSections.Count; } }

		/// <summary>
		/// Indexes follow list order, which is section order only after Sort.
		/// </summary>
		public cCustomDescSection this[int index] { get { return mSections[index].Value; } }

		public bool Exists(string key, out cCustomDescSection section)
		{
			// Keys match ignoring case and the first duplicate wins; a missing key yields the
			// default pair, whose null Value makes this false.
			section = mSections.FirstOrDefault(s => string.Equals(s.Key, key, StringComparison.OrdinalIgnoreCase)).Value;
			return section != null;
		}

		internal void Add(string key, cCustomDescSection section)
		{
			mSections.Add(new KeyValuePair<string, cCustomDescSection>(key, section));
		}

		/// <summary>Puts the sections of custom description number in section order.</summary>
		internal void Sort(int number)
		{
			// OrderBy is stable: sections with equal Section keep their added order.
			mSections = mSections.OrderBy(s => s.Value.Section).ToList();
		}

		internal void Free()
		{
			foreach (var section in mSections) section.Value.Free();
			mSections.Clear();
		}

		public IEnumerator<KeyValuePair<string, cCustomDescSection>> GetEnumerator() { return mSections.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
