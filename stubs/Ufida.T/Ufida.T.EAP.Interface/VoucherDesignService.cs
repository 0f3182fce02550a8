// Stand-in for the platform's voucher designer service (IVoucherDesignService): lists the vouchers that the voucher service
// knows (the layouts that ship and the copies made), filtered as its callers ask, and keeps the inventories' free items in
// memory; the field designer's changes to a voucher's head fields, columns and titles are kept by the voucher service.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ufida.T.EAP.Interface
{
    public class VoucherDesignService : IVoucherDesignService
    {
        /// <summary>The vouchers whose properties match the condition's "A.{property} = {value}" terms (joined by
        /// "and"). The vouchers aren't grouped in tree nodes here, so every node (p0) lists them all.</summary>
        public IList<Ufida.T.EAP.SystemObject.VoucherInfo> getAllVoucherTree(int p0, string p1)
        {
            var terms = Regex.Matches(p1 ?? string.Empty, @"A\.(\w+)\s*=\s*'?([^'\s]*)'?").Cast<Match>().ToList();
            var all = ((VoucherService)Ufida.T.EAP.Aop.ServiceFactory.getService<IVoucherService>()).AllVouchers();
            return all.Where(v => terms.All(t => Matches(v, t.Groups[1].Value, t.Groups[2].Value))).ToList();
        }

        private static bool Matches(Ufida.T.EAP.SystemObject.VoucherInfo voucher, string property, string value)
        {
            object actual = ((Ufida.T.EAP.Domains.DTO)voucher).GetFieldValue(property);
            if (actual is bool)
            {
                return (bool)actual == (value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase));
            }
            return string.Equals(actual + string.Empty, value, StringComparison.OrdinalIgnoreCase);
        }

        public void UpdateVoucherTableInfo(object p0, string p1, object dynPropertyString)
        {
            throw new NotImplementedException();
        }

        public void UpdateTableColumnInfo(string p0, string p1, object width)
        {
            throw new NotImplementedException();
        }

        public void UpdateVoucherInfo(string p0, string p1, object dynPropertyString)
        {
            throw new NotImplementedException();
        }

        /// <summary>Keeps the fields as changed: a tab's head fields (label controls), or a table's columns or column
        /// groups, each in place of the voucher's part of the same ID. The voucher is the one whose name the tab's ID begins
        /// with, or the table's VoucherID.</summary>
        public void UpdateVoucherInfo(object tabInfo, object lbinfo)
        {
            var tab = tabInfo as Ufida.T.EAP.SystemObject.TabInfo;
            var table = tabInfo as Ufida.T.EAP.SystemObject.TableInfo;
            string tabID = tab == null ? null : Convert.ToString(tab.ID);
            string voucherName = tabID != null && tabID.Contains(".") ? tabID.Substring(0, tabID.LastIndexOf('.'))
                : table != null ? Convert.ToString(table.VoucherID) : null;
            if (voucherName == null)
            {
                return;
            }
            var changed = ((System.Collections.IEnumerable)lbinfo).OfType<Ufida.T.EAP.Domains.DTO>().ToList();
            Voucher().Change(voucherName, voucher =>
            {
                if (tab != null)
                {
                    Replace(voucher.LabelControls, changed.OfType<Ufida.T.EAP.Aop.LabelControlInfo>(), c => c.ID);
                    return;
                }
                var kept = voucher.Tables.FirstOrDefault(t => t.Name == table.Name);
                if (kept != null)
                {
                    Replace(kept.Columns, changed.OfType<Ufida.T.EAP.SystemObject.TableColumnInfo>(), c => c.ID);
                    Replace(kept.ColumnGroups, changed.OfType<Ufida.T.EAP.SystemObject.TableColumnGroupInfo>(), g => g.ID);
                }
            });
        }

        private static VoucherService Voucher()
        {
            return (VoucherService)Ufida.T.EAP.Aop.ServiceFactory.getService<IVoucherService>();
        }

        /// <summary>Puts a copy of each changed item in place of the kept item of the same ID.</summary>
        private static void Replace<T>(IList<T> kept, IEnumerable<T> changed, Func<T, object> id) where T : Ufida.T.EAP.Domains.DTO
        {
            foreach (T item in changed)
            {
                for (int i = 0; i < kept.Count; i++)
                {
                    if (Equals(Convert.ToString(id(kept[i])), Convert.ToString(id(item))))
                    {
                        kept[i] = (T)item.Clone();
                    }
                }
            }
        }

        public void UpdateLabelControlInfoDynProperty(List<Ufida.T.EAP.Aop.LabelControlInfo> lbinfo)
        {
            throw new NotImplementedException();
        }

        public void UpdatTableColumnInfoDynProperty(List<Ufida.T.EAP.SystemObject.TableColumnInfo> modifyTableColumnInfos)
        {
            throw new NotImplementedException();
        }

        /// <summary>The designer's tree in one table (Text, Value, IsLeaf): the vouchers that the voucher service knows and the
        /// designer opens (VoucherService.IsDesigned), each a leaf (its name the value, its title, else its name, the text), in the order of their names; where a text is given,
        /// only those whose title or name holds it. The vouchers here belong to no module, so the tree has no module nodes.</summary>
        public DataTable getAllVoucherTreeByNode(int p0, string empty, string value)
        {
            var table = new DataTable();
            table.Columns.Add("Text", typeof(string));
            table.Columns.Add("Value", typeof(string));
            table.Columns.Add("IsLeaf", typeof(bool));
            string text = (value ?? string.Empty).Trim();
            var all = ((VoucherService)Ufida.T.EAP.Aop.ServiceFactory.getService<IVoucherService>()).AllVouchers();
            foreach (var voucher in all.Where(VoucherService.IsDesigned).OrderBy(v => v.Name, StringComparer.OrdinalIgnoreCase))
            {
                string title = string.IsNullOrEmpty(voucher.Title) ? voucher.Name : voucher.Title;
                if (text.Length == 0 || title.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                    || (voucher.Name ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    table.Rows.Add(title, ((string)voucher.Name).Trim(), true);
                }
            }
            return table;
        }

        /// <summary>Keeps whether each head field takes part in the voucher's code (its IsInVchCode), where it says.</summary>
        public void UpdateIsCanParticipatedInVchCode(string voucherName, List<Ufida.T.EAP.Aop.LabelControlInfo> lstLabelControlInfo)
        {
            Voucher().Change(voucherName, voucher =>
            {
                foreach (var field in lstLabelControlInfo.Where(c => c != null && c.GetDynamicFieldValue("IsInVchCode") != null))
                {
                    var kept = voucher.LabelControls.FirstOrDefault(c => Convert.ToString(c.ID) == Convert.ToString(field.ID));
                    if (kept != null)
                    {
                        kept.SetDynamicFieldValue("IsInVchCode", Convert.ToString(field.GetDynamicFieldValue("IsInVchCode")));
                    }
                }
            });
        }

        /// <summary>Gives the DTO property's field the title wherever the voucher shows it: its head field and every table
        /// column bound to the property.</summary>
        public void AllUpdateTitleAndVisable(string dTOProp, string dtoName, string voucherName, string title)
        {
            Voucher().Change(voucherName, voucher =>
            {
                foreach (var field in voucher.LabelControls.Where(c => c.DtoProp == dTOProp))
                {
                    field.Title = title;
                }
                foreach (var column in voucher.Tables.SelectMany(t => t.Columns).Where(c => c.DtoProp == dTOProp))
                {
                    column.Title = title;
                }
            });
        }

        /// <summary>The free items (Freeitem0..Freeitem9) of the inventory archive (type 10), as last saved: at first unused,
        /// untitled text items of 300 characters that vouchers may enter.</summary>
        private static readonly List<Ufida.T.EAP.Aop.FreeItemInfo> freeItems = Enumerable.Range(0, 10).Select(i => new Ufida.T.EAP.Aop.FreeItemInfo
        {
            ID = "10-Freeitem" + i, Name = "Freeitem" + i, Title = string.Empty, FieldType = "String", MaxLength = 300,
            ValueFrom = string.Empty, ValueConcrete = string.Empty, EnumName = string.Empty, AllowEdit = true
        }).ToList();

        private static Ufida.T.EAP.Aop.FreeItemInfo Copy(Ufida.T.EAP.Aop.FreeItemInfo item)
        {
            return item == null ? null : (Ufida.T.EAP.Aop.FreeItemInfo)typeof(object).GetMethod("MemberwiseClone",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(item, null);
        }

        /// <summary>The free item of the id (a copy), or null.</summary>
        public Ufida.T.EAP.Aop.FreeItemInfo GetFreeItemInfoByID(string p0)
        {
            lock (freeItems)
            {
                return Copy(freeItems.FirstOrDefault(f => Convert.ToString(f.ID) == p0));
            }
        }

        /// <summary>Drops the designs that the designer's session cached: none is cached here (each read is of the kept
        /// items), so nothing to drop.</summary>
        public void ClearCurSession()
        {
        }

        /// <summary>The free items of the archive type (10: inventories), a row each: ID, Name, Title, beUsed, AutoAdd,
        /// ValueFrom, FieldType, MaxLength, ValueConcrete, EnumName, RefObject, AllowEdit and Apply (whether vouchers hold values
        /// of it: none is kept here, so false). Only the inventories have free items.</summary>
        public Ufida.T.EAP.Data.UFTable GetFreeItemInfoListTable(int p0)
        {
            if (p0 != 10)
            {
                throw new NotSupportedException("No free items of the archive type " + p0 + ".");
            }
            var table = new DataTable();
            foreach (string column in new[] { "ID", "Name", "Title", "ValueFrom", "FieldType", "ValueConcrete", "EnumName", "RefObject" })
            {
                table.Columns.Add(column, typeof(string));
            }
            foreach (string column in new[] { "beUsed", "AutoAdd", "AllowEdit", "Apply" })
            {
                table.Columns.Add(column, typeof(bool));
            }
            table.Columns.Add("MaxLength", typeof(int));
            lock (freeItems)
            {
                foreach (Ufida.T.EAP.Aop.FreeItemInfo f in freeItems)
                {
                    table.Rows.Add(f.ID, f.Name, f.Title, f.ValueFrom, f.FieldType, f.ValueConcrete, f.EnumName, null, f.beUsed, f.AutoAdd, f.AllowEdit, false, f.MaxLength);
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>Keeps the free items given in place of the kept ones of their names (of the voucher p1, the inventory
        /// archive); one of a name that isn't a free item is refused.</summary>
        public void SaveFreeItems(IList<Ufida.T.EAP.Aop.FreeItemInfo> items, object p1)
        {
            lock (freeItems)
            {
                foreach (Ufida.T.EAP.Aop.FreeItemInfo item in items)
                {
                    int index = freeItems.FindIndex(f => string.Equals(f.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                    {
                        throw new ArgumentException("No free item " + item.Name + ".");
                    }
                    Ufida.T.EAP.Aop.FreeItemInfo kept = Copy(item);
                    kept.ID = freeItems[index].ID;
                    kept.Name = freeItems[index].Name;
                    freeItems[index] = kept;
                }
            }
        }

        /// <summary>The free item of the name (Freeitem0..Freeitem9, a copy), or null.</summary>
        public dynamic GetFreeItemInfoByName(string tablename)
        {
            lock (freeItems)
            {
                return Copy(freeItems.FirstOrDefault(f => string.Equals(f.Name, tablename, StringComparison.OrdinalIgnoreCase)));
            }
        }
    }
}
