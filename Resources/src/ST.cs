namespace Resources {
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   The hand-written half of ST: the resource manager over ST.resx, embedded as Resources.ST.resources.
    /// </summary>
    public partial class ST {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        /// <summary>
        ///   The cached ResourceManager instance used by this class.
        /// </summary>
        public static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new ResourceManager("Resources.ST", typeof(ST).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
