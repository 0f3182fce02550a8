/*
 * Checks the allowance, prepaid and settled amounts of an imported sale delivery against the sum
 * of its detail tax-inclusive amounts. It runs only when delivery-based accounting is on and the
 * delivery is not flagged IsBeforeSystemInuse. origAllowancesValidate applies each rule to one
 * BusinessException, and every rule that matches overwrites ErrorCode, so the last matching rule
 * in source order decides the code. The exception is thrown once at the end, and Check catches it
 * and adds it to the error list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
    public class OrigAllowancesCheck : IImportCheck
    {
        public void Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            if (dto is SaleDeliveryDTO)
            {
                if (SCMOption.IsAccountBySaleDelivery())
                {
                    if (!((SaleDeliveryDTO)dto).IsBeforeSystemInuse)
                    {
                        try
                        {
                            origAllowancesValidate((SaleDeliveryDTO)dto);
                        }
                        catch (Exception ex)
                        {
                            errList.Add(ex);
                        }
                    }
                }
            }
        }

        private void origAllowancesValidate(SaleDeliveryDTO dto)
        {
            decimal origAllowances = dto.OrigAllowances ?? 0;
            // Summing nullable amounts skips null lines and gives 0 for an empty detail list.
            decimal totals = dto.SaleDeliveryDetails.Sum(c => c.OrigTaxAmount).Value;
            decimal origPreReceiveAmount = dto.OrigPreReceiveAmount ?? 0;
            decimal origSettleAmount = dto.OrigSettleAmount ?? 0;

            Ufida.T.EAP.ErrorInfo.BusinessException busEx = new Ufida.T.EAP.ErrorInfo.BusinessException();

            // Fires when allowance and total have opposite signs and nothing is settled. For
            // example, an allowance of -10 against a total of 100 gives -1000 < 0, which sets code
            // 003. A total of 0 never triggers this rule.
            if (((origSettleAmount == 0)) && ((origAllowances * totals) < 0) && Math.Abs(totals) != 0)
            {
                busEx.ErrorCode = "SA_origAllowances_003";
                // Setting the entry by key replaces any earlier value, so a second failing rule
                // does not throw before its ErrorCode is reported.
                busEx.Data["isShowSettletWindow"] = true;
            }

            // When an amount is settled, settled plus allowance must have the same sign as the
            // total. For example, settled 30 and allowance -50 against a total of 100 gives -20 ×
            // 100 < 0, which sets code 006.
            if (((origSettleAmount != 0)) && ((origSettleAmount + origAllowances) * totals) < 0 && Math.Abs(totals) != 0)
            {
                busEx.ErrorCode = "SA_origAllowances_006";
                busEx.Data["isShowSettletWindow"] = true;
            }

            if ((Math.Abs(origAllowances) > Math.Abs(totals)))
            {
                busEx.ErrorCode = "SA_origAllowances_005";
                busEx.Data["isShowSettletWindow"] = true;
            }

            // Applies only when settled plus prepaid is larger in magnitude than the total,
            // compared at two decimals. For example, a total of 100 with 60 prepaid and 50 settled
            // gives 110 > 100.
            if (
                System.Math.Abs(origSettleAmount)
                + System.Math.Round(System.Math.Abs(origPreReceiveAmount), 2)
                 >
                System.Math.Round(System.Math.Abs(totals), 2)
                )
            {
                // Continuing the example, 100 − (60 + 50) = −10, so an allowance below −10 sets
                // code 002 with "-10" as its variable. A positive difference instead sets an upper
                // limit on the allowance (code 001). A difference of exactly 0 sets neither code.
                decimal AllowancesDifference = System.Math.Round(totals - (origPreReceiveAmount + origSettleAmount), 2);
                if (AllowancesDifference < 0)//退货
                {
                    if (System.Math.Round(origAllowances, 2) < AllowancesDifference)
                    {
                        IList<string> list = new List<string>();
                        list.Add(AllowancesDifference.ToString());
                        busEx.Variables = list;
                        busEx.ErrorCode = "SA_origAllowances_002";
                        busEx.Data["isShowSettletWindow"] = true;
                    }
                }
                else if (AllowancesDifference > 0)//销售
                {
                    if (System.Math.Round(origAllowances, 2) > AllowancesDifference)
                    {
                        IList<string> list = new List<string>();
                        list.Add(AllowancesDifference.ToString());
                        busEx.Variables = list;
                        busEx.ErrorCode = "SA_origAllowances_001";
                        busEx.Data["isShowSettletWindow"] = true;
                    }
                }

            }

            // Prepaid and total with opposite signs set this code without the settle-window flag.
            if (totals * origPreReceiveAmount < decimal.Zero)
            {
                busEx.ErrorCode = "SA_TotalTaxAmount7";
            }

            // With nothing settled, allowance plus prepaid must not be larger in magnitude than
            // the total. For example, 60 prepaid plus a 50 allowance against a total of 100 gives
            // 110 > 100, which sets code 004.
            if ((origSettleAmount == 0)
                && (origPreReceiveAmount != 0) && Math.Abs(origAllowances + origPreReceiveAmount) > Math.Abs(totals))
            {
                busEx.ErrorCode = "SA_origAllowances_004";
                busEx.Data["isShowSettletWindow"] = true;
            }

            // This rule is tested last, so a prepaid amount larger than the total (for example,
            // 150 against 100) reports this code whatever the earlier rules set.
            if (Math.Abs(totals) < Math.Abs(origPreReceiveAmount))
            {
                busEx.ErrorCode = "SA_TotalTaxAmount";
                busEx.Data["isShowSettletWindow"] = true;
            }

            // Variables set by rule 001 or 002 stay on the exception even when a later rule has
            // replaced the code.
            if (busEx.ErrorCode != null && busEx.ErrorCode != string.Empty)
            {
                throw busEx;
            }
        }
    }
}
