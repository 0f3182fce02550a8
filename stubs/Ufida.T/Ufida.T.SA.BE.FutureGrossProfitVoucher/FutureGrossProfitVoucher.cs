// Stand-in for Ufida.T.SA.BE.FutureGrossProfitVoucher.FutureGrossProfitVoucher, which no part holds: the expected gross
// profit voucher of a sales voucher, its head and lines; ToBE takes the head from its DTO, ToDTO gives head and lines back.
using System;
using System.Collections.Generic;
using Ufida.T.SA.DTO.FutureGrossProfitVoucher;

namespace Ufida.T.SA.BE.FutureGrossProfitVoucher
{
    public class FutureGrossProfitVoucher
    {
        public decimal? Account { get; set; }
        public dynamic SourceVoucherCode { get; set; }
        public dynamic CostMode { get; set; }
        public List<dynamic> FutureGrossProfitVoucherDetails { get; set; } = new List<dynamic>();

        /// <summary>Takes the head of the DTO (its lines, which the callers clear first, become this voucher's).</summary>
        public void ToBE(Ufida.T.SA.DTO.FutureGrossProfitVoucherDTO futureGrossProfitVoucherDTO)
        {
            Account = futureGrossProfitVoucherDTO.Account;
            SourceVoucherCode = futureGrossProfitVoucherDTO.SourceVoucherCode;
            CostMode = futureGrossProfitVoucherDTO.CostMode;
            FutureGrossProfitVoucherDetails = new List<dynamic>();
            foreach (FutureGrossProfitVoucherDetailDTO detailDTO in futureGrossProfitVoucherDTO.FutureGrossProfitVoucherDetailDTOs)
            {
                FutureGrossProfitVoucherDetails.Add(new FutureGrossProfitVoucherDetail { Inventory = detailDTO.Inventory, Quantity = detailDTO.Quantity,
                    DiscountAccount = detailDTO.DiscountAccount, CostAccount = detailDTO.CostAccount, Account = detailDTO.Account });
            }
        }

        /// <summary>A new DTO of this voucher's head and lines.</summary>
        public Ufida.T.SA.DTO.FutureGrossProfitVoucherDTO ToDTO()
        {
            var dto = new Ufida.T.SA.DTO.FutureGrossProfitVoucherDTO { Account = Account, SourceVoucherCode = SourceVoucherCode, CostMode = CostMode };
            foreach (FutureGrossProfitVoucherDetail detail in FutureGrossProfitVoucherDetails)
            {
                dto.FutureGrossProfitVoucherDetailDTOs.Add(new FutureGrossProfitVoucherDetailDTO { Inventory = detail.Inventory, Quantity = detail.Quantity,
                    DiscountAccount = detail.DiscountAccount, CostAccount = detail.CostAccount, Account = detail.Account });
            }
            return dto;
        }
    }
}
