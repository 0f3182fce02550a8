// Stand-in for the platform's row right service (IHoldRowAuthService), which no part holds: no row rights are set up in
// this program, so each user's condition on an archive's rows lets every row through ("1=1").
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class HoldRowAuthService : IHoldRowAuthService
    {
        /// <summary>The user's condition on the rows of the function (by its code): every row.</summary>
        public string GetRowAuth(string userId, string p1)
        {
            return "1=1";
        }

        /// <summary>The user's condition on the rows of the archive (by its DTO name): every row.</summary>
        public string GetRowAuthSqlByName(string userID, string p1)
        {
            return "1=1";
        }

        public bool IsHasVoucherByMaker(string userID)
        {
            throw new NotImplementedException();
        }

        public bool? IsHasVoucherUnAuditByMaker(string userID)
        {
            throw new NotImplementedException();
        }

        public bool CoverDataAuth(string suserId, string tuserId)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindRowAuth(string requestId, Ufida.T.EAP.Privilege.DTO.AuthParaDTO[] authParas)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.List<dynamic> IsFullAuth(string[] p0)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.List<dynamic> IsFullAuth(int p0, string[] p1)
        {
            throw new NotImplementedException();
        }

        public bool IsHasOtherYearAccountAuth(string userId, string year)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] GetChangedArchives(Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] privilegeArchives)
        {
            throw new NotImplementedException();
        }

        public bool UpdateRowAuth(Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] privilegeArchives)
        {
            throw new NotImplementedException();
        }

        /// <summary>The SQL of the enumeration items that a reference lists: none, since no enumeration table is kept here.</summary>
        public dynamic GetControlEnumSql(string p0)
        {
            return string.Empty;
        }

        public bool IsHasRowObjectAuth(string p0, string p1, object p2)
        {
            throw new NotImplementedException();
        }
    }
}
