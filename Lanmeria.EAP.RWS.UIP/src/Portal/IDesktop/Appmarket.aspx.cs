/*
 * Serves the app market page of the desktop portal. On each load it registers the page class with
 * AjaxPro and emits a startup script that defines three JavaScript variables, each holding a
 * string from the IDesktop resource set. Its three Ajax methods pass straight through to
 * IDesktopManager.Instance to get the app type enums, one page of app items for a type and search
 * condition, and the item count for a condition. GetAppItems turns each item DTO into a plain
 * string array, so the client reads fields by position.
 */
namespace Lanmeria.EAP.RWS.UIP.Portal.IDesktop {
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.IDesktop.IDesktopDTO;
    using Ufida.T.EAP.IDesktop.UIP;

    [AjaxNamespaceAttribute("_Appmarket")]
    public class Appmarket : PageAspx {
        protected override void Page_PreLoad() {
        }

        protected override void Page_LoadComplete(PageLoadContext context) {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e) {
            // AjaxPro registration is what makes the [AjaxMethod] members below callable from the
            // browser under the _Appmarket namespace set on the class.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(Appmarket));
            StringBuilder sb = new StringBuilder();
            // The three AppendFormat calls build one declaration, var
            // RESX_ALL='…',RESX_HASHOWAPPS='…',RESX_SEARCHAPP='…'; and the true argument of
            // RegisterStartupScript wraps it in script tags.
            sb.AppendFormat("var RESX_ALL='{0}'", GetGlobalResourceObject("IDesktop", "All"));
            sb.AppendFormat(",RESX_HASHOWAPPS='{0}'", GetGlobalResourceObject("IDesktop", "HasHowApps"));
            sb.AppendFormat(",RESX_SEARCHAPP='{0}';", GetGlobalResourceObject("IDesktop", "SearchApp"));
            ClientScript.RegisterStartupScript(GetType(), "resx", sb.ToString(), true);
        }

        #region Ajax
        [AjaxMethod]
        public Dictionary<string, EnumItem> GetAppTypeEnums() {
            return IDesktopManager.Instance.GetAppTypeEnums();
        }

        [AjaxMethod]
        public List<Array> GetAppItems(string appType, int pageIndex, int pageSize, string condition) {
            IList<IDesktopAppItemDTO> appItems = IDesktopManager.Instance.GetAppItems(appType, pageIndex, pageSize, condition);
            // A null from the manager is returned as null rather than as an empty list, so client
            // code must handle both an empty result and a null one.
            if (appItems == null)
                return null;
            List<Array> result = new List<Array>();
            foreach (IDesktopAppItemDTO dto in appItems) {
                // The array order is the contract with client script: 0 ID, 1 Name, 2 Url, 3 Icon,
                // 4 AppType, 5 Width, 6 Height, 7 Description, 8 MenuCode, 9 LinkUrl. Only
                // Description is coalesced, to an empty string.
                string[] param = new string[]{dto.ID.ToString(),dto.Name,dto.Url,dto.Icon,dto.AppType.ToString(),        
                        dto.Width.ToString(),dto.Height.ToString(),dto.Description??"",dto.MenuCode,dto.LinkUrl};
                result.Add(param);
            }
            return result;
        }

        [AjaxMethod]
        public int GetAppItemCount(string condition) {
            return IDesktopManager.Instance.GetAppItemCount(condition);
        }
        #endregion
    }
}
