// Stand-in for the platform's purchase option service: the purchase options, read from the account options
// (IsHighestPriceControl, HighestPriceControlMode), and the signed-in user's ID and login date. It leaves
// IPurchaseOption's password check to the class that derives from it.
using System;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.PU.Interface
{
    public class PurchaseOptionService
    {
        /// <summary>True where the account option IsHighestPriceControl is set to 1 or true.</summary>
        public bool IsHighestPriceControl()
        {
            string value = Convert.ToString(Ufida.T.SCM.Base.SCMFormat.AccountOption("IsHighestPriceControl"));
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The account option HighestPriceControlMode, or null.</summary>
        public string GetHighestPriceControlMode()
        {
            return (string)Ufida.T.SCM.Base.SCMFormat.AccountOption("HighestPriceControlMode");
        }

        public dynamic GetLoginDate()
        {
            return TPContext.Current.User.LoginDate;
        }

        public dynamic GetUserID()
        {
            return TPContext.Current.User.UserID;
        }
    }
}
