// Stand-in for Virbox's access to the hardware key, a device: no key is plugged into this machine, so every call answers so.
namespace Virbox
{
    public static class HardKey
    {
        /// <summary>The status of a call that needs a key when none is plugged in.</summary>
        public const int NoKey = -1;

        /// <summary>The authorization on the plugged key; HasDog is false when none is plugged in.</summary>
        public static ProductAuth Read()
        {
            return new ProductAuth();
        }

        /// <summary>Checks the file against the key's rights and barcode: 0 when it passes.</summary>
        public static int VerifyFile(string fileName, string rights, string barcode)
        {
            return NoKey;
        }

        /// <summary>Asks the key whether this copy is genuine: 0 when it is.</summary>
        public static int CheckPirate()
        {
            return NoKey;
        }

        /// <summary>Signs plainTxt with the key into signedTxt: false when it can't.</summary>
        public static bool Sign(byte[] plainTxt, byte[] signedTxt)
        {
            return false;
        }
    }
}
