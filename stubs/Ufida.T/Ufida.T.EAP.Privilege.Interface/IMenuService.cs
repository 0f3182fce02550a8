// Stand-in for Ufida.T.EAP.Privilege.Interface.IMenuService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IMenuService
    {
        Ufida.T.EAP.Privilege.Interface.MenuDTO GetMenuNameByCode(string menuId);

        void SetMenuVisibility(string p0, bool isInit);

        System.Collections.Generic.List<Ufida.T.EAP.Privilege.DTO.MenuTreeRelationDTO> GetMenuTreeRelationByMenuCode(System.Collections.Generic.IList<string> menuCodeList, string actorID);

        System.Collections.Generic.List<Ufida.T.EAP.Privilege.DTO.MenuTreeRelationDTO> GetMenuTreeRelationByMenuCode(object menuCodeList);

        dynamic FindOperationList(object menuCodeList);

        System.Collections.Generic.IList<string> GetMenuCodeList(string p0);

        System.Collections.Generic.IList<string> GetALLHeadOfficeMenuCode();

        dynamic FindFieldList(System.Collections.Generic.IList<string> menuCodeList);

        void ResetMenuCache();

        dynamic FindAll();

        dynamic GetMenuTreeDS();
    }
}
