/*
 * Builds the logistics block for a sale delivery voucher, only when both the logistics-management
 * and third-party-logistics options are on. Four content rows are added in a fixed order: delivery
 * person, driver phone, plate number and logistics document number. When transport distribution is
 * in use and the distribution mode is self-distribution, the delivery person and plate values are
 * not taken from the DTO's transport fields. Instead they are resolved from driver names, the send
 * person (loaded through IPersonService when the DTO lacks it) and AA_Truck lookups by vehicle
 * name.
 */
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleDelivery
{
    /// <summary>
    /// 销货单物流信息
    /// </summary>
    public class SaleDeliveryLMInfo : SaleDeliveryContex, IDeliveryVoucherInfo
    {
        private bool getFollowState;
        /// <summary>
        /// 是否获取后续单信息
        /// </summary>
        public bool IsGetFollowState { set { getFollowState = value; } }

        /// <summary>
        /// 获取物流信息
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <returns></returns>
        public MBState FindInfo(SaleDeliveryDTO saleDeliveryDTO)
        {
            // Both options must be on. Otherwise the caller gets no logistics block at all.
            if (!SCMOption.IsLMEnable || !SCMOption.IsThirdPartyLogistics)
                return null;

            MBState mbLogistics = new MBState();
            mbLogistics.StateTitle = "物流情况";
            // A missing LogisticsStatus yields an empty string, not null, as the state value.
            if (saleDeliveryDTO.LogisticsStatus != null)
            {
                mbLogistics.StateValue = saleDeliveryDTO.LogisticsStatus.Name;
            }
            else
                mbLogistics.StateValue = string.Empty;

            MBStateContent content = new MBStateContent();
            // TransDriverName is the default and stays unless the self-distribution branch below
            // replaces it.
            content.Title = "配送人";
            content.Value = saleDeliveryDTO.TransDriverName;
            if(SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution)
            {
                // With a null DistributionMode the null-conditional yields null, the comparison is
                // false, and the defaults stay.
                if(saleDeliveryDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)
                {
                    // Cleared first, so if no driver name or send person name is found the field
                    // ends empty instead of showing TransDriverName.
                    content.Value = "";
                    // Order of precedence: DriversName, then an already loaded SendPerson name,
                    // then a person loaded by IdSendPerson.
                    if (!string.IsNullOrEmpty(saleDeliveryDTO.DriversName))
                    {
                        content.Value = saleDeliveryDTO.DriversName;
                    }
                    else if (saleDeliveryDTO.IdSendPerson != null && saleDeliveryDTO.IdSendPerson.ToString() != string.Empty)
                    {
                        if (saleDeliveryDTO.SendPerson != null && !string.IsNullOrEmpty(saleDeliveryDTO.SendPerson.Name))
                        {
                            content.Value = saleDeliveryDTO.SendPerson.Name;
                        }
                        else
                        {
                            var personService = ServiceFactory.getService<IPersonService>();
                            // The loaded person is stored back on the DTO, so later reads of this
                            // DTO can use it without another service call.
                            saleDeliveryDTO.SendPerson = personService.FindById(saleDeliveryDTO.IdSendPerson);
                            if (saleDeliveryDTO.SendPerson != null && !string.IsNullOrEmpty(saleDeliveryDTO.SendPerson.Name))
                            {
                                content.Value = saleDeliveryDTO.SendPerson.Name;
                            }
                        }
                    }
                }
            }
            mbLogistics.StateContent.Add(content);

            MBStateContent content2 = new MBStateContent();
            content2.Title = "司机电话";
            content2.Value = saleDeliveryDTO.TransDriverPhone;
            mbLogistics.StateContent.Add(content2);

            MBStateContent content3 = new MBStateContent();
            content3.Title = "车牌号";
            content3.Value = saleDeliveryDTO.TransVehicleInfo;
            if (SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution)
            {
                if (saleDeliveryDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)
                {
                    var db = DBSessionFactory.getDBSession();
                    string truckNum = "";
                    if (saleDeliveryDTO.VehiclesName != null && !string.IsNullOrEmpty(saleDeliveryDTO.VehiclesName))
                    {
                        List<string> strTruckList = new List<string>();
                        // VehiclesName holds comma-separated names. Each is wrapped in single
                        // quotes with inner quotes doubled to build the IN list, for example A,B'C
                        // becomes 'A','B''C'.
                        foreach (var truckItem in saleDeliveryDTO.VehiclesName.Split(new char[] { ',' }))
                        {
                            strTruckList.Add("'" + truckItem.Replace("'", "''") + "'");
                        }
                        string strSQL = string.Format(@"select TruckNum from AA_Truck where Name in ({0}) ", string.Join(",", strTruckList));
                        DataTable dataTable = db.findDataTable(strSQL);

                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dataTable.Rows)
                            {
                                // Plate numbers are joined in row order and the trailing comma is
                                // trimmed below, so rows X1 and X2 give "X1,X2". Names with no
                                // AA_Truck match add nothing.
                                truckNum += dr["TruckNum"].ToString() + ",";
                            }

                        }
                        content3.Value = truckNum.TrimEnd(',');

                    }
                    else
                    {
                        //如果是自送的就取车牌号
                        if (saleDeliveryDTO.TransVehicle != null && !string.IsNullOrEmpty(saleDeliveryDTO.TransVehicle.Name))
                        {
                            // A single vehicle name: only the first matching row's TruckNum is
                            // used.
                            string strSQL = string.Format(@"select TruckNum from AA_Truck where Name = ('{0}') ", saleDeliveryDTO.TransVehicle.Name.Replace("'", "''"));
                            DataTable dataTable = db.findDataTable(strSQL);

                            if (dataTable != null &&  dataTable.Rows.Count>0)
                            {
                                truckNum = dataTable.Rows[0]["TruckNum"].ToString();
                            }
                        }
                        // When there is no vehicle name or no match, the plate ends empty and
                        // replaces TransVehicleInfo.
                        content3.Value = truckNum;
                    }
                }
            }
            mbLogistics.StateContent.Add(content3);
            MBStateContent content4 = new MBStateContent();
            content4.Title = "物流单号";

            // A null or empty logistics document number is shown as a dash.
            if (string.IsNullOrEmpty(saleDeliveryDTO.TransDocNo))
            {
                content4.Value = "—";
            }
            else
            {
                content4.Value = saleDeliveryDTO.TransDocNo;
            }
            mbLogistics.StateContent.Add(content4);

            return mbLogistics;
        }
    }
}
