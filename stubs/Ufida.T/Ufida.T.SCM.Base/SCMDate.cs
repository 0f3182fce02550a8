// Stand-in for Ufida.T.SCM.Base.SCMDate, which no part holds: written from its callers (each of them imports Ufida.T.SCM.Base).
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMDate
    {
        /// <summary>The date the signed-in user signed in with (TPContext).</summary>
        public static DateTime GetLoginDate()
        {
            return Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.LoginDate;
        }

        public static dynamic GetMinDateTime()
        {
            throw new NotImplementedException();
        }

        public static DateTime SetExpiryDateByProductionDate(Ufida.T.AA.DTO.InventoryDTO inventory, DateTime productionDate, DateTime expiryDate)
        {
            throw new NotImplementedException();
        }

        public static DateTime SetProductionDateByExpiryDate(Ufida.T.AA.DTO.InventoryDTO inventory, DateTime expiryDate, DateTime productionDate)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the month of the date is closed: no month is closed here.</summary>
        public static bool IsMonthClose(DateTime voucherDate)
        {
            return false;
        }

        public static bool IsMonthClose(object voucherDate)
        {
            return false;
        }
    }
}
