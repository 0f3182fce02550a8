/*
 * Template for turning plan results into suggestions. The constructor keeps the voucher and option
 * and builds one MrpPraDistibuteDAO from the option for subclasses to use. Generate always runs
 * ToSugesstion before SourceRelation and passes SourceRelation the option's merge type code.
 */
namespace Ufida.T.MP.BP
{
    using System.Data.Common;
    using System.Data.SqlClient;

    using Ufida.T.EAP.Dal;
    using Ufida.T.MP.DTO;

    public abstract class AbstractResult2Sugesstion
    {
        protected IMrpPraVoucher mrpPraVoucher;
        protected ITimeAqOption option;
        protected MrpPraDistibuteDAO dao;

        public AbstractResult2Sugesstion(IMrpPraVoucher mrppraVoucher, ITimeAqOption option)
        {
            this.mrpPraVoucher = mrppraVoucher;
            this.option = option;
            this.dao = new MrpPraDistibuteDAO(option);
        }

        public void Generate()
        {
            this.ToSugesstion();
            string optionMergeCd = this.option.ResultMergeType.Code;
            this.SourceRelation(optionMergeCd);
        }

        /// <summary>
        /// 转化为计划建议
        /// </summary>
        protected abstract void ToSugesstion();
        protected abstract void SourceRelation(string optionMergeCd);
    }
}
