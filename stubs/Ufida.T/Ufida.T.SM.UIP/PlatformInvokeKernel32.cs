// Stand-in for Ufida.T.SM.UIP.PlatformInvokeKernel32, which no part holds: written from its callers. The kind of a drive, in
// the numbers of the Windows call that it is named after, read through System.IO.DriveInfo (which works on this machine too).
using System.IO;

namespace Ufida.T.SM.UIP
{
    public class PlatformInvokeKernel32
    {
        /// <summary>The kind of the drive of the root: 0 unknown, 1 no such root, 2 removable, 3 fixed, 4 network, 5 CD, 6 RAM.</summary>
        public static int GetDriveType(string p0)
        {
            switch (new DriveInfo(p0).DriveType)
            {
                case DriveType.NoRootDirectory: return 1;
                case DriveType.Removable: return 2;
                case DriveType.Fixed: return 3;
                case DriveType.Network: return 4;
                case DriveType.CDRom: return 5;
                case DriveType.Ram: return 6;
                default: return 0;
            }
        }
    }
}
