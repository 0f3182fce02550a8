/*
 * Builds the production-transfer status block for a sale order. FindInfo returns null unless the
 * inherited template names MPInfo and at least one of the Manufacture and OutSource options is not
 * "0". It then sets the state from the details' manufacture quantities. Only when IsGetFollowState
 * was set to true beforehand does it also list linked manufacture and outsource order codes with
 * their state names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SA.BP.WF;
using Ufida.T.EAP.Dal;
using Ufida.T.SCM.Base;
using Ufida.T.BAP.Base;
using Ufida.T.WF.BP.WF.Simulator;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.BE.WF;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.Interface;
using Ufida.T.WF.DTO;
using Ufida.T.SA.DTO.MB;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    public class SaleOrderMPInfo : SaleOrderContex, IOrderShareVoucherInfo
    {
        /// <summary>
        /// Defaults to false, so FindInfo stops after the state value unless a caller assigns
        /// IsGetFollowState before calling it.
        /// </summary>
        private bool getFollowState = false;

        /// <summary>
        /// 是否获取跟踪状态
        /// </summary>
        public bool IsGetFollowState
        {
            set
            {
                this.getFollowState = value;
            }
        }

        public Ufida.T.SA.DTO.MB.MBState FindInfo(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            if (!this.templateInfo.Contains("MPInfo"))
                return null;

            // Null is returned only when both options read "0"; either module being on keeps the
            // block.
            if (Ufida.T.SCM.Base.SCMOption.GetAccValue("SM", "Manufacture") == "0"
                && Ufida.T.SCM.Base.SCMOption.GetAccValue("SM", "OutSource") == "0")
            {
                return null;
            }

            Ufida.T.SA.DTO.MB.MBState result = new Ufida.T.SA.DTO.MB.MBState();
            result.StateTitle = ShowTitle;

            int notExecuteCount = 0;
            int total = 0;

            SaleOrderInfo.GetSaleOrderExecuteInfo(saleOrderDTO, out notExecuteCount, out total,
                (SaleOrderDetailDTO a) => { return a.ManufactureQuantity; },
                (SaleOrderDetailDTO a) => { return a.ManufactureQuantity2; });

            // Null manufacture quantities count as zero, so quantities 0, null and 3 sum to 3 and
            // give 已转生产 (transferred to production); only a total of zero or less gives 未转生产.
            if (saleOrderDTO.SaleOrderDetails.Sum(a => a.ManufactureQuantity.GetValueOrDefault()) > 0)
            {
                result.StateValue = "已转生产";
            }
            else
            {
                result.StateValue = "未转生产";
            }

            if (!this.getFollowState) return result;

            // The union gathers rows from both the manufacture and the outsource source-relation
            // tables whose source voucher is this order, each joined to its order code and to the
            // enum item naming its state; either side may add no rows.
            string strSql = @"select b.code as Code,c.Name as VoucherName from 
        MP_ManufactureOrder_SourceRelation a
        left join MP_ManufactureOrder b ON a.voucherId = b.id
        left join eap_EnumItem c ON c.id = b.voucherState
        where a.idsourcevouchertype = 43 and a.sourceVoucherId = " + saleOrderDTO.ID.ToString() +
        @" union all select b.code as Code,c.Name as VoucherName from 
        OM_OutSourceOrder_SourceRelation a
        left join OM_OutSourceOrder b ON a.voucherId = b.id
        left join eap_EnumItem c ON c.id = b.voucherState
        where a.idsourcevouchertype = 43 and a.sourceVoucherId = " + saleOrderDTO.ID.ToString();

            Ufida.T.SA.DTO.MB.MBStateContent content3 = new Ufida.T.SA.DTO.MB.MBStateContent();
            content3.Title = "生产单号";
            SaleOrderInfo.SetVoucherCode(strSql, content3);

            result.StateContent.Add(content3);

            return result;
        }

    }
}
