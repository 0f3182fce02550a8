/*
 * Gives a page a controller loaded by type name instead of the base default, and an empty control
 * map. GetControllerContext builds a context whose View is this page. GetController ignores that
 * context and asks Loader for the navigator page controller by its assembly-qualified name. The
 * pre-load step registers nothing, so the view gets no controls from this class.
 */
using System.Collections.Generic;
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
    public class Navigator : TongPage
    {
        #region Methods

        #region 1 创建Controller
        /// <summary>
        /// Only View is filled in, and it is set to this page; every other context property keeps
        /// its default.
        /// </summary>
        protected override ControllerContext GetControllerContext()
        {
            return new ControllerContext() { View = this };
        }
        #endregion

        #region 2 根据ControllerContext创建相应的Controller对象
        protected override IController GetController(ControllerContext ctx)
        {
            // The controller type is resolved from a string at run time. If Loader returns an
            // object that is not an IController, the as cast turns it into null, and that null is
            // what the caller receives.
            IController ctrl = Loader.LoadObjectByType("Ufida.T.BAP.Web.Navigator.NavigatorPageController,Ufida.T.BAP.Web_RWS") as IController;
            return ctrl;
        }
        #endregion

        #region 3 预加载Controls
        /// <summary>
        /// Empty on purpose in effect: this page adds no controls before load, unlike the other
        /// pages here, which register their grids, labels and buttons in this step.
        /// </summary>
        protected override void Page_PreLoad()
        {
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
            // An empty map: no named controls are passed to the view, so nothing from this class
            // is bound by key.
            return new Dictionary<string, Control>
            {
            };
        }
        #endregion
    }


}
