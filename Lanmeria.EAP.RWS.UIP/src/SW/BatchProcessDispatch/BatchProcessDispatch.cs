/*
 * Hosts a list page whose controller type is chosen at run time from configuration. Page_PreLoad
 * adds a grid container and header and footer placeholders, and CollectControls hands them to the
 * openListView view under the keys it expects. GetDefaultController reads the DTOType and SrvType
 * controller properties. If they are absent, it falls back to the base DTO type and to
 * IEntityService over that DTO. It then instantiates DefaultOpenListController over the service
 * and DTO types from the Ufida.T.BAP.Web assembly.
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

namespace Lanmeria.EAP.RWS.UIP.SW.BatchProcessDispatch
{
    public class BatchProcessDispatch : Ufida.T.BAP.Web.Base.TongPage
    {
        private readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div") { ID = "gridContainer" };
        private readonly PlaceHolder gridHeader = new PlaceHolder() {ID = "gridHeader"};
        private readonly PlaceHolder gridFooter = new PlaceHolder() { ID = "gridFooter" };
      
        protected override void Page_PreLoad()
        {
            this.gridContainer.Attributes["class"] = "clearfix";
            AddControls(gridContainer);
            AddControls(gridHeader);
            AddControls(gridFooter);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Returns null when the property isn't configured, which lets callers fall back to
        /// defaults.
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
            // Type.GetType returns null for a name it can't resolve, and a name without an
            // assembly part is only looked up in the calling assembly and mscorlib.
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

        protected override IController GetDefaultController(ControllerContext ctx)
        {
            // With no DTOType property, the controller is built over DTO from
            // Ufida.T.EAP.DataStruct.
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
                // Without SrvType, the service type is whatever GetGenericType returns for
                // IEntityService`1 with dtoType as its argument.
                srvType = GetGenericType(baseAssembly, "Ufida.T.BAP.Base.IEntityService`1", dtoType);
            }
            Type t = GetGenericType(webAssembly, "Ufida.T.BAP.Web.BaseInfo.Open.DefaultOpenListController`2", srvType, dtoType);
            // The instance is created by the full name of the generic controller type, and the as
            // cast yields null if that object isn't an IController.
            return webAssembly.CreateInstance(t.FullName) as IController;
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The keys are the names the view looks up, and they differ from the control IDs.
            return new Dictionary<string, Control>
            {
                { "grid-header",gridHeader },
                { "gridContainer",gridContainer },
                { "grid-footer",gridFooter }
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
