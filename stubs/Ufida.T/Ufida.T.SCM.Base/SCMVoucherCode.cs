// Stand-in for the supply chain's voucher numbering: a voucher without a code gets its voucher type's code, the day
// and the next number of that type and day ({type}-{yyyyMMdd}-{0001}), after those given before (SCM_VoucherCodeNumber,
// shared by the processes) and those that the voucher's table holds, and from the start number that the type's coding
// rule keeps (SM_VoucherType); a code given by hand stays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SCM.Base
{
    public class SCMVoucherCode
    {
        /// <summary>The next code of the voucher type for the voucher's day.</summary>
        public string GetVoucherCodeByDTO(string voucherTypeCode, object dto)
        {
            object date = Ufida.T.EAP.Domains.NewDTOPersister.GetValue(dto, "VoucherDate");
            string day = (date is DateTime && (DateTime)date != DateTime.MinValue ? (DateTime)date : DateTime.Today).ToString("yyyyMMdd");
            string key = voucherTypeCode + "-" + day;
            int last = 0;
            // The codes that a voucher kept in its table holds already (given by hand, or before the numbers were kept).
            foreach (string code in Ufida.T.EAP.Domains.VoucherStore.Codes(dto.GetType(), key + "-"))
            {
                int number;
                if (int.TryParse(code.Substring(key.Length + 1), out number) && number > last)
                {
                    last = number;
                }
            }
            var session = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession();
            object start = session.findTable("select startOrdenalNumber from SM_VoucherType where code = @code order by id limit 1",
                new Dictionary<string, object> { { "@code", voucherTypeCode ?? "" } }).DataTable.Rows.Cast<System.Data.DataRow>().Select(r => r[0]).FirstOrDefault();
            last = Math.Max(last, start == null || start == DBNull.Value ? 0 : Convert.ToInt32(start) - 1);
            // The number is taken in one statement, so that two processes never give the same code.
            last = Convert.ToInt32(session.findTable("insert into SCM_VoucherCodeNumber (codekey, lastnumber) values (@key, @next) on conflict (codekey) "
                + "do update set lastnumber = greatest(SCM_VoucherCodeNumber.lastnumber + 1, excluded.lastnumber) returning lastnumber",
                new Dictionary<string, object> { { "@key", key }, { "@next", last + 1 } }).DataTable.Rows[0][0]);
            return key + "-" + last.ToString("0000");
        }

        /// <summary>Gives a new voucher without a code the next code of its type.</summary>
        public void SetVoucherCodeForCreate(string voucherTypeCode, object dto)
        {
            dynamic voucher = dto;
            if (string.IsNullOrEmpty(Convert.ToString(voucher.Code)))
            {
                voucher.Code = GetVoucherCodeByDTO(voucherTypeCode, dto);
                // A voucher already saved in its table (numbered after its save) is saved with its code.
                if (Ufida.T.EAP.Domains.VoucherStore.Keeps(dto.GetType()) && Ufida.T.EAP.Domains.VoucherStore.Find(dto.GetType(), Ufida.T.EAP.Domains.NewDTOPersister.GetValue(dto, "ID")) != null)
                {
                    Ufida.T.EAP.Domains.VoucherStore.Save(dto);
                }
            }
        }

        /// <summary>A changed voucher keeps its code; one whose code was cleared gets the next.</summary>
        public void SetVoucherCodeForUpdate(string voucherTypeCode, object dto)
        {
            SetVoucherCodeForCreate(voucherTypeCode, dto);
        }

        /// <summary>A deleted voucher's code is not given again.</summary>
        public void SetVoucherCodeForDelete(string voucherTypeCode, object dto)
        {
        }
    }
}
