namespace MeldeVik.Properties
{
    /// <summary>
    /// The component library's resources (Properties/Resources.resx): AsLogo, the logo that
    /// MeldeVik.Forms.AsLogo shows (a blank placeholder image here).
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("MeldeVik.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap AsLogo
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("AsLogo"); }
        }
    }
}
