/*
 * Hosts one content control and one splash control in a tab page, both filling the tab, and
 * switches between them by visibility. Derived pages call Init once to supply the title, content
 * and splash image; the splash shows until ShowPage is called, and the virtual LoadUI, CloseUI,
 * SetFocus and MemberState members let derived pages add their own behaviour and state.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;


namespace Lorrorio.Common.Desktop
{
	public class DesktopTabPage : TabPage
	{
		#region Members

		private System.ComponentModel.IContainer components = null;

		#endregion


		#region Constructor

		public DesktopTabPage()
		{
			InitializeComponent();

		}

		#endregion


		#region Methods

		/// <summary>
		/// Adds both controls to the same tab, so only the visibility set by ShowSplash at the end
		/// decides which one is seen; ShowPage and ShowSplash need this to have run, as Page and
		/// SplashControl are null before it.
		/// </summary>
		protected void Init(string title, UserControl page, Image splashImage)
		{
			this.Text = title;
			this.Page = page;
			this.SplashControl = new ucSplash(splashImage);
			AddControl(Page);
			AddControl(SplashControl);

			this.ShowSplash();
		}


		#region Controls

		[Bindable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private UserControl Page { get; set; }

		[Bindable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private ucSplash SplashControl { get; set; }


		private void AddControl(Control control)
		{ 
			this.Controls.Add(control);
			control.Margin = new Padding(0);
			control.Dock = DockStyle.Fill;
		}
		
		
		public void ShowPage()
		{
			SplashControl.Visible = false;
			Page.Visible = true;
		}
        
		
		public void ShowSplash()
		{
			Page.Visible = false;
			SplashControl.Visible = true;
		}

		#endregion



		public virtual void LoadUI()
		{

		}

		public virtual void CloseUI()
		{
		}

		public virtual void SetFocus()
		{ 
		}


		/// <summary>
		/// Returns name and value pairs in one flat array, so four pairs make eight elements.
		/// </summary>
		public virtual object[] MemberState
		{
			get
			{
				return new object[] 
				{
					"Text", Text,
					"Page", Page,
					"SplashControl", SplashControl,
					"Name", Name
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


		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DesktopTabPage
			// 
			this.ResumeLayout(false);

		}

		#endregion

		#endregion

	}
}
