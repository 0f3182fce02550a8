// Stand-in for the edition that Ufida.T.EAP.Login.AccountManager.GetSetupVersion() answers, which no part holds: the
// callers read it as the edition (VersionTypeEnum, also its name as text) and as the edition's number (int).
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.Login
{
    public struct SetupVersion
    {
        private readonly VersionTypeEnum version;

        public SetupVersion(VersionTypeEnum version)
        {
            this.version = version;
        }

        public static implicit operator VersionTypeEnum(SetupVersion value)
        {
            return value.version;
        }

        public static implicit operator int(SetupVersion value)
        {
            return (int)value.version;
        }

        public override string ToString()
        {
            return version.ToString();
        }
    }
}
