// Stand-in for the platform's update-back of the source lines that a voucher's lines were drawn from (a BP's
// UpdateBackFacade, and the MRP/PRA suggestions' adapters that UpdateMrpPraBackFactory hands out), which no part holds:
// each source line, of the type given and as NewDTOPersister keeps it, takes the quantities drawn from it (each line's
// Quantity and Quantity2: the new voucher's less the old's; a delete gives no new voucher) in its field of the name
// given, else Total{kind}Quantity(2), the kind being the voucher's first word (ManufactureOrderDTO: Manufacture). The
// BP given saves the line through its UpdateBackDetail, which counts its executed quantities; else it is saved as it is.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;
using EntityDTO = Ufida.T.EAP.Domains.DTO;

namespace Ufida.T.BAP.BusinessApplication.BusinessVoucher
{
    public class UpdateBackFacade
    {
        private readonly Type sourceLine;
        private readonly string field;
        private readonly object bp;

        public UpdateBackFacade(Type sourceLine, string field, object bp)
        {
            this.sourceLine = sourceLine;
            this.field = field;
            this.bp = bp;
        }

        public void UpdateBack(EntityDTO newDto, EntityDTO oldDto, string operationType)
        {
            EntityDTO voucher = newDto ?? oldDto;
            if (voucher == null || sourceLine == null)
            {
                return;
            }
            string name = field ?? "Total" + System.Text.RegularExpressions.Regex.Match(voucher.GetType().Name, "^[A-Z][a-z]*").Value + "Quantity";
            var persister = new NewDTOPersister();
            foreach (IGrouping<string, decimal[]> source in Lines(newDto, 1m).Concat(Lines(oldDto, -1m)).GroupBy(l => l.Key, l => l.Value))
            {
                EntityDTO line = persister.SearchByID(Activator.CreateInstance(sourceLine), source.Key, new OqlCommand()) as EntityDTO;
                if (line == null)
                {
                    continue;
                }
                line.SetFieldValue(name, Number(line.GetFieldValue(name)) + source.Sum(q => q[0]));
                line.SetFieldValue(name + "2", Number(line.GetFieldValue(name + "2")) + source.Sum(q => q[1]));
                System.Reflection.MethodInfo save = bp == null ? null : bp.GetType().GetMethod("UpdateBackDetail", new[] { sourceLine });
                if (save != null)
                {
                    save.Invoke(bp, new object[] { line });
                }
                else
                {
                    persister.Update(line);
                }
            }
        }

        // The source line and quantities (times the sign) of each of the voucher's lines that isn't deleted.
        private static IEnumerable<KeyValuePair<string, decimal[]>> Lines(EntityDTO voucher, decimal sign)
        {
            if (voucher == null)
            {
                yield break;
            }
            foreach (System.Reflection.PropertyInfo property in voucher.GetType().GetProperties().Where(p => p.Name.EndsWith("Details") && p.GetIndexParameters().Length == 0))
            {
                foreach (EntityDTO line in (property.GetValue(voucher, null) as System.Collections.IEnumerable ?? new object[0]).OfType<EntityDTO>())
                {
                    string source = Convert.ToString(line.GetFieldValue("SourceVoucherDetailId"));
                    if (!string.IsNullOrEmpty(source) && !Equals(line.GetFieldValue("Status"), DTOStatus.Deleted))
                    {
                        yield return new KeyValuePair<string, decimal[]>(source, new[] { sign * Number(line.GetFieldValue("Quantity")), sign * Number(line.GetFieldValue("Quantity2")) });
                    }
                }
            }
        }

        private static decimal Number(object value)
        {
            return value == null ? 0m : Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
