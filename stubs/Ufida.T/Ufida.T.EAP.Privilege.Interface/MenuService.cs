// Stand-in for the platform's menu service (IMenuService): the product's menus, their operations and their control pages are
// its data, which isn't here. The menus that the pages name by code are read from Appserver/config/Menu/Menus.xml (name and
// request URL); no menu has operations or relations.
using System;
using System.Collections.Generic;
using System.Data;
using Ufida.T.EAP.Privilege.DTO;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class MenuService : IMenuService
    {
        private static System.Xml.Linq.XElement menus;

        /// <summary>The menu of the code (a new DTO: the pages change its name for their link), null where the menus' file
        /// names none.</summary>
        public MenuDTO GetMenuNameByCode(string menuId)
        {
            if (menus == null)
            {
                menus = System.Xml.Linq.XDocument.Load(Ufida.T.EAP.Aop.AppserverConfig.Path("Menu", "Menus.xml")).Root;
            }
            foreach (System.Xml.Linq.XElement menu in menus.Elements("Menu"))
            {
                if ((string)menu.Attribute("Code") == menuId)
                {
                    return new MenuDTO { Name = (string)menu.Attribute("Name"), RequestUrl = (string)menu.Attribute("RequestUrl") };
                }
            }
            return null;
        }

        public void SetMenuVisibility(string p0, bool isInit)
        {
            throw new NotImplementedException();
        }

        /// <summary>The menus' control relations: no menu is known, so none.</summary>
        public List<MenuTreeRelationDTO> GetMenuTreeRelationByMenuCode(IList<string> menuCodeList, string actorID)
        {
            return new List<MenuTreeRelationDTO>();
        }

        public List<MenuTreeRelationDTO> GetMenuTreeRelationByMenuCode(object menuCodeList)
        {
            return new List<MenuTreeRelationDTO>();
        }

        /// <summary>The operations of the menus (one row each, in the columns that the privilege pages read): none is known.</summary>
        public dynamic FindOperationList(object menuCodeList)
        {
            return Table("ID", "ControlID", "menuCode", "menuIndex", "Name", "privilegeName", "privilegetype", "title", "AuthType", "IsHasTag", "tabIndex");
        }

        private static Ufida.T.EAP.Data.UFTable Table(params string[] columns)
        {
            DataTable table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>The codes of the menus under the tree node: none is known.</summary>
        public IList<string> GetMenuCodeList(string p0)
        {
            return new List<string>();
        }

        /// <summary>The head office's menus: none is known.</summary>
        public IList<string> GetALLHeadOfficeMenuCode()
        {
            return new List<string>();
        }

        /// <summary>The fields of the menus that field rights cover: none is known.</summary>
        public dynamic FindFieldList(IList<string> menuCodeList)
        {
            return Table("menuCode", "privilegeName", "title", "AuthType", "isHasRead", "isHasUpdate");
        }

        /// <summary>Nothing is cached: menus are not kept here.</summary>
        public void ResetMenuCache()
        {
        }

        public dynamic FindAll()
        {
            throw new NotImplementedException();
        }

        /// <summary>The menu tree (ID, ParentID, Text, ShowIndex): the menus that Menus.xml names, each at the tree's root (the
        /// product's tree isn't here), in the file's order.</summary>
        public dynamic GetMenuTreeDS()
        {
            if (menus == null)
            {
                menus = System.Xml.Linq.XDocument.Load(Ufida.T.EAP.Aop.AppserverConfig.Path("Menu", "Menus.xml")).Root;
            }
            Ufida.T.EAP.Data.UFTable tree = Table("ID", "ParentID", "Text");
            tree.DataTable.Columns.Add("ShowIndex", typeof(int));
            foreach (System.Xml.Linq.XElement menu in menus.Elements("Menu"))
            {
                tree.DataTable.Rows.Add((string)menu.Attribute("Code"), DBNull.Value, (string)menu.Attribute("Name"), tree.DataTable.Rows.Count);
            }
            return tree;
        }
    }
}
