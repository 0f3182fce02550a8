using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The manufacture order service (IManufactureOrder), which the reports, the sale deliveries and the trace pages call:
    /// its finds are ManufactureOrderBP's own; these are the members that the first commit's ManufactureOrderBP does not
    /// hold: the update-back of the reports drawn from its lines, its process lines, its lines of the trace (with their
    /// ID), and the orders generated from sale deliveries (AutoGenerateBySaleDelivery's).
    /// </summary>
    public partial class ManufactureOrderBP : Ufida.T.MP.Interface.IManufactureOrder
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
                            // As CalcWholeSuitTotalReportQuantity: the line has reported what its furthest process has.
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

        /// <summary>The fields of the kept orders' process lines that meet the OQL where.</summary>
        public UFTable FindProcessorDetailTable(string p0, string p1)
        {
            return new NewDTOPersister().SearchTable(new ManufactureOrderProcessDetailDTO(), new OqlCommand { SelectOql = p0, WhereOql = p1 });
        }

        /// <summary>The fields of the kept orders' lines that meet the OQL where, with each line's ID where p2 asks for it.</summary>
        public UFTable FindDetailTable(string findOql, string searchOql, bool p2)
        {
            return new OqlQuery(findOql, searchOql) { WithId = p2 }.Table(VoucherStore.Rows(typeof(ManufactureOrderDetailDTO)));
        }

        public void AutoCreate(Ufida.T.SA.DTO.SaleDeliveryDTO sa)
        {
            new AutoGenerateBySaleDelivery().AutoCreate(sa);
        }

        public void AutoDelete(Ufida.T.SA.DTO.SaleDeliveryDTO dto)
        {
            new AutoGenerateBySaleDelivery().AutoDelete(dto);
        }
    }
}
