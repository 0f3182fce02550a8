/*
 * Decides which notice to show before a purchase. It checks whether the user has a bound cloud
 * account and, if so, whether the trial allowance is spent. Page_PreLoad adds the hidden field
 * msg. Page_Load then resolves the user name, queries the cloud binding and usage count, and
 * writes any notice into msg's value.
 */
using System;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.GL.Interface.AI;
using Lanmeria.TP.EAP.Cloud.Interface;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI
{
    public class Purchase : PageAspx
    {
        /// <summary>
        /// Page_Load fills this from the current context; it stays null when the context user is
        /// not a UserInfo.
        /// </summary>
        public UserInfo user;
        protected string userName;
        private readonly HiddenField msg = new HiddenField
        {
            ID = "msg"
        };
        protected override void Page_PreLoad()
        {
            #region 生成页面控制

            AddControls(msg
                );

            #endregion 
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        { 
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Set only when no cloud account is bound; in every other case it keeps its previous
        /// value.
        /// </summary>
        public string js1;
        protected void Page_Load(object sender, EventArgs e)
        {
            user = TPContext.Current.User as UserInfo;
            if (user != null)
            {
                userName = user.PersonName;
            }
            else
            {
                // Fallback when no UserInfo is present: the uName query value, URL-decoded, or an
                // empty string when the parameter is missing.
                userName = Page.Request.QueryString["uName"] == null ? string.Empty : Server.UrlDecode(Page.Request.QueryString["uName"]);
            }

            IGLAIVoucherService iface = ServiceFactory.getService<IGLAIVoucherService>();
            // The lookup is skipped for users without a UserInfo, which leaves result null and
            // sends them to the unbound message below.
            var result = user == null ? null : ServiceFactory.getService<IToMBService>().GetCloudInfoByUserID(user.UserID);
            // A binding counts only if the result has both the Token and CompanyId keys and a
            // Token that is neither null nor empty as text. CompanyId's value itself is not
            // checked.
            if(result == null || !result.ContainsKey("Token") || !result.ContainsKey("CompanyId") ||
                result["Token"] == null || string.IsNullOrEmpty(result["Token"].ToString()))
            {
                js1 = "您还未绑定示例云账号，请先登录或注册绑定";
                msg.Value = js1;
            }
            else
            {
                // The usage count is read only for bound accounts. A count of 60 or more, e.g. 60,
                // sets the trial-exhausted notice, while 59 leaves msg untouched.
                if (iface.GetUsedCount(true) >= 60)
                {
                    msg.Value = "试用张数已用完，请购买产品";
                }
            }
            
                
        }
    }
}
