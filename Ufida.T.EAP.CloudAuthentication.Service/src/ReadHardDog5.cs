/*
 * Wraps Virbox's HardKey calls in static methods. ReadInfo replaces the shared m_ProductAuth with
 * the latest read, and the other methods pass their arguments straight to HardKey and return its
 * result.
 */
using Virbox;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    /// <summary>
    /// 读取加密锁：through Virbox; m_ProductAuth holds what the last read found on the hardware key.
    /// </summary>
    internal static class ReadHardDog5
    {
        /// <summary>
        /// Starts as a default-constructed ProductAuth, so code reading it before the first
        /// ReadInfo gets that instance rather than null.
        /// </summary>
        public static ProductAuth m_ProductAuth = new ProductAuth();

        public static void ReadInfo()
        {
            m_ProductAuth = HardKey.Read();
        }

        public static int CheckFile(string fileName, string rights, string barcode)
        {
            return HardKey.VerifyFile(fileName, rights, barcode);
        }

        public static int CheckPirateVer()
        {
            return HardKey.CheckPirate();
        }

        public static bool GetSignedData(byte[] plainTxt, byte[] signedTxt)
        {
            return HardKey.Sign(plainTxt, signedTxt);
        }
    }
}
