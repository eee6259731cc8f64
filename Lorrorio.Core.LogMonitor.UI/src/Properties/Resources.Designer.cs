namespace Lorrorio.Core.LogMonitor.Properties
{
    /// <summary>
    /// Strongly-typed access to the toolbar images of Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Lorrorio.Core.LogMonitor.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Pause { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Pause"); } }
        internal static System.Drawing.Bitmap Play { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Play"); } }
        internal static System.Drawing.Bitmap DeleteAll { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DeleteAll"); } }
        internal static System.Drawing.Bitmap AutosizeGrid { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("AutosizeGrid"); } }
        internal static System.Drawing.Bitmap Copy { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Copy"); } }
        internal static System.Drawing.Bitmap DeleteFile { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("DeleteFile"); } }
        internal static System.Drawing.Bitmap SearchGrid { get { return (System.Drawing.Bitmap)ResourceManager.GetObject("SearchGrid"); } }
    }
}
