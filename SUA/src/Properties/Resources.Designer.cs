namespace SUA.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("SUA.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap btn_next
        {
            get { return (Bitmap)ResourceManager.GetObject("btn_next"); }
        }

        internal static Bitmap btn_next_disable
        {
            get { return (Bitmap)ResourceManager.GetObject("btn_next_disable"); }
        }
    }
}
