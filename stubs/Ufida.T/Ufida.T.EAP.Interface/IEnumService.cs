// Stand-in for Ufida.T.EAP.Interface.IEnumService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IEnumService
    {
        Ufida.T.EAP.Domains.EnumItem GetEnumItembyCode(string p0, string p1);

        Ufida.T.EAP.Domains.EnumItem getEnumValue(string p0, string p1);

        dynamic getEnumItem(object id);

        dynamic getEnumByName(string p0);

        Ufida.T.EAP.Domains.EnumItem[] getEnumValuesByName(string idEnumfreeitem, bool p1);

        Ufida.T.EAP.Domains.EnumItem[] GetEnumItems(string p0, int p1);

        void RefreshEnumCache(object p0);

        Ufida.T.EAP.Domains.EnumItem[] getEnumValues(object id);

        dynamic getEnumItembyEnumNameItemName(string p0, string p1);

        Ufida.T.EAP.Domains.EnumObj[] getShowEnums();

        Ufida.T.EAP.Domains.EnumObj getEnumByEnumName(string strEnumName);

        int GetMaxPosition(object id);

        string GetNewEnumCode(object id);

        void addEnumValue(object id, Ufida.T.EAP.Domains.EnumItem newItem);

        Ufida.T.EAP.Domains.EnumItem getEnumValue(string strEnumName, string code, bool p2);

        Ufida.T.EAP.Domains.EnumObj getEnum(object id, bool p1);

        dynamic getEnum(string enumid);

        bool IsFreeValuebyEnumId(string enumid);

        System.Data.DataTable GetUserAddEnumList();

        System.Data.DataTable GetFreeItemEnumList();

        System.Collections.Generic.IList<Ufida.T.EAP.Domains.EnumItem> GetEnumItems(string p0);
    }
}
