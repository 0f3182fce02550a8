/*
 * Chooses a workflow from the option's voucher type and the source type, then runs it while
 * holding a named pessimistic lock. MRP vouchers use MrpBomTreeWorkFlow for forecast sources only;
 * the other voucher type uses BomTreeWorkFlow for both forecast and order sources. On failure it
 * rolls back the user-controlled transaction, removes the lock, commits and rethrows. The finally
 * block also removes the lock and commits.
 */
using Ufida.T.DR.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.Core;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.UA.BP;
using System;
using Ufida.T.BAP.Base;
using System.Runtime.Remoting.Messaging;
using Ufida.T.Process.Base;

namespace Ufida.T.MP.BP
{
    public class MrpPraAlgorithm
    {
        private AbstractMrpPraAlgorithm algorithm;
        public MrpPraAlgorithm(IMrpPraVoucher mrpPraVoucher,SourceTypeEnum sourceVoucherType,ITimeAqOption option)
        {
            // IDs are compared as strings, the same way the base class sets isMrp.
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID)
                .Equals(Convert.ToString(option.VoucherTypeID)))
            {
                if (sourceVoucherType == SourceTypeEnum.FromForc)
                {
                    this.algorithm = new MrpBomTreeWorkFlow(mrpPraVoucher, option, sourceVoucherType);
                }

            }
            else if (Convert.ToString(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID)
                .Equals(Convert.ToString(option.VoucherTypeID)))
            {
                if (sourceVoucherType == SourceTypeEnum.FromForc)
                {
                    this.algorithm = new BomTreeWorkFlow(mrpPraVoucher, option, sourceVoucherType);
                }
                if (sourceVoucherType == SourceTypeEnum.FromMo)
                {
                    this.algorithm = new BomTreeWorkFlow(mrpPraVoucher, option, sourceVoucherType);
                }
            }
        }

        public void Run()
        { 
            Ufida.T.DR.Base.Lock pessimisticLock = new Ufida.T.DR.Base.Lock(7200*1000);
            // The same lock name guards every run, so runs of either voucher type contend for it.
            pessimisticLock.AddLock("MRPPraDistributionAvailable");
            try
            {
                this.algorithm.Run();
            }
            catch (Exception)
            {
                ServiceMethodResvol.UserCtrlRollBackTrans();
                pessimisticLock.RemoveLock("MRPPraDistributionAvailable");
                ServiceMethodResvol.UserCtrlCommitTrans();
                throw;
            }
            finally
            {
                pessimisticLock.RemoveLock("MRPPraDistributionAvailable");
                ServiceMethodResvol.UserCtrlCommitTrans();
            }     
        }
    }
}
