// Stand-in for Ufida.T.Process.Base.Algorithm.MpAlgorithmApapter, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base.Algorithm
{
    public class MpAlgorithmApapter
    {
        public void TaxRateChange(Ufida.T.MP.DTO.ManufactureReportDetailDTO dto)
        {
            throw new NotImplementedException();
        }

        public dynamic GetHeadDto(Ufida.T.MP.DTO.ManufactureReportDetailDTO dto)
        {
            throw new NotImplementedException();
        }

        public dynamic GetDetailDto(Ufida.T.MP.DTO.ManufactureReportDetailDTO dto)
        {
            throw new NotImplementedException();
        }

        public void DiscountTaxPriceChange(Ufida.T.MP.DTO.ManufactureReportDetailDTO newDetailBill)
        {
            throw new NotImplementedException();
        }

        public void QuantityChange(Ufida.T.MP.DTO.ManufactureReportDetailDTO newDetailBill)
        {
            throw new NotImplementedException();
        }

        public void AmountTaxChange(Ufida.T.MP.DTO.ManufactureReportDetailDTO newDetailBill)
        {
            throw new NotImplementedException();
        }

        public void ProcessSubUnitOutSourceOrigPriceChange(Ufida.T.MP.DTO.ManufactureReportDetailDTO newDetailBill)
        {
            throw new NotImplementedException();
        }

        public void ProcessSubUnitOutSourceOrigTaxPriceChange(Ufida.T.MP.DTO.ManufactureReportDetailDTO newDetailBill)
        {
            throw new NotImplementedException();
        }
    }
}
