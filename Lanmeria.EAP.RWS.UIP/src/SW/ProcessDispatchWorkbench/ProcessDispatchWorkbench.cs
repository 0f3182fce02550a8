/*
 * Hosts a workbench list page whose controller type is resolved at run time from configuration.
 * Page_PreLoad adds a grid container, header and footer placeholders and a workbench selection
 * placeholder, and CollectControls passes all four to the openListView view by key.
 * GetDefaultController takes the DTO and service types from the DTOType and SrvType controller
 * properties, with the base DTO and IEntityService over it as defaults. It then instantiates
 * DefaultOpenListController over them from the Ufida.T.BAP.Web assembly.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.BAP.Web.Base;
using System.Reflection;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System.Web.UI;
using Control= Lanmeria.EAP.TSystem.Web.UI.Control;
using Page = Lanmeria.EAP.TSystem.Web.UI.Page;

namespace Lanmeria.EAP.RWS.UIP.SW.ProcessDispatchWorkbench
{
    public class ProcessDispatchWorkbench : Ufida.T.BAP.Web.Base.TongPage
    {
        private readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div") { ID = "gridContainer" };
        private readonly PlaceHolder gridHeader = new PlaceHolder() {ID = "gridHeader"};
        private readonly PlaceHolder gridFooter = new PlaceHolder() { ID = "gridFooter" };
        /// <summary>
        /// This is the extra host the view fills under the workbenchselect key.
        /// </summary>
        private readonly PlaceHolder workbenchselectPH = new PlaceHolder() { ID = "workbenchselectPH" };
        protected override void Page_PreLoad()
        {
            this.gridContainer.Attributes["class"] = "clearfix";
            AddControls(gridContainer);
            AddControls(gridHeader);
            AddControls(gridFooter);
            AddControls(workbenchselectPH);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Returns null for an unconfigured property, so the caller uses its default type.
        /// </summary>
        private string GetControllerPropValue(ControllerContext ctx, string propName)
        {
            KeyValueConfigurationElement keyValue = ctx.ConfigController.ControllerProperties[propName];
            if (keyValue == null)
            {
                return null;
            }
            return keyValue.Value;
        }

        private Type GetTypeByName(string typeName)
        {
            if (String.IsNullOrEmpty(typeName))
            {
                return null;
            }
            // Yields null for an unresolvable name, and names without an assembly part are
            // searched only in the calling assembly and mscorlib.
            return Type.GetType(typeName);
        }

        private Type GetDTOType(ControllerContext ctx)
        {
            string dtoTypeStr = GetControllerPropValue(ctx, "DTOType");
            return GetTypeByName(dtoTypeStr);
        }

        private Type GetSrvType(ControllerContext ctx)
        {
            string srvTypeStr = GetControllerPropValue(ctx, "SrvType");
            return GetTypeByName(srvTypeStr);
        }

        /// <summary>
        /// For example, with neither property set, dtoType is DTO from Ufida.T.EAP.DataStruct, the
        /// service type is GetGenericType's result for IEntityService`1 over it, and the controller
        /// type comes from DefaultOpenListController`2 with those two types.
        /// </summary>
        protected override IController GetDefaultController(ControllerContext ctx)
        {
            Type dtoType = GetDTOType(ctx);
            if (dtoType == null)
            {
                dtoType = Type.GetType("Ufida.T.EAP.Domains.DTO,Ufida.T.EAP.DataStruct");
            }

            Assembly baseAssembly = Assembly.Load("Ufida.T.BAP.Base");
            Assembly webAssembly = Assembly.Load("Ufida.T.BAP.Web");

            Type srvType = GetSrvType(ctx);
            if (srvType == null)
            {
                srvType = GetGenericType(baseAssembly, "Ufida.T.BAP.Base.IEntityService`1", dtoType);
            }
            Type t = GetGenericType(webAssembly, "Ufida.T.BAP.Web.BaseInfo.Open.DefaultOpenListController`2", srvType, dtoType);
            // Creates the instance by full type name, and the result is null if the object isn't
            // an IController.
            return webAssembly.CreateInstance(t.FullName) as IController;
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The view looks these keys up by name, and they need not match the control IDs.
            return new Dictionary<string, Control>
            {
                { "grid-header",gridHeader },
                { "gridContainer",gridContainer },
                { "grid-footer",gridFooter },
                { "workbenchselect",workbenchselectPH }
            };
        }

        protected override string ViewName
        {
            get
            {
                return "openListView";
            }
        }
    }
}
