using System;
using System.Collections.Generic;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The PRA voucher service that the run page calls: the run's steps and its failed step are what the algorithm
    /// records (StepMessageBP, AlgorithmContext). The run's option is kept by the option page's controller, and the
    /// BOM relations by stored procedures; neither is here.
    /// </summary>
    public class PraVoucherService : IPraVoucherService
    {
        /// <summary>The steps of a run: inventory lines, available quantities, distribution, results, suggestions.</summary>
        private const int StepCount = 5;

        /// <summary>The saved rule of the given rule's type (kept by NewDTOPersister, as MrpTuleBp keeps MRP's); the given
        /// one where none is saved.</summary>
        public EAP.Domains.DTO FindRule(object p0)
        {
            EAP.Data.UFTable saved = new EAP.Domains.NewDTOPersister().SearchTable(p0, null);
            return (saved.Count > 0 ? saved.DataTable.Rows[0]["DTO"] : p0) as EAP.Domains.DTO;
        }

        /// <summary>Keeps the rule in place of the saved one of its type (one a type: its ID is the type's name).</summary>
        public void SaveRule(EAP.Domains.DTO ruleDTO)
        {
            ruleDTO.ID = ruleDTO.GetType().Name;
            new EAP.Domains.NewDTOPersister().SaveMultilayer(ruleDTO);
        }

        public PraSourceTypeDTO FindPraSourceType()
        {
            throw new NotImplementedException();
        }

        /// <summary>Prepares the run's context; no step has failed yet.</summary>
        public void SetAlgorithmContext()
        {
            new AlgorithmContext().SetInfo();
            AlgorithmContext.MrpPraFalseStep = -1;
            AlgorithmContext.MrpPraErrorCode = null;
        }

        /// <summary>Records each step of the run as not started.</summary>
        public void InitSteps(bool isMrp)
        {
            StepMessageBP steps = new StepMessageBP();
            for (int step = 1; step <= StepCount; step++)
            {
                steps.UpdateStepMessage(new StepMessageDTO { Step = step, IsMRP = isMrp ? 1 : 0, StatusFlag = 0, MessageTxt = string.Empty });
            }
        }

        /// <summary>The step at which the last run failed (0: a business error), or -1.</summary>
        public int GetMrpPraErrorStep()
        {
            return AlgorithmContext.MrpPraFalseStep;
        }

        public string GetMrpPraErrorCode()
        {
            return AlgorithmContext.MrpPraErrorCode;
        }

        public List<StepMessageDTO> QuerySteps(bool isMrp)
        {
            return new StepMessageBP().QuerySteps(isMrp);
        }

        public ITimeAqOption FindPraOption()
        {
            throw new NotSupportedException("The PRA option is kept by the option page's controller, which is not here.");
        }

        public void RunAlgorithm(PraVoucherDTO mrpVoucherDTO, SourceTypeEnum sourceType, ITimeAqOption timeAq)
        {
            new MrpPraAlgorithm(mrpVoucherDTO, sourceType, timeAq).Run();
        }

        public void GenrateBomRelation(object iD)
        {
            Process.Base.Request request = new Process.Base.Request();
            request.Param["idVoucherDTO"] = iD;
            request.Param["voucherTypeCode"] = "MP2810";
            new BomRelationGenrate().Execute(request);
        }
    }
}
