namespace Lorrorio.OC.Import.Wizard.Properties
{
	using System.Diagnostics;
	using System.ComponentModel;
	using System.Resources;
	using System.Reflection;

	using System.Globalization;

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode()]
	internal class Resources
	{

		static ResourceManager resourceMan;

		static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					resourceMan = new ResourceManager("Lorrorio.OC.Import.Wizard.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static System.Drawing.Bitmap CellSelector3 { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CellSelector3", resourceCulture))); } }

		internal static System.Drawing.Bitmap OCI_Logo { get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("OCI_Logo", resourceCulture))); } }
	}
}
