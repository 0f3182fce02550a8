/*
 * Builds the logistics status entry for a sale order's execution-state view. FindInfo returns null
 * unless both SCMOption.IsLMEnable and SCMOption.IsThirdPartyLogistics are on. Otherwise the state
 * value is the order's logistics status name, and four contents follow in a fixed order: delivery
 * person, driver phone, plate number and logistics document number. When transport distribution is
 * in use and the order's distribution mode is self-distribution, the delivery person comes from
 * the order's own driver and send-person data. In that case the plate number is looked up in
 * AA_Truck instead of being taken from the transport fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SA.DTO.MB;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.AA.Interface;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    /// <summary>
    /// 销售订单单据执行状态物流信息
    /// </summary>
    public class SaleOrderLMInfo : SaleOrderContex, IOrderShareVoucherInfo
    {
        private bool getFollowState;

        public bool IsGetFollowState
        {
            set { getFollowState = value; }
        }

        public MBState FindInfo(SaleOrderDTO saleOrderDTO)
        {
            #region 对应开关没打开,或者存在显示 【物流来自三方】
            if (!SCMOption.IsLMEnable || !SCMOption.IsThirdPartyLogistics)
            {
                return null;
            }
            #endregion

            MBState mbState = new MBState();
            mbState.StateTitle = "物流情况";
            // Taken straight from LogisticsStatus, which must be loaded on the DTO.
            mbState.StateValue = saleOrderDTO.LogisticsStatus.Name;

            #region 配送人
            MBStateContent content = new MBStateContent();
            content.Title = "配送人";
            content.Value = saleOrderDTO.TransDriverName;
            #region 自配送的时候，给自配送人赋值
            // Replaces the default TransDriverName. The value is cleared first, so a
            // self-distribution order whose person cannot be resolved shows empty text rather than
            // the transport driver.
            if (SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution)
            {
                if (saleOrderDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)
                {
                    content.Value = "";
                    // The order of preference is DriversName, then the loaded SendPerson's name,
                    // then a person looked up by IdSendPerson.
                    if (!string.IsNullOrEmpty(saleOrderDTO.DriversName))
                    {
                        content.Value = saleOrderDTO.DriversName;
                    }
                    else if (saleOrderDTO.IdSendPerson != null && saleOrderDTO.IdSendPerson.ToString() != string.Empty)
                    {
                        if (saleOrderDTO.SendPerson != null && saleOrderDTO.SendPerson.Name != null && !string.IsNullOrEmpty(saleOrderDTO.SendPerson.Name))
                        {
                            content.Value = saleOrderDTO.SendPerson.Name;
                        }
                        else
                        {
                            // The person found is stored back on the DTO, so later readers of
                            // SendPerson on the same order object get it without another lookup.
                            IPersonService personService = ServiceFactory.getService() as IPersonService;
                            saleOrderDTO.SendPerson = personService.FindById(saleOrderDTO.IdSendPerson);
                            if (saleOrderDTO.SendPerson != null && !string.IsNullOrEmpty(saleOrderDTO.SendPerson.Name))
                            {
                                content.Value = saleOrderDTO.SendPerson.Name;
                            }
                        }
                    }
                }
            }
            #endregion
            mbState.StateContent.Add(content);
            #endregion

            #region 司机电话
            content = new MBStateContent();
            content.Title = "司机电话";
            content.Value = saleOrderDTO.TransDriverPhone;
            mbState.StateContent.Add(content);
            #endregion

            #region 车牌号
            content = new MBStateContent();
            content.Title = "车牌号";
            content.Value = saleOrderDTO.TransVehicleInfo;

            #region 自配送的时候。给自配送车在赋值
            if (SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution)
            {
                if (saleOrderDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)
                {
                    string strTruckNum = "";
                    DBSession session = DBSessionFactory.getDBSession();
                    // VehiclesName is a comma-separated list. Each name is quoted, with its single
                    // quotes doubled, and all are looked up in one IN query. For example, "A,B"
                    // becomes ('A','B'), and plate numbers T1 and T2 come back joined as "T1,T2".
                    if ((saleOrderDTO.VehiclesName != null && !string.IsNullOrEmpty(saleOrderDTO.VehiclesName)))
                    {
                        List<string> vehicleNames = new List<string>();
                        foreach (string vehicleName in saleOrderDTO.VehiclesName.Split(','))
                        {
                            vehicleNames.Add("'" + vehicleName.Replace("'", "''") + "'");
                        }
                        string sql = string.Format("select TruckNum from AA_Truck where Name in ({0}) ", string.Join(",", vehicleNames));
                        DataTable dtTruck = session.findDataTable(sql);
                        if (dtTruck != null && dtTruck.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtTruck.Rows)
                            {
                                strTruckNum += dr["TruckNum"].ToString() + ",";
                            }
                        }

                        // TrimEnd drops the comma added after the last plate; when no truck
                        // matches, the value is an empty string.
                        content.Value = strTruckNum.TrimEnd(',');
                    }
                    else
                    {
                        // With no VehiclesName, the single TransVehicle name is looked up and only
                        // the first matching row's plate number is used; otherwise the value stays
                        // empty.
                        if (saleOrderDTO.TransVehicle != null && !string.IsNullOrEmpty(saleOrderDTO.TransVehicle.Name))
                        {
                            string sql = string.Format("select TruckNum from AA_Truck where Name = ('{0}') ", saleOrderDTO.TransVehicle.Name.Replace("'", "''"));
                            DataTable dtTruck = session.findDataTable(sql);
                            if (dtTruck != null && dtTruck.Rows.Count > 0)
                            {
                                strTruckNum = dtTruck.Rows[0]["TruckNum"].ToString();
                            }
                        }

                        content.Value = strTruckNum;
                    }
                }
            }
            #endregion

            mbState.StateContent.Add(content);
            #endregion

            #region 物流单号
            content = new MBStateContent();
            content.Title = "物流单号";
            // A null or empty document number is shown as a dash rather than left blank.
            if (!string.IsNullOrEmpty(saleOrderDTO.TransDocNo))
            {
                content.Value = saleOrderDTO.TransDocNo;
            }
            else
            {
                content.Value = "—";
            }

            mbState.StateContent.Add(content);
            #endregion

            return mbState;
        }
    }
}
