/*
 * Gross demand step for the PRA per-level shortage mode. It adds nothing to GrossDemandAlgorithm,
 * and the constructor only passes the time option to the base, so every calculation comes from the
 * base class.
 */
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.Process.Base.Service;
using Ufida.T.DI.Report.DTO;
using Ufida.T.FW.ValueList;
using Ufida.T.UA.OM.Interface;
using Ufida.T.UA.OM.DTO;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.EAP.QueryExt.DAO;
using Ufida.T.Mobile.InventorySet.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 工厂日MRP计算-PRA-逐层欠料类
    /// </summary>
    public class PraPerlevelGrossDemand : GrossDemandAlgorithm {
        public PraPerlevelGrossDemand(ITimeAqOption option)
            : base(option) {
        }
    }
}
