/*
 * Lets the user pick an income item in a dialog. A reference combo box bound to IncomeDTO lists
 * only the rows its drop-down filter allows; OK runs the client Validate() and Cancel closes the
 * window. Page_Load turns off caching of the response and shows or hides the combo's add feature.
 * It does this by whether the current user holds the Add right on function AA3001. It then
 * registers the page for Ajax and sets the buttons' localized texts and tooltips.
 */
using System;
namespace Lanmeria.EAP.RWS.UIP.BaseInfo.DR.Member
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Privilege;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.EAP.WebController;
    using Ufida.T.EAP.WebControls;

    [AjaxNamespace("IncomeItem")]
    public class IncomeItem : PageAspx
    {
        /// <summary>
        /// AllowAdd and RefAddButtonVisible set here are replaced in Page_Load by the user's
        /// rights. DropDownWhere keeps only rows with disabled = 0 and IsEndNode = 1.
        /// DropDownPanelID names the ddcListSpreadLevel grid below.
        /// </summary>
        private readonly RefComboBox refTxtBoxSrc = new RefComboBox
        {
            ID = "refTxtBoxSrc",
            RefAddPage = "../BAPView/BaseInfoCard.aspx?pId=baseInfoCardView&sysId=aafi&mId=aa3001#410:450",
            Width = Unit.Pixel(189),
            RefPage = "../CommonPage/RefPage.aspx",
            RefDataSource = "BaseRefIncomeDTO",
            RefObject = "IncomeDTO",
            AutoLoadData = true,
            RefCategoryTreeVisible = true,
            RefShowField = "Name",
            ShowRefButton = true,
            ShowComboButton = false,
            DropDownPanelID = "ddcListSpreadLevel",
            DropDownStyle = EnumDropDownStyle.None,
            ControlType = "RefComboBox",
            AllowAdd = true,
            RefAddButtonVisible = true,
            AllowEdit = true,
            AllowInput = true,
            AllowColumnSet = false,
            DropDownWhere = "IncomeDTO.disabled = 0 and IncomeDTO.IsEndNode=1",
        };

        /// <summary>
        /// Both buttons' client handlers end with return false, so neither click posts the page
        /// back.
        /// </summary>
        private readonly Button btnOK = new Button
        {
            ID = "btnOK",
            Width = Unit.Pixel(60),
            AccessKey = "o",
            OnClientClick = "javascript:Validate();return false;",
            CssClass = "btn_normal"
        };

        private readonly Button btnCancel = new Button
        {
            ID = "btnCancel",
            Width = Unit.Pixel(60),
            AccessKey = "c",
            OnClientClick = "javascript:window.close();return false;",
            CssClass = "btn_normal"
        };

        /// <summary>
        /// The grid named by the combo box's DropDownPanelID, with its add, edit and find buttons
        /// turned off.
        /// </summary>
        private readonly DropDownGrid ddcListSpreadLevel = new DropDownGrid
        {
            ID = "ddcListSpreadLevel",
            ShowAddButton = false,
            ShowEditButton = false,
            ShowFindButton = false,
            AutoHover = false,
            Height = Unit.Pixel(192),
            Width = Unit.Pixel(1)
        };

        protected override void Page_PreLoad()
        {
            this.AddControls(refTxtBoxSrc);
            this.AddControls(btnOK);
            this.AddControls(btnCancel);
            this.AddControls(ddcListSpreadLevel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //不缓存页面
            Response.Buffer = true;
            // Expiry dates one day in the past plus Expires = 0 mark the response as already
            // expired, so it is not reused from cache. Clear discards any output buffered so far.
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.Clear();


            var holdFunctionAuthService = ServiceFactory.getService() as IHoldFunctionAuthService;
            UserDTO currentUser = new ServiceFactory().GetService<IUserService>().GetCurrentUser();
            // The check uses the current user's ID as a string, function AA3001 and operation Add.
            // Both add flags follow the result together, so the button and the add feature are
            // always on or off as a pair.
            if (holdFunctionAuthService.IsHasAuth(currentUser.ID.ToString(), "AA3001", "Add"))
            {
                refTxtBoxSrc.RefAddButtonVisible = true;
                refTxtBoxSrc.AllowAdd = true;
            }
            else
            {
                refTxtBoxSrc.RefAddButtonVisible = false;
                refTxtBoxSrc.AllowAdd = false;
            }

            AjaxHelper.Register(this);

            IntToolTip();
        }
        private void IntToolTip()
        {
            // Each resource is read with ToString and no null check, so any missing key throws.
            btnOK.ToolTip = GetGlobalResourceObject("AA", "ClientTip_Common_016").ToString();
            btnOK.Text = GetGlobalResourceObject("AA", "ClientTip_Common_Affirmance").ToString();
            btnCancel.ToolTip = GetGlobalResourceObject("AA", "ClientTip_Common_017").ToString();
            btnCancel.Text = GetGlobalResourceObject("AA", "ClientTip_Common_Cancel").ToString();
        }
    }
}
