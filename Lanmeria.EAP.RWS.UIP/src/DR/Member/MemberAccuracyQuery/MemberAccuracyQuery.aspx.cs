/*
 * Looks up members by exact code, card number or mobile phone for a client-side query page.
 * Page_PreLoad adds the input labels, text boxes and the read-card, search and add buttons. On the
 * first request, Page_Load registers the AJAX type, sets captions from the ME resources, and shows
 * or hides buttons. Those choices depend on an account option and on the user's function rights,
 * read through GetICAccinformation and GetHoldFunctionAuth. The client then calls GetMemberRes,
 * which returns MemberAccuracyQueryRes rows.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections;
using System.Collections.Generic;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.AA.DR.Interface;
using Ufida.T.AA.DR.DTO;

namespace Lanmeria.EAP.RWS.UIP.DR.Member.MemberAccuracyQuery
{
    [AjaxNamespace("MemberAccuracyQuery")]
    public class MemberAccuracyQuery : PageAspx
    {
        private readonly Label lab_codeno = new Label { ID = "lab_codeno" };

        private readonly TextBox codeno = new TextBox { ID = "codeno", CssClass = "mqTextbox" };

        private readonly Label lab_cardno = new Label { ID = "lab_cardno" };

        private readonly TextBox cardno = new TextBox { ID = "cardno", CssClass = "mqTextbox" };

        private readonly Label lab_cellphoneno = new Label { ID = "lab_cellphoneno" };

        private readonly TextBox cellphone = new TextBox { ID = "cellphone", CssClass = "mqTextbox" };

        /// <summary>
        /// UseSubmitBehavior false and an OnClientClick returning the script's result let client
        /// script decide whether a postback happens.
        /// </summary>
        private readonly Button btnReadCard = new Button { ID = "btnReadCard", CssClass = "btn_normal", AccessKey = "B", OnClientClick = "return ReadCard();", UseSubmitBehavior = false };

        private readonly Button btnSearch = new Button { ID = "btnSearch", CssClass = "btn_normal", AccessKey = "K", OnClientClick = "return MemberQuery();", UseSubmitBehavior = false };

        private readonly Button btnAdd = new Button { ID = "btnAdd", CssClass = "btn_normal", AccessKey = "N", OnClientClick = "return MemberAdd();", UseSubmitBehavior = false };




        protected override void Page_PreLoad()
        {
            #region  输入条件
            AddControls(new Control[] { lab_codeno });
            AddControls(new Control[] { codeno });
            AddControls(new Control[] { lab_cardno });
            AddControls(new Control[] { cardno });
            AddControls(new Control[] { lab_cellphoneno });
            AddControls(new Control[] { cellphone });
            #endregion
            #region 控件注册
            AddControls(new Control[] { btnReadCard });
            AddControls(new Control[] { btnSearch });
            AddControls(new Control[] { btnAdd });
            #endregion
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Captions, visibility and AJAX registration are set only on the first request, so
            // postbacks rely on the controls keeping that state.
            if (!Page.IsPostBack)
            {
                //注册ajax
                Utility_RWS.RegisterTypeForAjax(this.GetType());

                lab_codeno.Text = GetGlobalResourceObject("ME","ME_MemberAccuracyQuery_codeno").ToString();
                lab_cardno.Text = GetGlobalResourceObject("ME", "ME_MemberAccuracyQuery_cardno").ToString();
                lab_cellphoneno.Text = GetGlobalResourceObject("ME", "ME_MemberAccuracyQuery_cellphone").ToString();

                btnSearch.Text = GetGlobalResourceObject("ME", "ME_MemberAccuracyQuery_Query").ToString();
                btnSearch.ToolTip = GetGlobalResourceObject("ME", "ME_MemberAccuracyQuery_Query").ToString() + "(Alt+K)";
                btnAdd.Text = GetGlobalResourceObject("ME", "ME_MemberAccuracyQuery_Add").ToString();
                btnAdd.ToolTip = GetGlobalResourceObject("ME", "ME_MemberAccuracyQuery_Add").ToString() + "(Alt+N)";
                btnReadCard.Text = GetGlobalResourceObject("ME", "ME_MemberAccuracyQuery_ReadCard").ToString();
                btnReadCard.ToolTip = GetGlobalResourceObject("ME", "ME_MemberAccuracyQuery_ReadCard").ToString() + "(Alt+B)";

                // The read-card button is shown only when the RE ICCardServer option is exactly 1.
                // A missing option gives an empty string, which hides it.
                if (GetICAccinformation("RE", "ICCardServer") == "1")
                {               
                   btnReadCard.Visible = true;
                }
                else
                {
                    btnReadCard.Visible = false;
                }

                // Search and add rights are checked under separate menu codes, so a user may see
                // either button without the other.
                bool MemberSelectAuth = GetHoldFunctionAuth("ME06", "AccuracyQuery");
                bool MemberAddAuth = GetHoldFunctionAuth("aa1060", "Add");
                if (!MemberSelectAuth)
                {
                    btnSearch.Visible = false;
                }
                if (!MemberAddAuth)
                {
                    btnAdd.Visible = false;
                }
            }
        }

        #region 业务响应方法
        /// <summary>
        /// Every non-empty input adds one exact-match condition, with quotes doubled, and the
        /// conditions are joined with and. For example, codeno M01 and cellphone 555 give
        /// code='M01' and mobilephone='555'.
        /// </summary>
        [AjaxMethod]
        public List<MemberAccuracyQueryRes> GetMemberRes(string codeno, string cardno, string cellphone)
        {
            List<MemberAccuracyQueryRes> MemberAccuracyQueryResList = new List<MemberAccuracyQueryRes>();
            List<string> where = new List<string>();
            IMember service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMember;
            if (!string.IsNullOrEmpty(codeno))
            {
                where.Add(" code='" + codeno.Replace("'", "''") + "' ");
            }

            if (!string.IsNullOrEmpty(cardno))
            {
                where.Add(" cardcode='" + cardno.Replace("'", "''") + "' ");
            }
            if (!string.IsNullOrEmpty(cellphone))
            {
                where.Add(" mobilephone='" + cellphone.Replace("'", "''") + "' ");
            }

            // With all three inputs empty, the service is never queried and an empty list is
            // returned.
            if (where.Count != 0)
            {
                IList list = service.FindList("ID,name,code,cardcode", string.Join(" and ", where.ToArray()));
                if (list != null && list.Count != 0)
                {
                    // Each returned MemberDTO becomes one result whose ID is turned into a string.
                    // A null or empty result list returns an empty list.
                    if (list.Count == 1)
                    {
                        MemberDTO dto = list[0] as MemberDTO;
                        MemberAccuracyQueryRes MemberAccuracyQuery = new MemberAccuracyQueryRes();
                        MemberAccuracyQuery.Id = dto.ID.ToString();
                        MemberAccuracyQuery.Name = dto.Name;
                        MemberAccuracyQuery.Code = dto.Code;
                        MemberAccuracyQuery.Cardcode = dto.CardCode;
                        MemberAccuracyQueryResList.Add(MemberAccuracyQuery);
                    }
                    else
                    {
                        foreach (var obj in list)
                        {
                            MemberDTO dto = obj as MemberDTO;
                            MemberAccuracyQueryRes MemberAccuracyQuery = new MemberAccuracyQueryRes();
                            MemberAccuracyQuery.Id = dto.ID.ToString();
                            MemberAccuracyQuery.Name = dto.Name;
                            MemberAccuracyQuery.Code = dto.Code;
                            MemberAccuracyQuery.Cardcode = dto.CardCode;
                            MemberAccuracyQueryResList.Add(MemberAccuracyQuery);
                        }
                    }
                }
            }
            return MemberAccuracyQueryResList;
        }
        /// <summary>
        /// 判断是否有当前菜单和功能名称对应的权限
        /// </summary>
        /// <param name="menucode"></param>
        /// <param name="functionName"></param>
        [AjaxMethod]
        public bool GetHoldFunctionAuth(string menucode, string functionName) {
            // An empty user ID returns false without asking the service.
            IHoldFunctionAuthService service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IHoldFunctionAuthService;
            bool hasAuth = false;
            string UserId = Ufida.T.BAP.Base.BusinessContext.Current.UserInfo.UserID;
            if (!string.IsNullOrEmpty(UserId))
            {
                hasAuth = service.IsHasAuth(UserId, menucode, functionName);
            }
            return hasAuth;
        }

        /// <summary>
        /// 获取账套设置信息
        /// </summary>
        /// <param name="sysID"></param>
        /// <param name="name"></param>
        [AjaxMethod]
        public string GetICAccinformation(string sysID, string name)
        {
            // A null AccInformationDTO gives an empty string, so callers compare against literal
            // values such as 1.
            IAccountOptionService srv = (Ufida.T.EAP.Aop.ServiceFactory.getService()) as IAccountOptionService;
            AccInformationDTO accInfo = srv.GetAccountInfo(sysID, name);
            if (accInfo != null)
                return accInfo.Value;
            else
                return string.Empty;
        }
        #endregion
    }

    /// <summary>
    /// The AJAX response item returned to the client. Id holds the member ID as a string, and
    /// Cardcode holds the card code.
    /// </summary>
    public class MemberAccuracyQueryRes
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Cardcode { get; set; }
    }
}
