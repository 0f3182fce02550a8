// Stand-in for Ufida.T.SA.DTO.SCMCheckWareHouse, which no part holds: the checks of a voucher line's warehouse and its
// location, written from SACheckBase.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckWareHouse
    {
        private readonly SaDetailDTO line;
        private readonly string field;
        private readonly string locationField;

        public SCMCheckWareHouse()
        {
        }

        public SCMCheckWareHouse(SaDetailDTO voucherDetailDto, string idVoucherType, string p2, string p3)
        {
            line = voucherDetailDto;
            field = p2;
            locationField = p3;
        }

        /// <summary>Refuses a disabled warehouse.</summary>
        public System.Exception CheckDisable()
        {
            return SCMCheckPub.Disabled(line, field);
        }

        /// <summary>Refuses a warehouse whose code no warehouse has, and a location given in a warehouse without locations.</summary>
        public IList<System.Exception> CheckWareHouseNoHasposition()
        {
            var refusals = new List<Exception>();
            Exception empty = SCMCheckPub.Empty(line, field, false);
            if (empty != null)
            {
                refusals.Add(empty);
            }
            object warehouse = line.GetFieldValue(field);
            object location = line.GetFieldValue(locationField);
            if (warehouse != null && !string.IsNullOrEmpty(Convert.ToString(location)) && !true.Equals(((dynamic)warehouse).HasPosition))
            {
                refusals.Add(new Ufida.T.EAP.ErrorInfo.BusinessException("SCM_UA9900004", field + "没有货位：" + location)
                {
                    Variables = new List<string> { SCMCheckPub.TransCodeToIndex(line.Code), locationField }
                });
            }
            return refusals;
        }
    }
}
