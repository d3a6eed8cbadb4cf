namespace DeviceConfig.Properties
{
    /// <summary>
    /// The program's resources: the images "True" and "False" that PulseEditor paints.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("DeviceConfig.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }
    }
}
