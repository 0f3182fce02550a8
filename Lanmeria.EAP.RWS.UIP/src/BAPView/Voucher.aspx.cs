/*
 * Container page for voucher editing. Page_PreLoad styles and adds three controls, and Page_Load
 * drops the line-style class for certain systems and menus. GetDefaultController builds the
 * controller by reflection from the DTOType and SrvType controller properties, falling back to the
 * generic DTO type and the generic voucher service. The view name and the control dictionary tell
 * the base page which view to render and which controls it contains.
 */
using Ufida.T.BAP.Web.Base;
using System;
using System.Collections.Generic;
using System.Reflection;
using Smart.Message;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.Message;
using Ufida.T.EAP.Message;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.Aop;
using Newtonsoft.Json;


namespace Lanmeria.EAP.RWS.UIP.BAPView
{
    /// <summary>
    /// 单据页面容器
    /// </summary>
    [AjaxPro.AjaxNamespace("Voucher")]
    public class Voucher : TongPage
    {
        //使用Page Load 模式生成控件
        protected override void Page_PreLoad()
        {
            // These styles are set before the controls are added to the page.
            voucherContainer.Style.Add("padding-left", "24px");
            voucherContainer.Style.Add("position", "relative");
            voucherContainer.Style.Add("height", "93%");
            voucherContainer.Style.Add("width", "98%");
            voucherContainer.Attributes["class"] = "t-v-line";

            advi.Attributes["class"] = "t-advi";
            advi.Style.Add("color", "#666");
            // The markup is assigned as literal inner HTML, and its click handlers call the
            // page-script functions adviClick and adviCloseClick.
            advi.InnerHtml = "<span id=\"advilaba\" class=\"ticon  ticon-tuisong\"></span><a id=\"advihref\" runat=\"server\" href=\"\" target=\"_blank\" onclick=\" return adviClick();\" style=\"color: red; font-size: 12px; padding: 10px 4px 6px 20px; display:inline-block;\"></a><span id=\"adviclose\" runat=\"server\"  class=\"ticon  ticon-close\" onclick=\"return adviCloseClick();\"></span>";

            // Adds the three controls in this order, the same ones listed in CollectControls.
            AddControls(voucherContainer, onlineTips, advi);
        }

        //使用Page Load 模式生成控件
        //控件与静态内容在此次生成，context对象为业务到此次的处理结果
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only on the first request, the "t-v-line" class set in Page_PreLoad is cleared when
            // sysId is PR, mId is ST3007 or LatestBalance, or isLineStyle is "false". Comparisons
            // are exact and case-sensitive.
            if (!Page.IsPostBack)
            {
                string sysId = Request.QueryString["sysId"];
                string mid = Request.QueryString["mId"];
                string isLineStyle = Request.QueryString["isLineStyle"];
                //pr 期初也是线性的
                if (sysId == "PR" || mid == "ST3007" || mid == "LatestBalance" || isLineStyle == "false")
                {
                    voucherContainer.Attributes["class"] = "";
                }
            }
        }

        private Type GetDTOType(ControllerContext ctx)
        {
            // Reads the controller's "DTOType" value and resolves it to a Type. A null result
            // triggers the fallback in GetDefaultController.
            string dtoType = GetControllerPropValue(ctx, "DTOType");
            return GetTypeByName(dtoType);
        }

        private Type GetSrvType(ControllerContext ctx)
        {
            string srvType = GetControllerPropValue(ctx, "SrvType");
            return GetTypeByName(srvType);
        }
        //返回控制器
        protected override IController GetDefaultController(ControllerContext ctx)
        {
            // The DTO type is resolved first, because the fallback service type is built from it.
            Type dtoType = GetDTOType(ctx);
            if (dtoType == null)
            {
                // An assembly-qualified name, so Type.GetType can find the type outside the
                // current assembly.
                dtoType = Type.GetType("Ufida.T.EAP.Domains.DTO,Ufida.T.EAP.DataStruct");
            }
            Assembly baseAssembly = Assembly.Load("Ufida.T.BAP.Base");
            Assembly webAssembly = Assembly.Load("Ufida.T.BAP.Web_RWS");
            Type srvType = GetSrvType(ctx);
            if (srvType == null)
            {
                // "`1" is the CLR name of a generic type with one type parameter. dtoType is
                // supplied as its type argument.
                srvType = GetGenericType(baseAssembly, "Ufida.T.BAP.Base.IVoucherService`1", dtoType);
            }
            // A type with two type parameters, given the service type first and the DTO type
            // second.
            Type controllerType = GetGenericType(webAssembly, "Ufida.T.BAP.Web.Voucher.VoucherEdit.DefaultVoucherController`2", srvType, dtoType);
            // Instantiated by the constructed type's full name. A result that does not implement
            // IController becomes null.
            return webAssembly.CreateInstance(controllerType.FullName) as IController;
        }

        protected override string ViewName
        {
            get { return "voucherView"; }
        }

        /// <summary>
        /// The keys match the control IDs and name the same instances that Page_PreLoad added.
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>()
            {
                    {"voucherContainer",voucherContainer},
                    {"onlineTips",onlineTips},
                    { "advi",advi}
            };
        }
        //如果不喜欢LoadView方式的渲染，可以自己new控件
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        /// <summary>
        /// View state is turned off, so the tips content is not kept across postbacks.
        /// </summary>
        private readonly PlaceHolder onlineTips = new PlaceHolder() { ID = "onlineTips", EnableViewState = false };//在线用户提示
        private readonly HtmlGenericControl advi = new HtmlGenericControl("div") { ID = "advi" };
    }
}
