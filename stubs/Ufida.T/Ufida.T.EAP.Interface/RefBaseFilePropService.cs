// Stand-in for the card designer's service of archive properties brought into a voucher (IRefBaseFilePropService), which
// no part holds: whether a voucher's tab shows a field that refers to an archive (UserDefineService.getBaseDtoList), whose
// properties CommonPage/CardDesigner/RefBaseFileProp then offers.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Aop;

namespace Ufida.T.EAP.Interface
{
    public class RefBaseFilePropService : IRefBaseFilePropService
    {
        /// <summary>Whether the voucher's table of the name (else its head) shows a field of its DTO that refers to an
        /// archive.</summary>
        public bool hasRefBaseFileProperties(string voucherName, string tabName)
        {
            SystemObject.VoucherInfo voucher = ServiceFactory.getService<IVoucherService>().getVoucherInfo(voucherName);
            var table = (voucher.Tables ?? new List<SystemObject.TableInfo>()).FirstOrDefault(t => string.Equals(t.Name, tabName, StringComparison.OrdinalIgnoreCase));
            var fields = table != null ? table.Columns.Select(c => c.FieldName) : (voucher.LabelControls ?? new List<LabelControlInfo>()).Select(l => l.FieldName);
            Domains.DTOInfo dto = ServiceFactory.getService<IDTODictService>().getDtoByName(table != null ? table.DtoName : voucher.DtoName);
            var archives = ServiceFactory.getService<IUserDefineService>().getBaseDtoList().Select(d => d.Name).ToList();
            return dto != null && dto.propertyList.Any(p => p.Type == Domains.FieldType.Refer && archives.Contains(Convert.ToString(p.IdDto))
                && fields.Contains(p.Name, StringComparer.OrdinalIgnoreCase));
        }
    }
}
