// Stand-in for Ufida.T.SA.DTO.DistributionUpdateBackVoucherEntity, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class DistributionUpdateBackVoucherEntity
    {
        public List<string> MustUpdateField { get; set; }
        public string LogisticsStatus { get; set; }
        public dynamic TCLogisticsStatus { get; set; }
        public bool IsRetry { get; set; }
        public string DistributionLineId { get; set; }
        public string EmployeeId { get; set; }
        public string VehicleId { get; set; }
        public string EmployeeMobile { get; set; }
        public DataTable SendCarer { get; set; }
        public DateTime SendCarDate { get; set; }
        public DateTime LoadCarDate { get; set; }
        public DateTime DeliverDate { get; set; }
        public DateTime BackToWarehouseTime { get; set; }
        public List<dynamic> EmployeeNames { get; set; }
        public List<dynamic> VehicleNames { get; set; }
        public List<dynamic> DriverVehicleAppls { get; set; }
        public dynamic ShiftNumber { get; set; }
        public dynamic DriverCount { get; set; }
    }
}
