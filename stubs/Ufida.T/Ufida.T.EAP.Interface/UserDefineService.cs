// Stand-in for the platform's user-defined item services (IUserDefineService, IUserDefineExtendService,
// IUserDefineExtendUIService), which no part holds: the items that the pages save or add are kept in memory, per voucher
// and DTO (public items also under their type and field name). The DTO dictionary, the vouchers' stored values and the
// report expressions are the platform's and aren't here: no voucher holds a user-defined value and no report or other
// archive refers to one.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.SystemObject;

namespace Ufida.T.EAP.Interface
{
    public class UserDefineService : IUserDefineService, IUserDefineExtendService, Ufida.T.AA.Interface.UserDefineArticle.IUserDefineExtendUIService
    {
        private class Entry
        {
            public string VoucherName;
            public string DtoName;
            public UserDefineItemInfo Item;
        }

        private readonly List<Entry> entries = new List<Entry>();

        /// <summary>The last ID given to an item.</summary>
        private int lastId;

        private static bool Same(object a, object b)
        {
            return string.Equals(Convert.ToString(a), Convert.ToString(b), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Keeps the item for the voucher and DTO, in place of the one of its type and field name.</summary>
        private void Keep(VoucherInfo voucher, string dtoName, UserDefineItemInfo item)
        {
            string voucherName = voucher == null ? null : voucher.Name;
            lock (entries)
            {
                // A new item is given the next ID, which the item lists show.
                item.ID = item.ID ?? ++lastId;
                entries.RemoveAll(e => Same(e.VoucherName, voucherName) && Same(e.DtoName, dtoName) && e.Item.Type == item.Type && Same(e.Item.FieldName, item.FieldName));
                entries.Add(new Entry { VoucherName = voucherName, DtoName = dtoName, Item = item });
            }
        }

        private List<UserDefineItemInfo> Find(Func<Entry, bool> match)
        {
            lock (entries)
            {
                return entries.Where(match).Select(e => e.Item).ToList();
            }
        }

        /// <summary>The DTO of the name as the reference set sees it, from the DTO's class among the program's assemblies
        /// (the most derived of that name where several stand): each typed property (a DTO's own first) with its field type;
        /// no titles are kept, so a property's title is its name. Null where no DTO class has the name (a voucher's own set,
        /// "{voucher}.{dto}", isn't kept).</summary>
        public Ufida.T.EAP.Domains.DTOInfo GetRefSetDtoInfoByDtoName(string dtoName)
        {
            Type type = Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes()
                .Where(t => t.Name == dtoName && typeof(Ufida.T.EAP.Domains.DTO).IsAssignableFrom(t))
                .OrderByDescending(t => Depth(t)).FirstOrDefault();
            if (type == null)
            {
                return null;
            }
            var info = new Ufida.T.EAP.Domains.DTOInfo { Name = dtoName, Id = dtoName, Title = dtoName, propertyList = new List<Ufida.T.EAP.Domains.DTOPropertyInfo>() };
            foreach (var property in type.GetProperties().Where(p => p.GetIndexParameters().Length == 0).OrderBy(p => Depth(type) - Depth(p.DeclaringType)))
            {
                Type propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                Ufida.T.EAP.Domains.FieldType? fieldType =
                    propertyType == typeof(string) ? Ufida.T.EAP.Domains.FieldType.String
                    : propertyType == typeof(DateTime) ? Ufida.T.EAP.Domains.FieldType.DateTime
                    : propertyType == typeof(int) || propertyType == typeof(long) ? Ufida.T.EAP.Domains.FieldType.Int
                    : propertyType == typeof(decimal) || propertyType == typeof(double) ? Ufida.T.EAP.Domains.FieldType.Decimal
                    : propertyType.IsEnum ? Ufida.T.EAP.Domains.FieldType.Enum
                    : typeof(Ufida.T.EAP.Domains.DTO).IsAssignableFrom(propertyType) ? Ufida.T.EAP.Domains.FieldType.DTO
                    : (Ufida.T.EAP.Domains.FieldType?)null;
                if (fieldType == null || info.propertyList.Any(p => p.Name == property.Name))
                {
                    continue;
                }
                info.propertyList.Add(new Ufida.T.EAP.Domains.DTOPropertyInfo
                {
                    Id = dtoName + "." + property.Name,
                    Name = property.Name,
                    FieldName = property.Name,
                    Title = property.Name,
                    Type = fieldType.Value,
                    IdDto = fieldType == Ufida.T.EAP.Domains.FieldType.DTO ? propertyType.Name : null
                });
            }
            return info;
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (; type != null; type = type.BaseType) depth++;
            return depth;
        }

        /// <summary>The archives that a reference may point at: the DTO of each archive layout (VoucherStyle 6) that the
        /// voucher service holds, titled as its layout.</summary>
        public IList<Ufida.T.EAP.Domains.DTOInfo> getBaseDtoList()
        {
            var list = new List<Ufida.T.EAP.Domains.DTOInfo>();
            foreach (VoucherInfo voucher in Ufida.T.EAP.Aop.ServiceFactory.getService<IVoucherService>().getAllVoucher(6, string.Empty))
            {
                Ufida.T.EAP.Domains.DTOInfo dto = GetRefSetDtoInfoByDtoName(voucher.DtoName);
                if (dto != null && !list.Any(d => d.Name == dto.Name))
                {
                    dto.Title = voucher.Title;
                    list.Add(dto);
                }
            }
            return list;
        }

        /// <summary>The public item of the field and type (1 header, 2 lines); null where none is saved.</summary>
        public UserDefineItemInfo GetUserDefineItemInfoByName(string fieldName, int p1)
        {
            return Find(e => e.Item.IsPublic && e.Item.Type == p1 && Same(e.Item.FieldName, fieldName)).LastOrDefault();
        }

        public IList<UserDefineItemInfo> GetUserDefineItems(VoucherInfo voucherInfo, object dtoName)
        {
            string voucherName = voucherInfo == null ? null : voucherInfo.Name;
            return Find(e => Same(e.VoucherName, voucherName) && Same(e.DtoName, dtoName));
        }

        public void SaveUserDefineItems(VoucherInfo voucherInfo, string dtoName, object userDefineItemList)
        {
            foreach (UserDefineItemInfo item in (IEnumerable<UserDefineItemInfo>)userDefineItemList)
            {
                Keep(voucherInfo, dtoName, item);
            }
        }

        public void SaveUserDefineItems(VoucherInfo voucherAssInfo, string dtoName, object userDefineItemList, bool p3)
        {
            SaveUserDefineItems(voucherAssInfo, dtoName, userDefineItemList);
        }

        /// <summary>Nothing is cached per session here.</summary>
        public void ClearCurSession()
        {
        }

        /// <summary>Whether a saved item of the field holds dates.</summary>
        public bool IsDateTime(string idDto, string fldName)
        {
            return Find(e => Same(e.Item.FieldName, fldName)).Any(i => Same(i.FieldType, "DateTime"));
        }

        /// <summary>The public items of the type (-1: of every type).</summary>
        public List<UserDefineItemInfo> GetPubUserDefineItems(int p0)
        {
            return Find(e => e.Item.IsPublic && (p0 == -1 || e.Item.Type == p0));
        }

        /// <summary>Whether an item of the DTO's field is in use.</summary>
        public bool GetPropertyCustomuse(string dtoName, string fieldName)
        {
            return Find(e => Same(e.DtoName, dtoName) && Same(e.Item.FieldName, fieldName)).Any(i => i.beUsed);
        }

        /// <summary>No voucher here holds a user-defined value.</summary>
        public bool IsUserDefItemHasData(VoucherInfo voucherInfo, string dtoName, string fieldName, string type)
        {
            return false;
        }

        /// <summary>No other archive here refers to a user-defined item.</summary>
        public bool IsDefItemsUsedInOthers(string dtoName, string fieldName)
        {
            return false;
        }

        /// <summary>No report expression here names a user-defined item: no message.</summary>
        public string IsDefItemsUsedInRptExp(string voucherName, string dtoName, string fieldName)
        {
            return string.Empty;
        }

        /// <summary>The number of extensions of user-defined items running: an extension here (Create) is done within its
        /// call, so none is running when another call asks.</summary>
        public int IsDefItemsExtending()
        {
            return 0;
        }

        public void Config(VoucherInfo voucher, string dtoName, UserDefineItemInfo itemInfo, Dictionary<string, bool> userDict)
        {
            throw new NotImplementedException();
        }

        /// <summary>Keeps the added (extended) items for the voucher and DTO.</summary>
        public void Create(VoucherInfo voucherInfo, string dtoName, IList<UserDefineItemInfo> sysUserDefineItemList)
        {
            foreach (UserDefineItemInfo item in sysUserDefineItemList)
            {
                item.IsExtend = true;
                Keep(voucherInfo, dtoName, item);
            }
        }

        public void DelProAndOthers(VoucherInfo voucherInfo, string dtoName, IList<UserDefineItemInfo> userDefineItemList)
        {
            foreach (UserDefineItemInfo item in userDefineItemList.Where(i => i.IsExtend))
            {
                Delete(voucherInfo, dtoName, item);
            }
        }

        /// <summary>Drops the voucher's and DTO's item of the field.</summary>
        public void Delete(VoucherInfo uVoucherInfo, string dtoName, UserDefineItemInfo defItem)
        {
            string voucherName = uVoucherInfo == null ? null : uVoucherInfo.Name;
            lock (entries)
            {
                entries.RemoveAll(e => Same(e.VoucherName, voucherName) && Same(e.DtoName, dtoName) && Same(e.Item.FieldName, defItem.FieldName));
            }
        }

        /// <summary>Adds the item to the DTO as a property of its own (an extended item) of the voucher.</summary>
        public void CreateDTOProperty(VoucherInfo voucher, string dtoName, UserDefineItemInfo userInfo, bool p3)
        {
            Create(voucher, dtoName, new List<UserDefineItemInfo> { userInfo });
        }

        /// <summary>The number of items added (extended) to the DTO.</summary>
        public int GetExtendUserDefItemNum(string dtoName)
        {
            return Find(e => Same(e.DtoName, dtoName) && e.Item.IsExtend).Select(i => Convert.ToString(i.FieldName).ToLowerInvariant()).Distinct().Count();
        }

        /// <summary>How many items a DTO may have added (extended): the appSetting MaxExtendedUserDefineItemsCount; no
        /// ceiling where it is unset.</summary>
        public int GetMaxExtendedUserDefineItemsCount()
        {
            int max;
            return int.TryParse(System.Configuration.ConfigurationManager.AppSettings["MaxExtendedUserDefineItemsCount"], out max) ? max : int.MaxValue;
        }

        public string GetNextDefItemTitle(VoucherInfo voucher, string dtoName, object fieldName)
        {
            throw new NotImplementedException();
        }

        public string GetNextDefItemName(VoucherInfo voucher, string dtoName, object fieldName)
        {
            throw new NotImplementedException();
        }
    }
}
