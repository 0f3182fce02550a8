// Stand-in for Ufida.T.SA.DTO.SCMDate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMDate
    {
        public static DateTime GetLoginDate()
        {
            throw new NotImplementedException();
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
