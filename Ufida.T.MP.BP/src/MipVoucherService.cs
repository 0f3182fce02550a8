using System;
using System.Collections;
using System.Collections.Generic;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The multi-into-production service that the progress page calls: the first step runs MutiIntoProductionAlgorithm,
    /// which records each step's state and the step at which it fails; the BOM relations are written by stored
    /// procedures and the availability option by the option page's controller, neither of which is here.
    /// </summary>
    public class MipVoucherService : IMipVoucherService, EAP.Privilege.Interface.IMIPSourceRelationService
    {
        public MipSplitDTO GetSplitDTO(string detailID)
        {
            throw new NotImplementedException();
        }

        /// <summary>The steps of the user's last run, as the algorithm set them.</summary>
        public List<MpCommonProcessDTO> QuerySteps(object userID, string voucherTypeCode)
        {
            return MRP.DAO.MrpPraDistibuteDAO.StepProcesses(userID, voucherTypeCode);
        }

        /// <summary>The enabled unaudited BOMs that the user's run relates to.</summary>
        public IList GetUnAuditBOM(string userID)
        {
            string voucherTypeID = Convert.ToString(MP.BE.AAInforHelper.GetVoucherTypeExt("MP04").ID);
            return new InventoryLineFromBomTreeGnerator(null, new CommonAvailableOptionDTO { IdUser = userID, VoucherTypeID = voucherTypeID }).GetUnAuditBOM(null, voucherTypeID);
        }

        /// <summary>Empties the user's work tables of the last run.</summary>
        public void ClearTempDataForSecondStep(string userID)
        {
            MRP.DAO.MrpPraDistibuteDAO.WorkTables tables = MRP.DAO.MrpPraDistibuteDAO.Tables(userID, "MP04");
            lock (tables.Lines)
            {
                tables.Lines.Clear();
                tables.Stock.Clear();
                tables.Oskus.Clear();
            }
        }

        /// <summary>Empties the user's work tables of the run before its orders are generated.</summary>
        public void ClearTempDataForGenerateOrder(string userID, string voucherTypeCode)
        {
            ClearTempDataForSecondStep(userID);
        }

        public void GenrateBomRelation(string userID)
        {
            Process.Base.Request request = new Process.Base.Request();
            request.Param["idUser"] = userID;
            request.Param["voucherTypeCode"] = "MP04";
            new BomRelationGenrate().Execute(request);
        }

        public CommonAvailableOptionDTO FindAvailableOption(string userID, string voucherTypeCode)
        {
            throw new NotSupportedException("The availability option is kept by the option page's controller, which is not here.");
        }

        private static readonly Dictionary<string, MipRuleDTO> rules = new Dictionary<string, MipRuleDTO>();

        /// <summary>The rule that the user saved last; a new (default) rule where the user saved none.</summary>
        public MipRuleDTO FindRule(object userID)
        {
            lock (rules)
            {
                MipRuleDTO rule;
                return rules.TryGetValue(Convert.ToString(userID), out rule) ? rule : new MipRuleDTO();
            }
        }

        /// <summary>Keeps the rule as the signed-in user's.</summary>
        public void SaveRule(object rule)
        {
            lock (rules)
            {
                rules[Convert.ToString(EAP.DataStruct.Context.TPContext.Current.User.UserID)] = (MipRuleDTO)rule;
            }
        }

        /// <summary>Runs the algorithm for the user with the option.</summary>
        public void RunFirstStep(string userID, CommonAvailableOptionDTO option)
        {
            new MutiIntoProductionAlgorithm(userID, option).Run();
        }

        public void RunThridStep(string userID, int pageSize, MipRuleDTO rule)
        {
            throw new NotSupportedException("The orders are generated from the results that the first step's stored procedures write, which are not rebuilt.");
        }
    }
}
