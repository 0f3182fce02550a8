// Stand-in for Ufida.T.SCM.Base.SCMCredit, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMCredit
    {
        // The credit options are the account set's sales options of these names (EAP_AccInformation, which the warning's
        // given SQL reads too): SAVE or AUDIT, and which items take up credit.
        public static string CreditControlOccasion { get { return SCMOption.GetAccValue("SA", "CreditControlOccasion"); } }
        public static bool IsOrderedButNoSend { get { return SCMOption.GetBoolAccValue("SA", "IsOrderedButNoSend"); } }
        public static bool IsSendedButNoBalance { get { return SCMOption.GetBoolAccValue("SA", "IsSendedButNoBalance"); } }
        public static bool IsReceivableAccount { get { return SCMOption.GetBoolAccValue("SA", "IsReceivableAccount"); } }
        public static bool IsRevenueBill { get { return SCMOption.GetBoolAccValue("SA", "IsRevenueBill"); } }
        public static bool IsPrepay { get { return SCMOption.GetBoolAccValue("SA", "IsPrepay"); } }
        public static bool IsExpenseBill { get { return SCMOption.GetBoolAccValue("SA", "IsExpenseBill"); } }
        public static bool IsRetailOrder { get { return SCMOption.GetBoolAccValue("SA", "IsRetailOrder"); } }
        public static bool IsCustomerCreditControl { get; set; }
        public static bool IsSalerCreditControl { get; set; }
        public static string CustomerCreditControlPassword { get; set; }

        public static dynamic GetCustomerCreditControlingMode()
        {
            throw new NotImplementedException();
        }

        public static dynamic GetSaleManCreditControlingMode()
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.Domains.EnumItem GetCustomerCreditContolRange()
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.Domains.EnumItem GetSalerCreditControlRange()
        {
            throw new NotImplementedException();
        }

        /// <summary>The credit control on save, where the voucher waits for no audit or credit is controlled on save (as
        /// 006's BusinessLogicForSale.CreditControl): the sales control service's.</summary>
        public static void CredditValidate(object currentDTO, bool p1)
        {
            if (!p1 || CreditControlOccasion == "SAVE")
            {
                Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SA.Interface.ISaleControlService>().CreditControlNoInteractive(currentDTO, Ufida.T.SA.DTO.OperationType.Add.Code);
            }
        }
    }
}
