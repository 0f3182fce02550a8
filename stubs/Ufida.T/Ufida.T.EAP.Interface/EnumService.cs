// Stand-in for the platform's enumeration service (IEnumService): keeps the enumerations' items in memory. An item is
// registered the first time it is asked for by its enumeration and code, and gets the next numeric Id above
// every Id held.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;

namespace Ufida.T.EAP.Interface
{
    public class EnumService : IEnumService
    {
        private readonly List<EnumItem> items = new List<EnumItem>();

        // The enumerations asked for by name, by name (an enumeration's Id is its name, as its items' EnumId is).
        private readonly HashSet<string> enums = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The service with the system items that ship with the program (Appserver/config/Enum/*.xml), which the
        /// pages name by their fixed Ids.</summary>
        public EnumService()
        {
            var folder = new System.IO.DirectoryInfo(Ufida.T.EAP.Aop.AppserverConfig.Path("Enum"));
            foreach (System.IO.FileInfo file in folder.Exists ? folder.GetFiles("*.xml") : new System.IO.FileInfo[0])
            {
                foreach (var element in System.Xml.Linq.XDocument.Load(file.FullName).Root.Elements("Enum"))
                {
                    enums.Add((string)element.Attribute("Name"));
                    foreach (var item in element.Elements("Item"))
                    {
                        items.Add(new EnumItem { Id = (string)item.Attribute("Id"), EnumId = (string)element.Attribute("Name"), Code = (string)item.Attribute("Code"), Name = (string)item.Attribute("Name") });
                    }
                    shipped = items.Count;
                }
            }
        }

        // How many of the items are the ones that ship (the first ones).
        private readonly int shipped;

        /// <summary>The item of the enumeration and code that ships with the program (Appserver/config/Enum), or null.</summary>
        internal EnumItem Shipped(string enumName, string code)
        {
            lock (items)
            {
                return items.Take(shipped).FirstOrDefault(i => i.EnumId == enumName && i.Code == code);
            }
        }

        // The next numeric Id, above every Id that an item holds (the shipped ones among them).
        private string NextId()
        {
            long id;
            return (items.Select(i => long.TryParse(i.Id, out id) ? id : 0).DefaultIfEmpty(0).Max() + 1).ToString();
        }

        /// <summary>The enumeration of the name with its items; null where no call has named it yet.</summary>
        private EnumObj FindEnum(string name)
        {
            lock (items)
            {
                string known = enums.FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                    ?? items.Select(i => i.EnumId).FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (known == null)
                    return null;
                return new EnumObj { Id = known, Name = known, Title = known, Items = items.Where(i => i.EnumId == known).ToList() };
            }
        }

        public EnumItem GetEnumItembyCode(string enumName, string code)
        {
            lock (items)
            {
                EnumItem item = items.FirstOrDefault(i => i.EnumId == enumName && i.Code == code);
                if (item == null)
                {
                    item = new EnumItem { Id = NextId(), EnumId = enumName, Code = code, Name = code };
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

        /// <summary>The enumeration of the name, known from now on (with the items registered so far).</summary>
        public dynamic getEnumByName(string p0)
        {
            lock (items)
            {
                enums.Add(p0);
            }
            return FindEnum(p0);
        }

        public void RefreshEnumCache(object p0)
        {
        }

        public dynamic getEnumItembyEnumNameItemName(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The enumerations known so far, by name.</summary>
        public EnumObj[] getShowEnums()
        {
            lock (items)
            {
                return enums.Union(items.Select(i => i.EnumId), StringComparer.OrdinalIgnoreCase).OrderBy(n => n).Select(FindEnum).ToArray();
            }
        }

        /// <summary>The enumeration of the name where one is known, else null (it isn't registered by this call).</summary>
        public Ufida.T.EAP.Domains.EnumObj getEnumByEnumName(string strEnumName)
        {
            return FindEnum(strEnumName);
        }

        /// <summary>The highest position among the enumeration's items, 0 where it has none.</summary>
        public int GetMaxPosition(object id)
        {
            lock (items)
            {
                return items.Where(i => i.EnumId == Convert.ToString(id)).Select(i => i.Position).DefaultIfEmpty(0).Max();
            }
        }

        /// <summary>One past the highest numeric code among the enumeration's items, in two digits at least.</summary>
        public string GetNewEnumCode(object id)
        {
            lock (items)
            {
                int code;
                int max = items.Where(i => i.EnumId == Convert.ToString(id)).Select(i => int.TryParse(i.Code, out code) ? code : 0).DefaultIfEmpty(0).Max();
                return (max + 1).ToString("00");
            }
        }

        /// <summary>Adds the item to the enumeration, with the next Id.</summary>
        public void addEnumValue(object id, Ufida.T.EAP.Domains.EnumItem newItem)
        {
            lock (items)
            {
                newItem.Id = NextId();
                newItem.EnumId = Convert.ToString(id);
                enums.Add(newItem.EnumId);
                userAdded.Add(newItem.EnumId);
                items.Add(newItem);
            }
        }

        /// <summary>The enumeration's item of the code, null where it has none.</summary>
        public Ufida.T.EAP.Domains.EnumItem getEnumValue(string strEnumName, string code, bool p2)
        {
            lock (items)
            {
                return items.FirstOrDefault(i => string.Equals(i.EnumId, strEnumName, StringComparison.OrdinalIgnoreCase) && i.Code == code);
            }
        }

        public Ufida.T.EAP.Domains.EnumObj getEnum(object id, bool p1)
        {
            return FindEnum(Convert.ToString(id));
        }

        public dynamic getEnum(string enumid)
        {
            return FindEnum(enumid);
        }

        /// <summary>False: an enumeration is a free item's only where the free items' design made it, and none is made here.</summary>
        public bool IsFreeValuebyEnumId(string enumid)
        {
            return false;
        }

        // The enumerations to which a user added items (addEnumValue), by name.
        private readonly HashSet<string> userAdded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The enumerations to which a user added items, a row each (ID, Name, Title: its name), in the order of names.</summary>
        public System.Data.DataTable GetUserAddEnumList()
        {
            lock (items)
            {
                return EnumTable(userAdded.OrderBy(n => n));
            }
        }

        /// <summary>The free items' enumerations: none is made here (IsFreeValuebyEnumId), so no row.</summary>
        public System.Data.DataTable GetFreeItemEnumList()
        {
            return EnumTable(new string[0]);
        }

        private static System.Data.DataTable EnumTable(IEnumerable<string> names)
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("ID");
            table.Columns.Add("Name");
            table.Columns.Add("Title");
            foreach (string name in names)
            {
                table.Rows.Add(name, name, name);
            }
            return table;
        }

        /// <summary>The enumeration's items.</summary>
        public IList<Ufida.T.EAP.Domains.EnumItem> GetEnumItems(string p0)
        {
            return getEnumValues(p0).ToList();
        }
    }
}
