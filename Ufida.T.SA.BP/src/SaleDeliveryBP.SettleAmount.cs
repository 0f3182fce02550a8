/*
 * Works out the settlement amount and the settlement rows of a sale delivery DTO, changing the DTO
 * in place. CalcSettleAmount runs only when the sale option says deliveries drive settlement. For
 * receive type code "02" it derives the settle totals from the detail tax amounts minus the
 * pre-received amounts and keeps a single New lump-sum settlement row. It then calls
 * SetSettleAmountSubListForPM, which under project management replaces the rows with one row per
 * project and overwrites the totals, so its result wins when both apply. GetDefaultSettleStyleDTO
 * loads a settle style and detaches its bank account if GetBankAccountBankNoAuth finds no matching
 * account, the account is disabled or its currency differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SA.DTO;
using Ufida.T.SA.BE;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.SCM.DTO;
using Ufida.T.UA.SA;
using Ufida.T.PR.Interface;
using Ufida.T.PR.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.ARAP.Interface;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.Excel.ExcelLibrary;
using Ufida.T.SM.Interface;
using Ufida.T.RE.Interface;
using Ufida.T.RE.DTO;
using Ufida.T.CM.Interface;
using Ufida.T.CS.DTO;
using Ufida.T.AA.DR.Interface;

namespace Ufida.T.SA.BP
{
    public partial class SaleDeliveryBP : AbstractSalesBP<SaleDelivery, SaleDeliveryDTO, SaleDeliveryDetailDTO>
    {
        /// <summary>
        /// 计算发货金额
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        public void CalcSettleAmount(SaleDeliveryDTO saleDeliveryDTO)
        {
            //发货单生成结算单选项
            var saleOptionService = ServiceFactory.getService() as ISaleOptionService;
            // When the option is off, the project-management step below is skipped as well.
            if (!saleOptionService.IsAmountBySaleDelivery())
            {
                return;
            }
            if (saleDeliveryDTO.ReciveType == null)
            {
                return;
            }
            // Only code "02" takes the lump-sum path; other codes go straight to the
            // project-management step, which checks "02" again.
            if (saleDeliveryDTO.ReciveType.Code == "02")
            {
                decimal? origAmount, amount, orig, am, origSettleAmountTotal;
                // Sums the foreign-currency tax amounts of detail rows not marked for deletion,
                // with a null amount counting as zero; the next line does the same for the
                // local-currency amounts.
                origAmount = saleDeliveryDTO.SaleDeliveryDetails.Sum(a => (a.OrigTaxAmount != null && a.Status != DTOStatus.Delete) ? a.OrigTaxAmount : 0M);
                amount = saleDeliveryDTO.SaleDeliveryDetails.Sum(a => (a.TaxAmount != null && a.Status != DTOStatus.Delete) ? a.TaxAmount : 0M);
                orig = saleDeliveryDTO.OrigPreReceiveAmount ?? 0;
                am = saleDeliveryDTO.PreReceiveAmount ?? 0;
                // Reads the current settle amount before anything changes it, so the test below
                // asks whether pre-receipt plus existing settlement still match the detail total.
                origSettleAmountTotal = saleDeliveryDTO.OrigSettleAmount ?? 0;
                //本币结算金额 and 原币结算金额
                if ((Math.Abs((decimal)orig) + Math.Abs((decimal)origSettleAmountTotal) != Math.Abs((decimal)origAmount)))
                {
                    // Example: details 100 + 50 = 150, pre-receipt 40, settle 0 gives 40 + 0 ≠
                    // 150, so the settle amount becomes 110. With pre-receipt 200, 150 − 200 < 0,
                    // so it becomes 0 rather than negative.
                    saleDeliveryDTO.OrigSettleAmount = Math.Abs((decimal)origAmount) - Math.Abs((decimal)orig) < 0 ? 0M : origAmount - orig;
                    saleDeliveryDTO.SettleAmount = Math.Abs((decimal)amount) - Math.Abs((decimal)am) < 0 ? 0M : amount - am;
                }

                //清空原因：修改订单的时候 会出现修改前修改后  结算金额不相等
                if (saleDeliveryDTO.OrigSettleAmount != 0)
                {
                    // A null settle amount also passes the test above. Persisted rows are marked
                    // Delete, and the last New row, if any, is reused as the lump-sum row.
                    SaleDeliverySettlementDTO settleLumpSumDto = null;
                    foreach (SaleDeliverySettlementDTO dto in saleDeliveryDTO.SaleDeliverySettlements)
                    {
                        if (dto.Status == DTOStatus.Updated || dto.Status == DTOStatus.Unchanged)
                            dto.Status = DTOStatus.Delete;
                        if (dto.Status == DTOStatus.New)
                            settleLumpSumDto = dto;
                    }
                    // No New row exists yet, so one is created and appended.
                    if (settleLumpSumDto == null)
                    {
                        settleLumpSumDto = new SaleDeliverySettlementDTO();
                        saleDeliveryDTO.SaleDeliverySettlements.Add(settleLumpSumDto);
                    }
                    // The style comes from the first settlement row only when the delivery has a
                    // source voucher and that row carries a style ID. The first row may be one
                    // just marked Delete.
                    if (saleDeliveryDTO.SourceVoucherType != null
                        && saleDeliveryDTO.SaleDeliverySettlements != null
                        && (saleDeliveryDTO.SaleDeliverySettlements.Count > 0)
                        && (saleDeliveryDTO.SaleDeliverySettlements[0].SettleStyle != null)
                        && (saleDeliveryDTO.SaleDeliverySettlements[0].SettleStyle.ID != null))
                    {
                        settleLumpSumDto.IdsettleStyle = saleDeliveryDTO.SaleDeliverySettlements[0].SettleStyle.ID;
                    }
                    else
                    {
                        // Otherwise the settle style with ID "1" is used.
                        settleLumpSumDto.IdsettleStyle = "1";
                    }
                    settleLumpSumDto.OrigAmount = saleDeliveryDTO.OrigSettleAmount;
                    // The style is fetched with the delivery currency so that a bank account in
                    // another currency has already been removed.
                    var settleStyleDto = this.GetDefaultSettleStyleDTO(settleLumpSumDto.IdsettleStyle, saleDeliveryDTO.Idcurrency);
                    // A disabled style is not attached. An existing bank account on the row is
                    // kept and not overwritten.
                    if (!settleStyleDto.Disabled)
                    {
                        settleLumpSumDto.SettleStyle = settleStyleDto;
                        var bankAccountDTO = settleStyleDto.BankAccount;
                        if (bankAccountDTO != null && settleLumpSumDto.BankAccount == null)
                            settleLumpSumDto.BankAccount = bankAccountDTO;
                    }
                    // Forced to New even when a reused row already was, so the row is saved as an
                    // insert.
                    settleLumpSumDto.Status = DTOStatus.New;
                    settleLumpSumDto.Amount = saleDeliveryDTO.SettleAmount;

                    // Iterates over a copy because removing from the list while enumerating it
                    // would throw.
                    var tempSaleDeliverySettlements = new SaleDeliverySettlementDTO[saleDeliveryDTO.SaleDeliverySettlements.Count];
                    saleDeliveryDTO.SaleDeliverySettlements.CopyTo(tempSaleDeliverySettlements, 0);
                    foreach (SaleDeliverySettlementDTO dto in tempSaleDeliverySettlements)
                    {
                        // Any row whose local amount is null or zero is removed, including rows
                        // marked Delete and the lump-sum row itself when the settle amount is
                        // zero.
                        if (dto.Amount != null && dto.Amount != 0)
                            continue;

                        saleDeliveryDTO.SaleDeliverySettlements.Remove(dto);
                    }
                }
            }

            //项目管理+结算单
            this.SetSettleAmountSubListForPM(saleDeliveryDTO);
        }

        /// <summary>
        /// Applies when settling by delivery and ARAP project management are both on and the
        /// receive type is "02". It rebuilds the settlement rows from the details, grouped by
        /// project.
        /// </summary>
        private void SetSettleAmountSubListForPM(SaleDeliveryDTO saleDeliveryDTO)
        {
            if (SCMOption.IsAccountBySaleDelivery()
                && SCMOption.ARAPProjectManagement
                && (saleDeliveryDTO.ReciveType != null)
                &&saleDeliveryDTO.ReciveType.Code.Equals("02"))
            {
                // Starts from the customer's default receive settle style and bank account.
                SettleStyleDTO settleStyleDTO = saleDeliveryDTO.Customer.DefaultSettleStyleOfReceive;
                var bankDTO = saleDeliveryDTO.Customer.DefaultBankAccountOfReceive;
                if ((bankDTO != null)
                    && (bankDTO.Idcurrency != null)
                    && (saleDeliveryDTO.Idcurrency != null)
                    && (!bankDTO.Idcurrency.Equals(saleDeliveryDTO.Idcurrency)))
                {
                    // A bank account in a currency other than the delivery's makes both defaults
                    // unusable, so both are dropped.
                    bankDTO = null;
                    settleStyleDTO = null;
                }

                if (settleStyleDTO == null)
                {
                    var settleStyleService = ServiceFactory.getService() as ISettleStyleService;
                    // Falls back to settle style "1", fetched with the delivery currency.
                    settleStyleDTO = GetDefaultSettleStyleDTO("1", saleDeliveryDTO.Idcurrency);
                }

                // The style's own bank account is used only when it is in the delivery currency.
                if ((bankDTO == null)
                    && (settleStyleDTO != null)
                    && (settleStyleDTO.BankAccount != null)
                    && (settleStyleDTO.BankAccount.Idcurrency.Equals(saleDeliveryDTO.Idcurrency)))
                {
                    bankDTO = settleStyleDTO.BankAccount;
                }

                List<SaleDeliverySettlementDTO> list = new List<SaleDeliverySettlementDTO>();
                SaleDeliverySettlementDTO dto;
                // Running totals start at zero so the sums below never become null.
                decimal? origSettleAmountTotal = 0.00M;
                decimal? settleAmountTotal = 0.00M;
                // Deleted detail rows are skipped and null amounts count as zero in the totals,
                // as in CalcSettleAmount.
                foreach (SaleDeliveryDetailDTO detailDTO in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    if (detailDTO.Status == DTOStatus.Delete)
                        continue;
                    origSettleAmountTotal += detailDTO.OrigTaxAmount ?? 0M;
                    settleAmountTotal += detailDTO.TaxAmount ?? 0M;
                    // The first detail always opens a new row. Later details look for a row with
                    // the same project, and a null project matches only rows whose project is also
                    // null.
                    if (list.Count > 0)
                    {
                        dto = list.FirstOrDefault((it) => { return (detailDTO.Idproject == null) ? (it.Idproject == null) : detailDTO.Idproject.Equals(it.Idproject); });
                        if (dto == null)
                        {
                            dto = new SaleDeliverySettlementDTO();
                            dto.Idproject = detailDTO.Idproject;
                            dto.Project = detailDTO.Project;
                            dto.IdsettleStyle = (settleStyleDTO == null) ? null : settleStyleDTO.ID;
                            dto.SettleStyle = settleStyleDTO;
                            dto.IdbankAccount = (bankDTO == null) ? null : bankDTO.ID;
                            dto.BankAccount = bankDTO;
                            dto.ProjectAmount = detailDTO.TaxAmount;
                            dto.OrigProjectAmount = detailDTO.OrigTaxAmount;
                            dto.Amount = dto.ProjectAmount;
                            dto.OrigAmount = dto.OrigProjectAmount;
                            dto.Status = DTOStatus.New;
                            list.Add(dto);
                        }
                        else
                        {
                            // Adds the detail's amounts to an existing project row. Example:
                            // project A rows of 100 and 50 plus project B of 30 give rows A = 150
                            // and B = 30.
                            dto.ProjectAmount = dto.ProjectAmount + detailDTO.TaxAmount;
                            dto.OrigProjectAmount = dto.OrigProjectAmount + detailDTO.OrigTaxAmount;
                            dto.Amount = dto.ProjectAmount;
                            dto.OrigAmount = dto.OrigProjectAmount;
                        }
                    }
                    else
                    {
                        dto = new SaleDeliverySettlementDTO();
                        dto.Idproject = detailDTO.Idproject;
                        dto.Project = detailDTO.Project;
                        dto.IdsettleStyle = (settleStyleDTO == null) ? null : settleStyleDTO.ID;
                        dto.SettleStyle = settleStyleDTO;
                        dto.IdbankAccount = (bankDTO == null) ? null : bankDTO.ID;
                        dto.BankAccount = bankDTO;
                        dto.ProjectAmount = detailDTO.TaxAmount;
                        dto.OrigProjectAmount = detailDTO.OrigTaxAmount;
                        dto.Amount = dto.ProjectAmount;
                        dto.OrigAmount = dto.OrigProjectAmount;
                        dto.Status = DTOStatus.New;
                        list.Add(dto);
                    }
                }
                // Totals are the whole detail sum with no pre-receipt deducted, so they replace
                // the figures set by CalcSettleAmount. In the example above they come to 180.
                saleDeliveryDTO.SettleAmount = settleAmountTotal;
                saleDeliveryDTO.OrigSettleAmount = origSettleAmountTotal;
                // Earlier rows are dropped from the list rather than marked Delete.
                saleDeliveryDTO.SaleDeliverySettlements = list;
            }
        }

        #region 项目管理下，拿到单据上明细行对应项目的信息
        /// <summary>
        /// 判断银行账户是否可用
        /// </summary>
        /// <param name="BankAccountList"></param>
        /// <returns></returns>
        private string GetBankAccountBankNoAuth(String BankAccountList)
        {
            // Builds a single "[BankAccountDTO].ID in (...)" filter from the comma-separated IDs,
            // skipping empty entries. It returns the string "true" if the bank account service
            // finds at least one row, otherwise "false".
            List<string> lstsql = new List<string>();
            var bankaccountList = BankAccountList.Split(',');
            string bankaccountwhere = "[BankAccountDTO].ID in (";
            for (int i = 0; i < bankaccountList.Length; i++)
            {
                if (!string.Empty.Equals(bankaccountList[i]))
                {
                    // Single quotes inside an ID are doubled so each value stays inside its quoted
                    // literal.
                    bankaccountwhere += "'" + bankaccountList[i].Replace("'", "''") + "',";
                }
            }
            // Drops the trailing comma before the closing parenthesis is added.
            bankaccountwhere = bankaccountwhere.Remove(bankaccountwhere.Length - 1);
            bankaccountwhere += ")";
            lstsql.Add(bankaccountwhere);
            var bankaccountService = ServiceFactory.getService() as IBankAccountService;
            // The list holds one clause, so the " and " join yields that clause unchanged.
            var bankaccountList1 = bankaccountService.FindList("ID", String.Join(" and ", lstsql.ToArray()));
            if (bankaccountList1.Count > 0)
                return "true";
            else {
                return "false";
            }

        }

        /// <summary>
        /// 依据结算方式获取默认银行账户
        /// </summary>
        /// <param name="idSettleStyle"></param>
        /// <param name="idCurrency"></param>
        /// <returns></returns>
        private SettleStyleDTO GetDefaultSettleStyleDTO(object idSettleStyle, object idCurrency)
        {
            // Loads the style by ID. The returned DTO itself is changed below, so callers see the
            // bank account removed.
            SettleStyleDTO settleStyleDTO = (ServiceFactory.getService() as ISettleStyleService).FindById(idSettleStyle);
            // A disabled style is returned untouched; CalcSettleAmount checks Disabled before
            // using it.
            if (settleStyleDTO.Disabled)
            {
                return settleStyleDTO;
            }
            BankAccountDTO bankAccount = settleStyleDTO.BankAccount;
            if (bankAccount == null)
            {
                return settleStyleDTO;
            }

            // Checks the style's bank account ID through GetBankAccountBankNoAuth.
            string bankaccountwhere = this.GetBankAccountBankNoAuth(bankAccount.ID.ToString());

            // The bank account is removed when it is disabled, when its currency ID differs from
            // the requested one as compared by string, or when the lookup returned "false".
            if (bankAccount.Disabled || !bankAccount.Idcurrency.ToString().Equals(idCurrency.ToString())
                || bankaccountwhere != "true")
            {
                settleStyleDTO.BankAccount = null;
            }
            return settleStyleDTO;
        }
        #endregion
    }
}
