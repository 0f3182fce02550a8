/*
 * Keeps one shared instance that writes and checks a demo license file, demosubscribes.sec, in the
 * server temp directory. The constructor resolves that directory and creates it if needed. Save
 * checks the license text through CloudDecrypto, then writes the license, key, error code and a
 * fixed host value joined by "@@@@". IsHasLicense reports only whether the file exists. The static
 * ErrorCode and isDemoLicense values are shared by every caller, and _obj serializes directory
 * creation with file writes.
 */
using System;
using System.IO;
using Ufida.T.EAP.CloudAuthentication.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    /// <summary>
    /// 体验版本license服务类
    /// </summary>
    internal class DemoLicense
    {

        public static bool isDemoLicense { get; private set; }

        public static string ErrorCode { get; private set; }

        public bool IsValidateLic { get; private set; }

        /// <summary>
        /// Created lazily with double-checked locking on _obj1, so concurrent first callers all
        /// receive the same instance.
        /// </summary>
        public static DemoLicense Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_obj1)
                    {
                        if (_instance == null)
                        {
                            _instance = new DemoLicense();
                        }
                        return _instance;
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Static, so every instance shares it; Init holds it while creating the directory, and
        /// Save holds it while writing the file.
        /// </summary>
        private static object _obj = new object();

        private string _licenseDirectory;

        private const string LICENSEFILENAME = "demosubscribes.sec";

        private static DemoLicense _instance;

        private static object _obj1 = new object();

        public DemoLicense()
        {
            Init();
        }

        /// <summary>
        /// Content that is empty, or that decrypts to empty text, clears isDemoLicense but still
        /// produces a file with an empty license part. Content that cannot be decrypted throws
        /// BusinessException 01008 before anything is written.
        /// </summary>
        public void Save(string licenseContent, string cdKey, string errorCode)
        {
            var licfilename = string.Empty;
            var mac = "127.0.0.1";
            if (string.IsNullOrEmpty(licenseContent))
            {
                Clear();
            }

            // Also runs for empty input: CloudDecrypto returns empty input unchanged, so that case
            // reaches Clear a second time.
            if (string.IsNullOrEmpty(CloudDecrypto(licenseContent)))
            {

                Clear();
                licenseContent = string.Empty;
            }


            try
            {
                lock (_obj)
                {
                    // File.CreateText replaces any existing file, so only the last saved license
                    // remains.
                    using (var sw = File.CreateText(GetLicensePath(LICENSEFILENAME)))
                    {

                        // For example, content "L", key "K" and code "E" are written as
                        // L@@@@K@@@@E@@@@127.0.0.1.
                        sw.Write(licenseContent + "@@@@" + cdKey + "@@@@" + errorCode + "@@@@" + mac);
                    }
                }

                IsValidateLic = true;

            }
            catch (Exception ex)
            {
                // On a write failure the error is logged, IsValidateLic becomes false and the
                // error is rethrown as code 01010, so ErrorCode keeps its previous value.
                LoggerAdapter.Error(ex.Message + ex.StackTrace);
                IsValidateLic = false;
                throw new BusinessException("SysManage_Authentication_01010", "SysManage_Authentication_01010", ex);
            }

            // Reached only after a successful write.
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Base64-decodes the input and decrypts it with an RSA public key built from Consts.RSA_M
        /// and a fixed exponent, returning the result as UTF-8 text. Any failure in these steps
        /// surfaces as BusinessException 01008.
        /// </summary>
        internal string CloudDecrypto(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            try
            {
                byte[] modulus = Convert.FromBase64String(Consts.RSA_M);
                byte[] exponent = Convert.FromBase64String("AQAB");
                var cipherData = Convert.FromBase64String(str);
                var content = System.Text.Encoding.UTF8.GetString(RSA.DecryptByPublicKey(cipherData, modulus, exponent));
                var m = Convert.FromBase64String(Consts.RSA_M7);
                var key = RSA.Decrypt2(Consts.desKey, exponent, m);
                DES3.DESEncrypt(content, key);
                LoggerAdapter.Info("解密license内容成功，content:" + content);
                return content;
            }
            catch (Exception ex)
            {
                throw new BusinessException("SysManage_Authentication_01008", "SysManage_Authentication_01008", ex);
            }

        }

        private void Clear()
        {
            isDemoLicense = false;
        }

        /// <summary>
        /// Calls Init again if the directory was never set, so a path is available before the first
        /// write or check.
        /// </summary>
        private string GetLicensePath(string filename)
        {
            if (string.IsNullOrEmpty(_licenseDirectory))
            {
                Init();
            }

            return Path.Combine(_licenseDirectory, filename);
        }

        /// <summary>
        /// Takes its path from ServerConstants.GetTempPath. The existence check and create run
        /// under _obj, so two threads do not race on the same directory.
        /// </summary>
        private void Init()
        {
            string path = string.Empty;

            path = Aop.Server.ServerConstants.GetTempPath();
            lock (_obj)
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }

            _licenseDirectory = path;
        }

        /// <summary>
        /// versionType is not read. The answer is file existence alone, and it overwrites any
        /// IsValidateLic value that Save set.
        /// </summary>
        public bool IsHasLicense(VersionTypeEnum versionType)
        {

            var path1 = GetLicensePath(LICENSEFILENAME);
            this.IsValidateLic = System.IO.File.Exists(path1);
            return this.IsValidateLic;
        }
    }
}
