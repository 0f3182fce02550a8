// Stand-in for Ufida.T.EAP.CommonInterface.SystemManagement.UserManager: what the system does with a user's password.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    public class UserManager
    {
        /// <summary>Replaces a password by its hash (SHA-256, Base64).</summary>
        public void EncryptPass(ref string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                password = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty)));
            }
        }
    }
}
