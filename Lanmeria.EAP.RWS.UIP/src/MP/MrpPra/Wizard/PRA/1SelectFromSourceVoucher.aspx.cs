/*
 * Wizard step page that shows two labelled choices and a hidden explanation span, and leaves the
 * step's logic to the navigator controller behind the base page. Page_PreLoad styles the three
 * controls and adds them, and CollectControls exposes them under key names. Loading and the AJAX
 * submit both catch failures and turn the return payload into a startup script. The AJAX entry
 * marks the request as a postback and runs the submit overload inside ProcessPostData, which
 * passes in the context for that overload to fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Web.Base;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Web.Config;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Log;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.SharedPage.SM;
using Ufida.T.EAP.Resource;
using Ufida.T.BAP.Messaging.TagDialog;
using Ufida.T.SM.Login.Interface;
using Ufida.T.BAP.Web.Tag;

using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Ufida.T.BAP.Web.Navigator;
using Lanmeria.EAP.TSystem.Core;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.PRA
{
    public partial class _1SelectFromSourceVoucher : NavigatorStepPage
    {
        #region 控件定义
        /// <summary>
        /// Starts hidden; its key in CollectControls is lbExplain, not its ID.
        /// </summary>
        private readonly HtmlGenericControl sp = new HtmlGenericControl(@"span") {ID = @"sp",Visible = false};
        private readonly HtmlGenericControl l1 = new HtmlGenericControl(@"label") {ID = @"l1"};
        private readonly HtmlGenericControl l2 = new HtmlGenericControl(@"label") {ID = @"l2"}; 
        #endregion

        protected override void Page_PreLoad()
        {            
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[]{ sp,});
            // Both labels get a hand cursor and larger text before they are added.
            this.l1.AddStyle(@"cursor:hand;font-size:larger");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[]{ l1,});
            this.l2.AddStyle(@"cursor:hand;font-size:larger");
            AddControls(new global::Lanmeria.EAP.TSystem.Web.UI.Control[] { l2, });
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Builds a new map on every call; each key differs from the control's ID, e.g.
        /// lbFromIntend_SaleOrder maps to the label with ID l1.
        /// </summary>
        protected override Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            return new Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control>
            {
            { @"lbExplain", sp },
            { @"lbFromIntend_SaleOrder", l1 },
            { @"lbFromManufacturerVoucher", l2 }
            };
        }

        /// <summary>
        /// 设置过程控制器属性为页面中的所有控件的可见性结合
        /// </summary>  
        /// 
        public override void LoadRecursive()
        {
            /*裁剪特殊处理（为了不出错误）*/
            string returnURL = "";
            // Any exception from base loading is swallowed, and the script text is then taken from
            // ReturnPayload instead of staying empty.
            try
            {
                base.LoadRecursive();
            }
            catch
            {
                returnURL = ReturnPayload.Data.ToString();
                // Drops the first seven characters (the six-character prefix length plus one),
                // e.g. a payload of /tplus/abc leaves abc; a payload shorter than seven characters
                // throws here.
                returnURL = returnURL.Substring("tplus/".Length + 1);
            }
            // Registered whether or not loading failed; when nothing failed the script is the
            // empty string.
            this.ClientScript.RegisterStartupScript(GetType(), "url", returnURL, true);
            /*裁剪特殊处理（为了不出错误）*/
        }

        #region 重载按钮响应方法
        /***
         * receives a webservice call from the client
         ***/
        [AjaxPro.AjaxMethod()]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext NSubmitButton_Click()
        {
            // Marks the request as a postback before ProcessPostData runs; the lambda ignores the
            // overload's return value because that overload fills the context it is given and
            // returns the same object.
            IsPostBack = true;

            return ProcessPostData(ctx =>
            {
                NSubmitButton_Click(ctx);
            });
        }

        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext NSubmitButton_Click(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            string returnURL = "";
            // Removes the control named by the posted __EVENTTARGET field from the form before the
            // controller's submit runs.
            this.Form.Controls.Remove(FindControl(Request.Form["__EVENTTARGET"]));
            try
            {
                ((Ufida.T.BAP.Web.Navigator.NavigatorStepControllerBase)CurrentController).submitButton_Click();
            }
            catch (Exception e)
            {
                // Only PlatformException is absorbed and turned into a return script; any other
                // exception propagates out of the AJAX call.
                if (e is Ufida.T.EAP.ErrorInfo.PlatformException)
                {
                    returnURL = ReturnPayload.Data.ToString();
                    returnURL = returnURL.Substring("tplus/".Length + 1);
                }
                else
                {
                    throw;
                }
            }
            // Code is set to 0 both on the normal path and after an absorbed PlatformException;
            // Data is read before the url script below is registered.
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            this.ClientScript.RegisterStartupScript(GetType(), "url", returnURL, true);

            return context;

        }
        #endregion
    }
}
