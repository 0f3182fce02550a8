// Stand-in for the platform's enumeration service (IEnumService): keeps the enumerations' items in memory. An item is
// registered the first time it is asked for by its enumeration and code, and gets the next numeric Id.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;

namespace Ufida.T.EAP.Interface
{
    public class EnumService : IEnumService
    {
        private readonly List<EnumItem> items = new List<EnumItem>();

        public EnumItem GetEnumItembyCode(string enumName, string code)
        {
            lock (items)
            {
                EnumItem item = items.FirstOrDefault(i => i.EnumId == enumName && i.Code == code);
                if (item == null)
                {
                    item = new EnumItem { Id = (items.Count + 1).ToString(), EnumId = enumName, Code = code, Name = code };
                    items.Add(item);
                }
                return item;
            }
        }

        public EnumItem getEnumValue(string enumName, string code)
        {
            return GetEnumItembyCode(enumName, code);
        }

        public dynamic getEnumItem(object id)
        {
            lock (items)
            {
                return items.FirstOrDefault(i => i.Id == Convert.ToString(id));
            }
        }

        public EnumItem[] getEnumValues(object enumName)
        {
            lock (items)
            {
                return items.Where(i => i.EnumId == Convert.ToString(enumName)).ToArray();
            }
        }

        public EnumItem[] getEnumValuesByName(string enumName, bool p1)
        {
            return getEnumValues(enumName);
        }

        public EnumItem[] GetEnumItems(string enumName, int p1)
        {
            return getEnumValues(enumName);
        }

        public dynamic getEnumByName(string p0)
        {
            throw new NotImplementedException();
        }

        public void RefreshEnumCache(object p0)
        {
        }

        public dynamic getEnumItembyEnumNameItemName(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public EnumObj[] getShowEnums()
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Domains.EnumObj getEnumByEnumName(string strEnumName)
        {
            throw new NotImplementedException();
        }

        public int GetMaxPosition(object id)
        {
            throw new NotImplementedException();
        }

        public string GetNewEnumCode(object id)
        {
            throw new NotImplementedException();
        }

        public void addEnumValue(object id, Ufida.T.EAP.Domains.EnumItem newItem)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Domains.EnumItem getEnumValue(string strEnumName, string code, bool p2)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Domains.EnumObj getEnum(object id, bool p1)
        {
            throw new NotImplementedException();
        }

        public dynamic getEnum(string enumid)
        {
            throw new NotImplementedException();
        }

        public bool IsFreeValuebyEnumId(string enumid)
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable GetUserAddEnumList()
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable GetFreeItemEnumList()
        {
            throw new NotImplementedException();
        }

        public IList<Ufida.T.EAP.Domains.EnumItem> GetEnumItems(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
