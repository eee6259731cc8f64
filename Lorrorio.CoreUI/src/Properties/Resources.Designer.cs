namespace Lorrorio.CoreUI.Properties
{
    /// <summary>
    /// Strongly-typed access to the images of Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Lorrorio.CoreUI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Forward { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Forward"); } }
        internal static System.Drawing.Bitmap Copy { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Copy"); } }
        internal static System.Drawing.Bitmap www { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("www"); } }
        internal static System.Drawing.Bitmap FileOpen { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("FileOpen"); } }
        internal static System.Drawing.Bitmap MagnifyingGlass { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("MagnifyingGlass"); } }
        internal static System.Drawing.Bitmap Add_16 { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Add_16"); } }
        internal static System.Drawing.Bitmap Edit_16 { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Edit_16"); } }
        internal static System.Drawing.Bitmap Remove_16 { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Remove_16"); } }
        internal static System.Drawing.Bitmap Refresh_Blue_16 { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Refresh_Blue_16"); } }
    }
}
