/*
 * Wraps a combo box, keeping a string-keyed dictionary of ListItem objects alongside the combo's
 * caption list, with each item's Index giving its position in the combo. AddItem appends to both
 * collections. Sort and RemoveItem change the dictionary, then zzReIndex renumbers items in
 * dictionary enumeration order, which the int indexer also treats as display order. A selection in
 * the combo is matched back to an item by Index and stored through SelectedItem, which also
 * mirrors the caption into a hidden text box. Focus changes rerun zzShowHideControls, which lays
 * out the combo and the optional ellipsis button in the table panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Lorrorio.Core;
using Lorrorio.Core.Utility;

namespace Lorrorio.CoreUI.UserControls
{
	public partial class ucDropDownList : UserControl
	{
		#region Variables //////////////////////////////////////////////////////
		/// <summary>
		/// Set by every selection change and cleared on each KeyDown, so KeyUp can tell whether
		/// that keypress changed the selection.
		/// </summary>
		private bool mChanged = false;
		/// <summary>
		/// Makes KeyUp act only on a key that was also pressed inside the combo.
		/// </summary>
		private bool mKeyDown = false;
		/// <summary>
		/// Kept by GotFocus and LostFocus; the ellipsis button is shown only while this is true.
		/// </summary>
		private bool mHasFocus = false;
		/// <summary>
		/// Holds the ShowEllipses setting and decides whether the button gets its own layout
		/// column.
		/// </summary>
		private bool mEllipses = false;
		/// <summary>
		/// Assigning this field directly skips the SelectedItem setter, so the combo and text box
		/// are not updated.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListItem mSelectedItem;
		/// <summary>
		/// Its enumeration order is used as display order by the int indexer, zzReIndex and
		/// RefreshDDList.
		/// </summary>
		private Dictionary<String, ListItem> mList = new Dictionary<String, ListItem>();
		#endregion ////////////////////////////////////////////////////////////


		#region Constructors ///////////////////////////////////////////////////
		public ucDropDownList()
		{
			//Call to the component designer initializer
			this.InitializeComponent();

			//Add any required event handler here	
			this.GotFocus  += new EventHandler(this.ucDropDownList_GotFocus);
			this.LostFocus += new EventHandler(this.ucDropDownList_LostFocus);

			// Makes the button visible straight away; the Load handler then hides it again unless
			// the control has focus and ShowEllipses is on.
			this.ButtonStyle = 0;
			this.cmdEllipses.Text = "...";
		}

		~ucDropDownList()
		{
			this.mList = null;
		}
		#endregion ////////////////////////////////////////////////////////////


		#region Form Control ///////////////////////////////////////////////////
		private void ucDropDownList_Load(System.Object sender, System.EventArgs e)
		{
			// Docking happens here rather than in the designer, and it must come before
			// zzPlaceControls fills the panel.
			this.tlpDropDownList.Dock = DockStyle.Fill;
			this.zzShowHideControls();
		}
		#endregion ////////////////////////////////////////////////////////////



		#region Functions //////////////////////////////////////////////////////
		/// <summary>
		/// The caption goes to the combo, while key, tag and item stay only in the returned
		/// ListItem.
		/// </summary>
		public ListItem AddItem(string caption, string key = "", object tag = null, object item = null)
		{
            ListItem li = new ListItem();
            if (this.mList == null) { this.mList = new Dictionary<string, ListItem>(); }
            // Index is the position the caption is about to take in the combo, because both
            // collections get exactly one entry here.
            // Items without a key get a random Guid key, kept in the item so Sort can rebuild the list.
            if (string.IsNullOrEmpty(key)) { key = Guid.NewGuid().ToString(); }
            li.Initialize(this.mList.Count, key, caption, tag, item);
            // A duplicate key makes Add throw before the caption reaches the combo, so the two
            // collections stay in step.
            mList.Add(key, li);
            this.cboDropList.Items.Add(caption);
            return li;
        }

		public bool Focus()
		{
			// Sends focus to the combo when it is visible, and otherwise to the hidden text box.
			if (this.cboDropList.Visible) { return this.cboDropList.Focus(); }
			else { return this.txtDisplay.Focus(); }
        }
		#endregion ////////////////////////////////////////////////////////////


		#region Properties /////////////////////////////////////////////////////
		/// <summary>
		/// Any value other than 0 hides the button, so setting 5 reads back as 1. Focus changes
		/// also rewrite this visibility, so the value read depends on the focus state.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ButtonStyle
		{
			get
			{
				if (this.cmdEllipses.Visible) { return 0; }
				else { return 1; }
			}
			set { this.cmdEllipses.Visible = (value == 0); }
		}

        public ComboBoxStyle DropDownStyle
        {
            get { return this.cboDropList.DropDownStyle; }
            set { this.cboDropList.DropDownStyle = value; }
        }

		public System.Windows.Forms.FlatStyle FlatStyle
		{
			get { return this.cboDropList.FlatStyle; }
			set { this.cboDropList.FlatStyle = value; }
		}

		public void Clear()
		{
			// The selected item is not reset here, so SelectedItem can still return an item that
			// has been removed.
			this.mList.Clear();
			this.cboDropList.Items.Clear();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Count { get { return this.mList.Count; } }

		/// <summary>
		/// Changes only the combo and the text box; the ellipsis button and the control itself keep
		/// their state.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool Enabled
		{
			get { return this.cboDropList.Enabled; }
			set
			{
				this.cboDropList.Enabled = value;
				if (value) { this.txtDisplay.Enabled = true; }
				else { this.txtDisplay.Enabled = false; }
			}
		}

		public bool Exists(object indexKey)
		{
		    ListItem li = null;
		    return Exists(indexKey, ref li);
		}

		/// <summary>
		/// A missing key or a null indexKey lands in the catch and returns false, leaving item
		/// unchanged. An int 3 is looked up as the key "3", not as a position.
		/// </summary>
		public bool Exists(object indexKey, ref ListItem item)
		{
			try
			{
				item = this.mList[indexKey.ToString()];
				return true;
			}
			catch { return false; }
		}

		/// <summary>
		/// A boxed int is a position: this[2] is the third entry in enumeration order, and an
		/// out-of-range position throws. Any other value is turned into a string key.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListItem this[object indexKey]
		{
			get
			{
                if (indexKey is int) { return this.mList.ElementAt(Cast.ToInt(indexKey)).Value; }
                else { return this.mList[Convert.ToString(indexKey)]; }
			}
		}

		/// <summary>
		/// Yields KeyValuePair entries, not ListItems.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Collections.IEnumerator GetEnumerator { get { return this.mList.GetEnumerator(); } }

		public ListItem SelectedItem
		{
			get { return this.mSelectedItem; }
			// A null value is stored but leaves the combo and text box as they were. Changing the
			// combo index raises the selection-changed handler, and with it DropDownClick.
			set
			{
				this.mSelectedItem = value;
				if (value != null)
				{
					this.cboDropList.SelectedIndex = value.Index;
					this.txtDisplay.Text = value.Caption;
				}
			}
		}

		/// <summary>
		/// When several captions are equal, the combo selects the first one. SelectedItem is then
		/// set by the selection-changed handler.
		/// </summary>
		public ReturnCode SelectItemByCaption(string caption)
		{
			if (this.cboDropList.Items.Contains(caption))
			{
				this.cboDropList.SelectedItem = caption;
				return ReturnCode.Success;
			}
			return ReturnCode.Error;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowEllipses
		{
			get { return this.mEllipses; }
            // Shows the button at once, whatever the focus; the next focus change applies the
            // focus rule again.
            set { this.mEllipses = value; this.cmdEllipses.Visible = value; zzPlaceControls(); }
		}
		#endregion ////////////////////////////////////////////////////////////


		#region Events /////////////////////////////////////////////////////////
		/// <summary>
		/// Raised when the ellipsis button is clicked.
		/// </summary>
		public event System.EventHandler ButtonClick;
		/// <summary>
		/// Raised on every selection change, including ones made in code.
		/// </summary>
		public event System.EventHandler DropDownClick;
		/// <summary>
		/// Raised after a letter or digit keypress that changed the selection.
		/// </summary>
		public event System.EventHandler KeySelect;
		#endregion ////////////////////////////////////////////////////////////


		#region Private Functions //////////////////////////////////////////////
		private void zzShowHideControls()
		{
			this.cboDropList.Visible = true;

			this.cmdEllipses.Visible = (this.mHasFocus && this.mEllipses);

			this.zzPlaceControls();
		}

		private void zzPlaceControls()
		{
			// Makes the control as tall as the combo, then rebuilds the panel's cells from empty.
			this.Height = this.cboDropList.Height;
			this.tlpDropDownList.Controls.Clear();
			this.tlpDropDownList.Controls.Add(this.cboDropList, 0, 0);
			this.cboDropList.Dock = DockStyle.Fill;

			if (this.mEllipses)
			{
				this.tlpDropDownList.Controls.Add(this.cmdEllipses, 1, 0);
				this.cmdEllipses.Dock = DockStyle.Fill;
			}
			else { this.tlpDropDownList.SetColumnSpan(cboDropList, 2); }
		}

		public void Sort(SortDirection direction = SortDirection.Ascending)
		{
			var selectedItem = this.SelectedItem;
			var items = new List<KeyValuePair<string, ListItem>>();
			// The sort key joins caption and key with a tab, so equal captions are ordered by key:
			// "Pear\tk1" comes before "Pear\tk2". Any direction other than Ascending or Descending
			// keeps the current order.
			foreach (ListItem li in mList.Values) { items.Add(new KeyValuePair<string, ListItem>(li.Caption + "\t" + li.Key, li)); }
			if (direction == SortDirection.Ascending) { items = items.OrderBy(item => item.Key).ToList(); }
			else if (direction == SortDirection.Descending) { items = items.OrderByDescending(item => item.Key).ToList(); }
			mList = new Dictionary<string, ListItem>();
			foreach (var item in items) { mList.Add(item.Value.Key, item.Value); }
			this.zzReIndex();
			this.RefreshDDList();
			// Restores the same item object, whose Index zzReIndex has already updated, so the
			// selection follows the item to its new position.
			this.SelectedItem = selectedItem;
		}

		public void RefreshDDList()
		{
			this.cboDropList.Items.Clear();
			for (int count = 0; count < this.mList.Count; count++) { this.cboDropList.Items.Add(this[count].Caption); }
		}

		public void RemoveItem(object indexKey)
		{
			var li = this[indexKey];
			// Runs before the dictionary changes, while Index still matches the combo. After
			// zzReIndex, items after it move down one: removing index 1 of 3 turns index 2 into 1.
			this.cboDropList.Items.RemoveAt(li.Index);
			this.mList.Remove(li.Key);
			this.zzReIndex();
		}

		private void zzReIndex()
		{
			// Counts 0 to Count-1 in enumeration order, so the combo and the dictionary must
			// already be in the same order.
			for (int count = 0; count < this.mList.Count; count++) { this[(object)count].Index = count; }
		}
		#endregion ////////////////////////////////////////////////////////////


		#region Events Handling ////////////////////////////////////////////////
		private void cmdEllipses_Click(object sender, EventArgs e)
		{
            if (this.ButtonClick != null) { this.ButtonClick(this, EventArgs.Empty); }
		}
		private void ucDropDownList_GotFocus(object sender, EventArgs e)
		{
			mHasFocus = true;
			this.zzShowHideControls();
		}

		private void ucDropDownList_LostFocus(object sender, EventArgs e)
		{
			mHasFocus = false;
			// Copies the combo text into the hidden text box when focus leaves.
			this.txtDisplay.Text = this.cboDropList.Text;
			this.zzShowHideControls();
		}

		private void cboDropList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{ this.mKeyDown = true; this.mChanged = false; }

		private void cboDropList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (!this.mKeyDown) { return; }
			this.mKeyDown = false;
			// Only the main-row keys A–Z and 0–9 pass; numpad digits return early.
			if ((e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
                 && (e.KeyCode < Keys.A || e.KeyCode > Keys.Z)) { return; }
			if (this.mChanged) { if (this.KeySelect != null) { this.KeySelect(this, EventArgs.Empty); } }
		}

		private void cboDropList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.mChanged = true;
			this.txtDisplay.Text = this.cboDropList.Text;

			// When no item matches, such as at index -1, FirstOrDefault gives a default pair whose
			// Value is null, so SelectedItem becomes null.
			this.SelectedItem = this.mList.Where(item => item.Value.Index == this.cboDropList.SelectedIndex).FirstOrDefault().Value;
			if (this.DropDownClick != null) { this.DropDownClick(this, EventArgs.Empty); }
		}

		private void cboDropList_Resize(object sender, EventArgs e)
		{
			// Only repaints while the combo is visible.
			if (this.cboDropList.Visible) { this.cboDropList.Refresh(); }
		}
		#endregion ////////////////////////////////////////////////////////////
	}
}
