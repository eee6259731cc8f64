/*
 * Loads a ComboBox's items and selects one by exact text, leaving the default as typed text when
 * nothing matches.
 */
namespace Lorrorio.CoreUI.Controls {
	using System;
	using System.Windows.Forms;

	public static class Cbo {
		public static void InitializeList(ComboBox c, string defaultItem, params object[] items) {
			c.Items.Clear();
			c.Items.AddRange(items);

			if (TrySelectItem(c, defaultItem) < 0) c.Text = defaultItem;
		}


		public static int TrySelectItem(ComboBox ctl, string text) {
			try {
				SelectItem(ctl, text);
				return ctl.SelectedIndex;
			} catch (Exception) {
				return -1;
			}
		}

		public static void SelectItem(ComboBox ctl, string text) {
			// No match gives -1, which clears the selection.
			ctl.SelectedIndex = ctl.FindStringExact(text);
		}
	}
}
