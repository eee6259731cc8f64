/*
 * Wraps a folder view control in a desktop tab page and forwards lifecycle calls to it. The
 * constructor with arguments builds the folder control for a directory and file filter, hands it
 * to Init so the splash shows first, and names the tab by key; LoadUI then loads the folder
 * control and swaps to it, and CloseUI saves its preferences. A FolderDeleted event from the
 * folder control is raised again as Remove with this tab as sender.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Drawing;


namespace Lorrorio.Common.Desktop
{
	public class FolderTabPage : DesktopTabPage
	{

		#region Members

		public event EventHandler Remove;

		private DirectoryInfo mDirectoryInfo = null;
		private string mFileFilter = "*.*";


		#endregion


		#region Components

		private System.ComponentModel.IContainer components = null;

		#endregion


		#region Constructor

		public FolderTabPage()
		{
			InitializeComponent();

		}

		public FolderTabPage(string title, DirectoryInfo directoryInfo, string fileFilter, Image splashImage, string key)
		{
			mDirectoryInfo = directoryInfo;
			mFileFilter = fileFilter;

			// set up UserControl

			ucFolder1 = new uiFolderPage(directoryInfo, fileFilter);
			ucFolder1.FolderDeleted += ucFolder1_FolderDeleted;

			Init(title, ucFolder1, splashImage);

			this.Name = key;

		}

		#endregion


		#region Event Handlers

		private void ucFolder1_FolderDeleted(object sender, EventArgs e)
		{
			RaiseRemove();
		}

		#endregion


		#region Properties

		[Bindable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private uiFolderPage ucFolder1 { get; }

		#endregion


		#region Methods

		private void RaiseRemove()
		{
			if(Remove != null)
				Remove(this, EventArgs.Empty);
		}


		public override void LoadUI()
		{
			ucFolder1.LoadUI();

			// Runs only after the folder control's LoadUI returns, so the splash stays visible
			// while loading.
			ShowPage();
		}

        internal void OpenSelectedFile()
        {
            ucFolder1.OpenSelectedFile();
        }

        public override void CloseUI()
		{
			ucFolder1.SavePreferences();
		}
        

		public override void SetFocus()
		{
			ucFolder1.SetFocus();
		}


		public void SetFocusToFilterText()
		{
			ucFolder1.SetFocusToFilterText();
		}


		/// <summary>
		/// Holds two name and value pairs plus the base array as one nested element, so the result
		/// has five elements rather than a flat list.
		/// </summary>
		public override object[] MemberState
		{
			get
			{
				return new object[] 
				{
					"mDirectoryInfo", mDirectoryInfo,
					"mFileFilter", mFileFilter,

					base.MemberState
				};
			}
		}

		#endregion


		#region Clean up

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion


		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

	}
}
