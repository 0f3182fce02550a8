using System.Text;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    /// <summary>
    /// 加密锁权限缓存项：one module's entry in the services' rights cache.
    /// </summary>
    public struct HashValue_st
    {
        public StringBuilder PNo;

        public short CurDate;

        public int nAuth;

        public StringBuilder Rights;
    }
}
