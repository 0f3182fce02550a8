// Stand-in for Ufida.T.SCM.Base.SCMAuth, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMAuth
    {
        public static bool HasRowAuthById(string p0, string departId)
        {
            throw new NotImplementedException();
        }

        public static dynamic DataAuthDic(string p0)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetPartnerAuth()
        {
            throw new NotImplementedException();
        }

        public static dynamic GetDepartmentAuth()
        {
            throw new NotImplementedException();
        }

        public static dynamic GetWarehouseAuth()
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the signed-in user holds the function (menu code): the function right service keeps the
        /// rights that were granted.</summary>
        public static dynamic HaveFucAuth(string vchCode_ManufactureReport, string p1)
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user != null && Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService>()
                .IsHasAuth(user.UserID, vchCode_ManufactureReport, p1);
        }

        public static bool HasDataAuth(object p0, object p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The IDs of the DTO's rows that the signed-in user may see, for an "in (...)" condition; empty where the user
        /// may see all: no row rights are set up here (RowAuthService), so always empty.</summary>
        public static string GetRowAuthString(string p0)
        {
            return string.Empty;
        }

        public static string GetRowAuthInventoryForBom()
        {
            throw new NotImplementedException();
        }

        /// <summary>The IDs of the archive's rows (by the archive's id) that the signed-in user may see, as a list for an
        /// `in (...)`; empty where the user sees every row (IDataAuthControl), so the caller adds no condition.</summary>
        public static string GetRowAuth(string p0)
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            string userId = user == null ? null : user.UserID;
            if (Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IDataAuthControl>().IsControlArchivesAuth(userId, p0))
            {
                return string.Empty;
            }
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService>().GetRowAuth(userId, p0);
        }

        /// <summary>Whether the user may see the voucher type's field: no field rights are set up here, so every field is seen.</summary>
        public static bool IsHaveFieldAuth(string voucherTypeCode, string field)
        {
            return true;
        }

        /// <summary>Whether the user may edit the voucher type's field: as IsHaveFieldAuth, no field rights are set up here.</summary>
        public static bool IsHasEditFieldAuth(string voucherTypeCode, string p1)
        {
            return IsHaveFieldAuth(voucherTypeCode, p1);
        }
    }
}
