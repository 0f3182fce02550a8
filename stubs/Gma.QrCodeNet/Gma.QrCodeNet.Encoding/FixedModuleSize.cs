// Stand-in for Gma.QrCodeNet.Encoding.FixedModuleSize: the pixels a module takes and the quiet zone around the code.
namespace Gma.QrCodeNet.Encoding
{
    public class FixedModuleSize
    {
        public FixedModuleSize(int moduleSize, QuietZoneModules quietZoneModules)
        {
            ModuleSize = moduleSize;
            QuietZoneModules = quietZoneModules;
        }

        public int ModuleSize { get; private set; }

        public QuietZoneModules QuietZoneModules { get; private set; }
    }
}
