/*
 * Serves a list page whose controller class is chosen at run time from controller configuration.
 * GetDefaultController reads the DTOType and SrvType properties. When they are absent it falls
 * back to a base DTO type, and to a one-parameter entity-service interface closed over that DTO.
 * It then closes a two-parameter list controller type from the web assembly over the service and
 * DTO types and instantiates it. Page_PreLoad registers a grid container and two placeholders.
 * CollectControls hands those same instances to the openListView view by key.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Cache;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Base.Services;
using Ufida.T.BAP.DTO;
using Ufida.T.BAP.Web.Service;
using Ufida.T.BAP.Web.Manager;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using AjaxPro;
using Ufida.T.EAP.DataStruct.DataCache;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO;
using Lanmeria.EAP.Base.Utils;
using Ufida.T.EAP.Message.Interface;

using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Interface.Voucher;


using Ufida.T.EAP.Aop;
using Ufida.T.ST.Interface;

using Ufida.T.EAP.DTOAndExcelTransfer;

using Ufida.T.SA.Interface;
using Ufida.T.EAP.Message.DTO;
using Ufida.T.BAP.Base.Util;
using Ufida.T.SD.Interface;
using Ufida.T.SD.DTO;

using Ufida.T.EAP.QueryExt.DTO;
using Lanmeria.EAP.TSystem.Web.UI.Exceptions;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.RWS.Base.Core;
using Ufida.T.EAP.AopBase;
using Ufida.T.AA.Interface;

using Ufida.T.SCM.Interface;
using Ufida.T.AA.DTO;
using System.Reflection;
using Smart.Web.UI.WebControls;

using Ufida.T.EAP.QueryExt.Web;
using Ufida.T.BAP.Web.BaseInfo;

using Ufida.T.AA.Web.AA;

using Ufida.T.SM.Login.UIP_RWS;
using Ufida.T.EAP.Privilege.Interface;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Base.Method;
using Ufida.T.EAP.Privilege.UIP_RWS;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BaseInfo.AA.QueryForm;


namespace Lanmeria.EAP.RWS.UIP.BAPView
{
    public class OpenList : TongPage
    {
        #region Controls
        /// <summary>
        /// Readonly fields are created with the page, so the objects registered in Page_PreLoad are
        /// the same ones CollectControls returns.
        /// </summary>
        private readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div") { ID = "gridContainer" };

        private readonly PlaceHolder gridHeader = new PlaceHolder() { ID = "gridHeader" };
        private readonly PlaceHolder gridFooter = new PlaceHolder() { ID = "gridFooter" };
        #endregion

        #region Methods

        #region 2 根据ControllerContext创建相应的Controller对象

        #region 获取自定义控件属性


        /// <summary>
        /// Returns null when the configuration has no entry for propName, so a missing property and
        /// an unresolvable type name both reach the caller as null.
        /// </summary>
        private string GetControllerPropValue(ControllerContext ctx, string propName)
        {
            KeyValueConfigurationElement val = ctx.ConfigController.ControllerProperties[propName];
            if (val == null)
            {
                return null;
            }
            return val.Value;
        }
        private System.Type GetTypeByName(string typeName)
        {
            // Null or empty names short-circuit to null. Otherwise Type.GetType(string) also
            // yields null when the name cannot be resolved.
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            return System.Type.GetType(typeName);
        }

        /// <summary>
        /// Reads the DTOType property. A missing or unknown name gives null, which
        /// GetDefaultController replaces with its fallback.
        /// </summary>
        private System.Type GetDTOType(ControllerContext ctx)
        {
            string typeName = this.GetControllerPropValue(ctx, "DTOType");
            return this.GetTypeByName(typeName);
        }
        private System.Type GetSrvType(ControllerContext ctx)
        {
            string typeName = this.GetControllerPropValue(ctx, "SrvType");
            return this.GetTypeByName(typeName);
        }
        #endregion

        protected override Ufida.T.BAP.Web.Base.IController GetDefaultController(Ufida.T.BAP.Web.Base.ControllerContext ctx)
        {
            // 先读取DTOType属性，再读取SrvType属性
            System.Type dtoType = this.GetDTOType(ctx);
            // Without a usable DTOType, the base DTO type is used, so both generic constructions
            // below get a DTO argument.
            if (dtoType == null)
            {
                dtoType = System.Type.GetType("Ufida.T.EAP.Domains.DTO,Ufida.T.EAP.DataStruct");
            }
            // Assembly.Load by name throws if an assembly cannot be found, so a missing assembly
            // aborts controller creation instead of returning null.
            Assembly coreAssembly = Assembly.Load("Ufida.T.BAP.Base");
            Assembly webAssembly = Assembly.Load("Ufida.T.BAP.Web_RWS");
            Type srvType = this.GetSrvType(ctx);
            if (srvType == null)
            {
                // The backtick-1 suffix is the runtime name of a generic type with one type
                // parameter. Example: with DTOType resolving to X and no SrvType set, the service
                // type becomes that interface closed over X.
                srvType = this.GetGenericType(coreAssembly, "Ufida.T.BAP.Base.IEntityService`1", new System.Type[]
				{
					dtoType
				});
            }
            // Backtick-2 means two type parameters. The argument array must list the service type
            // first and the DTO type second.
            string ctlType = "Ufida.T.BAP.Web.BaseInfo.Open.DefaultOpenListController`2";
            System.Type type1 = this.GetGenericType(webAssembly, ctlType, new System.Type[]
			{
				srvType,
				dtoType
			});

            // CreateInstance by full name needs a parameterless constructor. A result that is not
            // an IController is turned into null by the as cast.
            object oCtl = webAssembly.CreateInstance(type1.FullName);
            return oCtl as Ufida.T.BAP.Web.Base.IController;
        }

        #endregion

        #region 3 预加载Controls
        protected override void Page_PreLoad()
        {
            // The container carries the clearfix CSS class. The header and footer are placeholders
            // with no markup of their own.
            this.gridContainer.Attributes["class"] = "clearfix";
            this.AddControls(this.gridContainer);

            this.AddControls(this.gridHeader);
            this.AddControls(this.gridFooter);

        }
        #endregion

        #region 9 所有页面控件加载之后进行相关操作
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion

        #endregion

        #region Views
        // 2 设置页面属性，主要通过CollectControls方法实现
        protected override Dictionary<string, Control> CollectControls()
        {
            // Keys differ from the control IDs: "grid-header" maps to the control whose ID is
            // gridHeader, and "grid-footer" to gridFooter. Only "gridContainer" matches its ID.
            return new Dictionary<string, Control>
            {
                {"grid-header",this.gridHeader},
                {"gridContainer",this.gridContainer},
                {"grid-footer",this.gridFooter},

            };
        }
        protected override string ViewName
        {
            // Selects the view that renders this page.
            get { return "openListView"; }
        }
        #endregion
    }


}
