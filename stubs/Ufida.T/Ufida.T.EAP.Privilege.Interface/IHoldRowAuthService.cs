// Stand-in for Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IHoldRowAuthService
    {
        bool IsHasVoucherByMaker(string userID);

        bool? IsHasVoucherUnAuditByMaker(string userID);

        string GetRowAuth(string userId, string p1);

        string GetRowAuthSqlByName(string userID, string p1);

        bool CoverDataAuth(string suserId, string tuserId);

        Ufida.T.EAP.Data.UFTable FindRowAuth(string requestId, Ufida.T.EAP.Privilege.DTO.AuthParaDTO[] authParas);

        System.Collections.Generic.List<dynamic> IsFullAuth(string[] p0);

        System.Collections.Generic.List<dynamic> IsFullAuth(int p0, string[] p1);

        bool IsHasOtherYearAccountAuth(string userId, string year);

        Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] GetChangedArchives(Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] privilegeArchives);

        bool UpdateRowAuth(Ufida.T.EAP.Privilege.DTO.ArchivesDTO[] privilegeArchives);

        dynamic GetControlEnumSql(string p0);

        bool IsHasRowObjectAuth(string p0, string p1, object p2);
    }
}
