// Stand-in for the maker's keys of the cloud licence (the RSA public keys and the wrapped DES key): they can't be had
// and none is made, so they stay empty and no licence decrypts.
namespace Ufida.T.EAP.CloudAuthentication.Service
{
    internal static class Consts
    {
        public const string RSA_M = "";

        public const string RSA_M7 = "";

        public const string desKey = "";
    }
}
