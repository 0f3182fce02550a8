// Stand-in for the manufacture order service (IManufactureOrder), which no part implements: ManufactureOrderBP keeps the
// orders (in memory, through NewDTOPersister); this updates back their reported quantities from the manufacture reports
// drawn from them. Its other members no job reaches yet.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.Interface
{
    public class ManufactureOrderService : IManufactureOrder
    {
        /// <summary>
        /// Each order line (and process line) that a report line is drawn from takes the report's effective quantity into
        /// its total reported quantity, less what the report held before: the old report counts against it, and on a
        /// delete the report itself no longer counts.
        /// </summary>
        public void UpdateBack(ManufactureReportDTO dto, ManufactureReportDTO oldDto, string operationType)
        {
            Dictionary<string, decimal> change = new Dictionary<string, decimal>();
            Dictionary<string, object> orders = new Dictionary<string, object>();
            Collect(operationType == "Delete" ? null : dto, 1, change, orders);
            Collect(oldDto, -1, change, orders);
            NewDTOPersister persister = new NewDTOPersister();
            foreach (object orderId in orders.Values)
            {
                ManufactureOrderDTO order = persister.SearchByID(new ManufactureOrderDTO(), orderId, new OqlCommand()) as ManufactureOrderDTO;
                if (order == null)
                {
                    continue;
                }
                foreach (ManufactureOrderDetailDTO line in order.ManufactureOrderDetails)
                {
                    decimal quantity;
                    if (change.TryGetValue("D" + Convert.ToString(line.ID), out quantity))
                    {
                        line.TotalReportQuantity = line.TotalReportQuantity.GetValueOrDefault() + quantity;
                    }
                    List<ManufactureOrderProcessDetailDTO> processes = line.ManufactureOrderProcessDetails ?? new List<ManufactureOrderProcessDetailDTO>();
                    foreach (ManufactureOrderProcessDetailDTO process in processes)
                    {
                        if (change.TryGetValue("P" + Convert.ToString(process.ID), out quantity))
                        {
                            process.TotalReportQuantity = process.TotalReportQuantity.GetValueOrDefault() + quantity;
                            // As the order's own CalcWholeSuitTotalReportQuantity: the line has reported what its furthest process has.
                            line.TotalReportQuantity = processes.Max(p => p.TotalReportQuantity.GetValueOrDefault());
                        }
                    }
                }
                persister.SaveMultilayer(order);
            }
        }

        private static void Collect(ManufactureReportDTO report, int sign, Dictionary<string, decimal> change, Dictionary<string, object> orders)
        {
            if (report == null || report.ManufactureReportDetails == null)
            {
                return;
            }
            foreach (ManufactureReportDetailDTO line in report.ManufactureReportDetails)
            {
                if (line.ManufactureOrderDetailId == null || line.Status == DTOStatus.Deleted || line.Status == DTOStatus.Delete)
                {
                    continue;
                }
                orders[Convert.ToString(line.ManufactureOrderId)] = line.ManufactureOrderId;
                // A line reported on one of the order's processes counts on that process; else on the order line itself.
                string key = line.ManufactureOrderProcessDetailId == null ? "D" + Convert.ToString(line.ManufactureOrderDetailId) : "P" + Convert.ToString(line.ManufactureOrderProcessDetailId);
                decimal sum;
                change.TryGetValue(key, out sum);
                change[key] = sum + sign * line.EffectiveReportQuantity.GetValueOrDefault();
            }
        }

        public dynamic FindDetailById(object detailId)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindProcessorDetailTable(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public List<dynamic> FindDetailList(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void AutoCreate(Ufida.T.SA.DTO.SaleDeliveryDTO sa)
        {
            throw new NotImplementedException();
        }

        public void AutoDelete(Ufida.T.SA.DTO.SaleDeliveryDTO dto)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindDetailTable(string findOql, string searchOql, bool p2)
        {
            throw new NotImplementedException();
        }
    }
}
