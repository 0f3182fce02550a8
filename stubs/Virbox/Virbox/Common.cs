// Stand-in for Virbox's verification of the program's files against the hardware key: with no key present none passes.
namespace Virbox
{
    public static class Common
    {
        /// <summary>Verifies the program's files against the key: 0 when all pass.</summary>
        public static int VerifyFileList()
        {
            return HardKey.NoKey;
        }

        /// <summary>Records the verification state for the key with this barcode: without a key there is none to record.</summary>
        public static void GetVerifyFilePassState(string barcode)
        {
        }
    }
}
