/*
 * Provides the second wizard step, a search-scheme panel, and chooses the controller that serves
 * it. The constructor configures a SimpleSearchControl bound to a named search scheme. Pre-load
 * adds that control to the page, and CollectControls exposes it under the key "ss_Control".
 * GetControllerContext resolves the subsystem and module configuration from the sysId and mId
 * query values, then checks navId before using it in an XPath lookup against navigator.xml.
 * GetController picks the controller configuration, either by cId or by matching ViewName, and
 * then creates one of two controller classes depending on mId.
 */
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Config;
using Ufida.T.EAP.SearchControl;
using Ufida.T.SM.FC.UIP;
using System;
using System.Web;
using System.Xml;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.QueryExt.DTO;
using System.Drawing;
using System.Collections.Generic;
using Ufida.T.BAP.Web.Navigator;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.FcWizard
{
    // 类 FcWizardStep2 的摘要说明。
    public class FcWizardStep2 : NavigatorStepPage
    {
        /// <summary>
        /// Built once in the constructor so that Page_PreLoad and CollectControls both work on the
        /// same instance.
        /// </summary>
        private readonly SimpleSearchControl ss_Control;

        public FcWizardStep2()
        {
            SimpleSearchControl ssControl = new SimpleSearchControl()
            {
                ID = "ss_Control"
            }; 
            ssControl.Align = HorizontalAlign.Center;
            ssControl.BackColor = ColorTranslator.FromHtml("#f9f9f9");
            ssControl.CssClass = "padding-left:5px; padding-right:5px; padding-top:5px; padding-bottom:5px;";
            ssControl.Height = new Unit("410px");
            ssControl.SearchStyle = SearchStyle.搜索方案;
            // The search scheme is looked up by this name, so the filter fields shown depend on
            // how that scheme is defined, not on this class.
            ssControl.SearchName = "FC_DocSourceVoucherPropertyFilter";
            ssControl.Visible = true;
            ssControl.LayoutColumns = 2;
            ssControl.LayoutStyle = ItemLayoutStyle.靠右对齐;
            ss_Control = ssControl;
        }

        protected override void Page_PreLoad()
        {
            AddControls(ss_Control);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected override Dictionary<string, Control> CollectControls()
        {   
            return new Dictionary<string, Control>() { { "ss_Control", ss_Control } };
        }

        /// <summary>
        /// GetController compares this name against each ControllerElement.ViewName when no cId is
        /// given. GetSubsystemSectionByDB also receives it.
        /// </summary>
        protected override string ViewName
        {

            get
            {
                return "voucherSearchView";
            }
        }

        protected override ControllerContext GetControllerContext()
        {
            XmlDocument doc = new XmlDocument();
            string pId = Request.QueryString["pId"];
            string sysId = Request.QueryString["sysId"];
            string mid = Request.QueryString["mId"];
            SubsystemsSection sec;
            // With a sysId, the section is loaded per subsystem, module and view. Otherwise the
            // default section is used, and sysId is still used as the indexer key below.
            if (!string.IsNullOrEmpty(sysId))
            {
                sec = WebConfig.GetSubsystemSectionByDB(sysId, mid, ViewName);
            }
            else
            {
                sec = WebConfig.GetSubsystemSection();
            }
            // Both indexers use sysId and mid straight from the query string. GetController later
            // reads this module's Controllers through ctx.ConfigModule.
            ModuleElement module = sec.Subsystems[sysId].Modules[mid];
            ControllerContext ctx = new ControllerContext()
            {
                View = this,
                ConfigSubsystem = sec.Subsystems[sysId],
                ConfigSubsystemsSection = sec,
                ConfigModule = module,
                ConfigPage = null,
                ConfigPagesSection = null
            };
            // navId is concatenated into an XPath expression below. An empty value, or one that
            // IsHasSpecialChar flags, is therefore rejected with an exception before any query is
            // built.
            string nav = Request.QueryString["navId"];
            if (string.IsNullOrEmpty(nav))
            {
                throw new Exception("没有找到navId");
            }
            else
            {
                if (NavigatorStepHelper.IsHasSpecialChar(nav))
                {
                    throw new Exception(string.Format("navId传递的值={0}中包含非法字符,不允许进行xpath查询", nav));
                }
            }

            // curStep must be present and numeric, because int.Parse throws otherwise. It indexes
            // the navigator element's child nodes, so curStep = 1 reads the second step node.
            int curStep = int.Parse(Request.QueryString["curStep"]);
            doc.Load(Server.MapPath("~/navigator.xml"));
            // For navId=abc the query is navigators/navigator[@name='abc'], which selects the
            // navigator element whose name attribute matches.
            XmlNode docNode = doc.SelectSingleNode("navigators/navigator[@name='" + nav + "']");
            // The step node and its type attribute are read only when Type is empty. A missing
            // navigator, step node or attribute therefore raises an exception only on this path.
            if (string.IsNullOrEmpty(this.Type))
            {
                //通过step的type属性来查看当前的step
                string curStepType = docNode.ChildNodes[curStep].Attributes["type"].Value;
            }
            return ctx;
        }

        protected override IController GetController(ControllerContext ctx)
        {
            ModuleElement module = ctx.ConfigModule;
            SubsystemElement subsyste = ctx.ConfigSubsystem;
            IController ctl = null;
            string cId = Request.QueryString["cId"];
            // An explicit cId picks the controller configuration by key. Otherwise the first
            // controller whose ViewName equals "voucherSearchView" is used, and if none matches,
            // ConfigController keeps its previous value.
            if (!string.IsNullOrEmpty(cId))
            {
                ctx.ConfigController = module.Controllers[cId];
            }
            else
            {
                foreach (ControllerElement item in module.Controllers)
                {
                    if (item.ViewName == this.ViewName)
                    {
                        ctx.ConfigController = item;
                        break;
                    }
                }
            }

            // The controller class depends only on mId. SYS2163 gets the common controller; every
            // other value, including a missing mId, gets the carry-forward controller.
            if (Request.QueryString["mId"] == "SYS2163")
            {
                ctl = new FcWizardStep2CommonController();
            }
            else
            {
                ctl = new FcWizardStep2CarryforwardController();
            }

            if (ctl == null)
            {
                throw new Exception("没有找到可以实例的类型或者控制器没有实现IController接口");
            }
            return ctl;
        }
    }
}
