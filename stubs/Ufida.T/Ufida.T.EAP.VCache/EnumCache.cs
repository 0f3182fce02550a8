// Stand-in for the platform's enumeration cache (CacheInstance.EnumCache): the enumerations cached so far; starts empty.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;

namespace Ufida.T.EAP.VCache
{
    public class EnumCache
    {
        public List<EnumObj> EnumList { get; } = new List<EnumObj>();

        /// <summary>The cached enumeration of the name, else the enumeration service's.</summary>
        public EnumObj getEnum(string name)
        {
            lock (EnumList)
            {
                EnumObj cached = EnumList.FirstOrDefault(e => e != null && string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
                if (cached != null)
                    return cached;
            }
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumByEnumName(name);
        }
    }
}
