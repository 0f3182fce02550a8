// Stand-in for Ufida.T.SCM.Base.SCMUserDefineField, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMUserDefineField
    {
        public static string GetUserDefineFields(string p0, string p1, string p2, string p3, Ufida.T.SCM.Base.UserDefineFieldsEnum p4, bool p5, bool p6)
        {
            throw new NotImplementedException();
        }

        public static string GetUserDefineFields(string p0, string p1, string p2, string p3)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetInventoryUserDefineFields(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetInventoryUserDefineFields(string p0, string p1, bool p2, bool p3)
        {
            throw new NotImplementedException();
        }

        public static void CopyBomDtoUserDefineDynamicPop(Ufida.T.AA.DTO.BOMDTO bom, Ufida.T.MP.DTO.ManufactureOrderDetailDTO detail, bool p2)
        {
            throw new NotImplementedException();
        }

        /// <summary>The select list's user-defined fields of the voucher's DTO (", alias.field" each), as the user-define
        /// service keeps them for the voucher; none where none is defined.</summary>
        public static string GetUserDefineFields(string p0, string p1, string p2, string p3, UserDefineFieldsEnum aLL)
        {
            var voucher = new Ufida.T.EAP.SystemObject.VoucherInfo { Name = p0 };
            var fields = new System.Text.StringBuilder();
            foreach (Ufida.T.EAP.SystemObject.UserDefineItemInfo item in Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IUserDefineService>().GetUserDefineItems(voucher, p1))
            {
                fields.Append(", " + p2 + p3 + item.FieldName);
            }
            return fields.ToString();
        }
    }
}
