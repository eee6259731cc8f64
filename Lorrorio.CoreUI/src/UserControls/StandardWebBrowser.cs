using System.Windows.Forms;

namespace Lorrorio.CoreUI.UserControls
{
	/// <summary>
	/// Provides an updated WebBrowser control that suppresses the script error popup windows. This is
	/// permissible in this application, since these are generated from the JavaScript story code and
	/// any conditions that would trigger them should be known, trapped, or otherwise not problematic.
	/// </summary>
	/// <remarks>
	/// There's been a marked problem with the Jint engine generating exceptions showing the script
	/// errors when executing story JavaScript, which is called for thousands of times over the lifetime
	/// of the application on machine control, menu building, and other server-level operations. The
	/// popup only appears to display once per session (which means subsequent exceptions are caught),
	/// but this control is now provided so that the popup modals and do not disturb the application in
	/// any context.
	/// </remarks>
	public class StandardWebBrowser : WebBrowser
	{
		public StandardWebBrowser()
		{
			ScriptErrorsSuppressed = true;
		}

		#region Hidden Members


		// HACK #JINT_ISSUES: This is an undocumented, wholly undesirable workaround under illumination
		// from researching the issues causing the thrown javascript exceptions from Jint in C#.
		protected override CreateParams CreateParams
		{
			get
			{
				// The base parameters are copied first so that the handle keeps the ordinary
				// WebBrowser class name and flags.
				var createParams = base.CreateParams;
				// The bit is ORed onto the base style so that the window styles the base control
				// already sets are kept, and it is applied whenever the window handle is created.
				createParams.Style |= 0x00800000;

				return createParams;
			}
		}


		#endregion Hidden Members

	}
}
