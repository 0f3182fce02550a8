// Stand-in for Ufida.T.UA.MP.AbstractSyncReference (MP's; Ufida.T.SA.DTO holds the one that SA's files and ManufactureOrderBP.ModifyFinishAndFind name), which no part holds:
// gives a DTO's empty references the archive's rows of the ids that it holds for them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.UA.MP
{
    public class AbstractSyncReference
    {
        /// <summary>For each DTO of the list and each line in its lists: each empty property {Name} whose Id{Name} holds an
        /// id, where Ufida.T.AA.DTO.{Name}DTO (in any case) is an archive kept in AA_{Name}, gets the archive's row of that id (none where
        /// there is no such row).</summary>
        public void SyncReferenceProperty(IList<Ufida.T.EAP.Domains.DTO> dtoList)
        {
            var archives = new Dictionary<Type, List<object[]>>();
            foreach (Ufida.T.EAP.Domains.DTO dto in dtoList.Where(d => d != null))
            {
                Sync(dto, archives);
                foreach (var property in dto.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && typeof(System.Collections.IList).IsAssignableFrom(p.PropertyType)))
                {
                    foreach (object line in (System.Collections.IList)property.GetValue(dto, null) ?? new object[0])
                    {
                        if (line is Ufida.T.EAP.Domains.DTO)
                        {
                            Sync((Ufida.T.EAP.Domains.DTO)line, archives);
                        }
                    }
                }
            }
        }

        private static void Sync(Ufida.T.EAP.Domains.DTO dto, Dictionary<Type, List<object[]>> archives)
        {
            foreach (System.Reflection.PropertyInfo property in dto.GetType().GetProperties())
            {
                if (!property.CanWrite || property.GetIndexParameters().Length > 0 || property.GetValue(dto, null) != null)
                {
                    continue;
                }
                object id = dto.GetType().GetProperties().Any(p => string.Equals(p.Name, "Id" + property.Name, StringComparison.OrdinalIgnoreCase)) ? dto.GetFieldValue("Id" + property.Name) : null;
                Type type = id == null ? null : typeof(Ufida.T.AA.DTO.InventoryDTO).Assembly.GetType("Ufida.T.AA.DTO." + property.Name + "DTO", false, true);
                if (type == null || !property.PropertyType.IsAssignableFrom(type))
                {
                    continue;
                }
                List<object[]> rows;
                if (!archives.TryGetValue(type, out rows))
                {
                    archives[type] = rows = Ufida.T.EAP.Domains.VoucherStore.ArchiveRows(type) ?? new List<object[]>();
                }
                object[] found = rows.FirstOrDefault(r => Convert.ToString(Ufida.T.EAP.Domains.NewDTOPersister.GetValue(r[0], "ID")) == Convert.ToString(id));
                if (found != null)
                {
                    property.SetValue(dto, found[0], null);
                }
            }
        }
    }
}
