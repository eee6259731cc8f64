namespace Lorrorio.CoreUI.Resources
{
    /// <summary>
    /// Strongly-typed access to the strings of Resources/Res.resx.
    /// </summary>
    internal class Res
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Lorrorio.CoreUI.Resources.Res", typeof(Res).Assembly);
                return resourceMan;
            }
        }

        internal static string NotificationBox_Title { get { return ResourceManager.GetString("NotificationBox_Title"); } }
        internal static string NotificationBox_chkSuppressMessage { get { return ResourceManager.GetString("NotificationBox_chkSuppressMessage"); } }
        internal static string NotificationBox_cmdOK { get { return ResourceManager.GetString("NotificationBox_cmdOK"); } }
        internal static string NotificationBox_cmdNo { get { return ResourceManager.GetString("NotificationBox_cmdNo"); } }
        internal static string NotificationBox_cmdYes { get { return ResourceManager.GetString("NotificationBox_cmdYes"); } }
    }
}
