/*
 * Builds a two-tab invitation page: one tab and grid for users and one for employees, each grid
 * listing names, an editable mobile number and an invite link. Page_PreLoad assembles the tab
 * strip, the multi-page and both grids. On the first request Page_Load syncs bind state, defines
 * the grid columns and picks the starting tab. After that the client calls the Ajax methods to
 * reload either grid's table or to send invitations, and both table loads run SyncData first. Data
 * retrieval, the connection check and the sending itself come from the inherited page base.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using AjaxPro;
using Ufida.T.EAP.Privilege.DTO;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.DataStruct.Context;
using System.Drawing;
using Ufida.T.EAP.GZQ.UIP;
using Ufida.T.EAP.DataStruct;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("SendInvitation")]
    public class SendInvitation : Ufida.T.EAP.GZQ.UIP.SendInvitationPageBase
    {
        /// <summary>
        /// MultiPageID must stay equal to the ID given to RadMultiPage1 below, because that is what
        /// links each tab to a page view; a tab change runs the client function tabSelectedHandler.
        /// </summary>
        TabStrip RadTabStrip1 = new TabStrip
        {
            ID = "RadTabStrip1",
            Skin = "Ufida",
            MultiPageID = "RadMultiPage1",
            SelectedIndex = 0,
            Align = TabStripAlign.Left,
            Width = Unit.Parse("100%"),
            Height = Unit.Parse("100%"),
            BorderWidth = Unit.Parse("0px"),
            BackColor = ColorTranslator.FromHtml("#f9f9f9"),
            OnClientTabSelected = "tabSelectedHandler",
            MustRenderHtml = true
        };
        MultiPage RadMultiPage1 = new MultiPage
        {
            ID = "RadMultiPage1",
            SelectedIndex = 0,
            BackColor = ColorTranslator.FromHtml("#f9f9f9")
        };
        Tab tabUser = new Tab
        {
            ID = "tabUser",
            Text = "邀请T+用户",
            Width = Unit.Parse("110px"),
            Value = "tabUser"
        };
        Tab tabPerson = new Tab
        {
            ID = "tabPerson",
            Text = "邀请员工",
            Width = Unit.Parse("110px"),
            Value = "tabPerson"
        };
        PageView Pageview1 = new PageView
        {
            ID = "Pageview1",
            Width = Unit.Parse("98%"),
            Height = Unit.Parse("98%")
        };
        PageView Pageview2 = new PageView
        {
            ID = "Pageview2",
            Width = Unit.Parse("98%"),
            Height = Unit.Parse("98%")
        };

        /// <summary>
        /// Has the same settings as gridInvitationPerson. ReadOnly false at grid level is what lets
        /// the mobile text-box column be edited, since each remaining visible column sets ReadOnly
        /// on itself.
        /// </summary>
        TongGrid gridInvitation = new TongGrid
        {
            ID = "gridInvitation",
            ReadOnly = false,
            AutoGenerateColumns = false,
            RowHeight = Unit.Parse("40px"),
            EmptyRowCount = 1,
        };

        TongGrid gridInvitationPerson = new TongGrid
        {
            ID = "gridInvitationPerson",
            ReadOnly = false,
            AutoGenerateColumns = false,
            RowHeight = Unit.Parse("40px"),
            EmptyRowCount = 1
        };

        protected override void Page_PreLoad()
        {
            // With autopostback off, switching tabs does not post the page back, so tab changes
            // are handled on the client.
            RadTabStrip1.Attributes["autopostback"] = "false";
            // The add order fixes the indexes: tabUser is Tabs[0] and tabPerson is Tabs[1],
            // matching Pageview1 and Pageview2 at PageViews 0 and 1. Page_Load selects the
            // starting tab by these indexes.
            RadTabStrip1.Tabs.Add(tabUser);
            RadTabStrip1.Tabs.Add(tabPerson);
            AddControls(new Control[] { RadTabStrip1 });

            this.RadMultiPage1.Attributes["renderselectedpageonly"] = "true";
            this.RadMultiPage1.AddStyle("overflow:hidden");
            this.RadMultiPage1.PageViews.Add(this.Pageview1);
            this.RadMultiPage1.PageViews.Add(this.Pageview2);
            AddControls(new Control[] { this.RadMultiPage1 });

            AddControls(new Control[] { gridInvitation });
            AddControls(new Control[] { gridInvitationPerson });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #region tab组件对应功能代码

        protected void Page_Load(object sender, EventArgs e)
        {
            // Ajax registration runs on every request, postbacks included, while the sync, grid
            // setup and tab choice below run only on the first request.
            Utility_RWS.RegisterTypeForAjax(typeof(SendInvitation));
            if (!IsPostBack)
            {
                // The sync comes before grid setup. The grids get only their columns here; no rows
                // are bound in this method.
                SyncData();
                this.InitTongGrid();
                StatisticHelper.RecordPageOpen("00580028581000");
                this.InitPersonTongGrid();
                // The page starts on the user tab. A query string of tabValue=tabPerson moves both
                // the tab and the page view to index 1; any other value, or none, keeps index 0.
                RadTabStrip1.Tabs[0].Selected = true;
                RadMultiPage1.SelectedIndex = 0;
                //选中状态
                if (!string.IsNullOrEmpty(Request.QueryString["tabValue"]) && Request.QueryString["tabValue"] == "tabPerson")
                {
                    RadTabStrip1.Tabs[1].Selected = true;
                    RadMultiPage1.SelectedIndex = 1;
                }
            }
        }
        #endregion

        private void InitTongGrid()
        {
            // Clearing first means a second call rebuilds the column set instead of appending
            // duplicate columns.
            gridInvitation.Columns.Clear();
            gridInvitation.RowHeaderVisible = true;

            TongColumn column = new TongColumn("ID", "序号");
            column.Visible = false;
            gridInvitation.Columns.Add(column);

            gridInvitation.ShowRowCheckBox = true;

            TongColumn username = new TongColumn("username", "用户姓名");
            username.ReadOnly = true;
            username.Width = Unit.Parse("175");
            username.HorizontalAlign = HorizontalAlign.Center;
            gridInvitation.Columns.Add(username);

            TongColumn useraccount = new TongColumn("useraccount", "用户账号");
            useraccount.ReadOnly = true;
            useraccount.Width = Unit.Parse("175");
            useraccount.HorizontalAlign = HorizontalAlign.Center;
            gridInvitation.Columns.Add(useraccount);

            TongColumn usergroup = new TongColumn("usergroup", "所属用户组");
            usergroup.ReadOnly = true;
            usergroup.Width = Unit.Parse("150");
            usergroup.HorizontalAlign = HorizontalAlign.Center;
            gridInvitation.Columns.Add(usergroup);

            // This is the only editable column: a text box in Mobile format, whose edits raise the
            // grid's onMobileChanged handler set further down.
            TextBoxColumn usermobile = new TextBoxColumn("usermobile", "手机号");
            usermobile.Format = "Mobile";
            usermobile.Width = Unit.Parse("180");
            //单元格修改友好性提示
            usermobile.UserPrompt = "错误提示语";
            usermobile.HorizontalAlign = HorizontalAlign.Center;
            gridInvitation.Columns.Add(usermobile);

            // Each row's invite link calls the client function singleInvite; the person grid uses
            // the same function.
            LinkColumn flag = new LinkColumn("flag", "状态");
            //link设置
            flag.LinkText = "邀请";
            flag.OnClientClick = "singleInvite";
            flag.Width = Unit.Parse("100");
            gridInvitation.Columns.Add(flag);

            // The user id is kept in each row but is hidden and has zero width.
            TongColumn userid = new TongColumn("userid", "用户Id");
            userid.Visible = false;
            userid.ReadOnly = true;
            userid.Width = Unit.Parse("0");
            userid.HorizontalAlign = HorizontalAlign.Center;
            gridInvitation.Columns.Add(userid);

            // The value-change and row-click handlers are shared with the person grid. Only the
            // row-select handler differs: onRowSelect here, onRowSelect_Person there.
            gridInvitation.OnValueChange = "onMobileChanged";
            gridInvitation.OnRowClick = "rowClick";

            gridInvitation.Attributes.Add("OnRowSelect", "onRowSelect");
            gridInvitation.Width = Unit.Parse("900");
        }

        /// <summary>
        /// Mirrors InitTongGrid for employees. A department column replaces the account and group
        /// columns, the grid is 850 wide instead of 900, the link column is 150 wide instead of
        /// 100, and rows select through onRowSelect_Person.
        /// </summary>
        private void InitPersonTongGrid()
        {
            gridInvitationPerson.Columns.Clear();
            gridInvitationPerson.RowHeaderVisible = true;

            TongColumn column = new TongColumn("ID", "序号");
            column.Visible = false;
            gridInvitationPerson.Columns.Add(column);

            gridInvitationPerson.ShowRowCheckBox = true;

            TongColumn username = new TongColumn("username", "员工姓名");
            username.ReadOnly = true;
            username.Width = Unit.Parse("175");
            username.HorizontalAlign = HorizontalAlign.Center;
            gridInvitationPerson.Columns.Add(username);

            // The local variable named useraccount here holds the department column.
            TongColumn useraccount = new TongColumn("department", "员工部门");
            useraccount.ReadOnly = true;
            useraccount.Width = Unit.Parse("175");
            useraccount.HorizontalAlign = HorizontalAlign.Center;
            gridInvitationPerson.Columns.Add(useraccount);

            TextBoxColumn usermobile = new TextBoxColumn("usermobile", "手机号");
            usermobile.Format = "Mobile";
            usermobile.Width = Unit.Parse("180");
            //单元格修改友好性提示
            usermobile.UserPrompt = "错误提示语";
            usermobile.HorizontalAlign = HorizontalAlign.Center;
            gridInvitationPerson.Columns.Add(usermobile);

            LinkColumn flag = new LinkColumn("flag", "状态");
            //link设置
            flag.LinkText = "邀请";
            flag.OnClientClick = "singleInvite";
            flag.Width = Unit.Parse("150");
            gridInvitationPerson.Columns.Add(flag);

            TongColumn userid = new TongColumn("userid", "用户Id");
            userid.Visible = false;
            userid.ReadOnly = true;
            userid.Width = Unit.Parse("0");
            userid.HorizontalAlign = HorizontalAlign.Center;
            gridInvitationPerson.Columns.Add(userid);

            gridInvitationPerson.OnValueChange = "onMobileChanged";
            gridInvitationPerson.OnRowClick = "rowClick";

            gridInvitationPerson.Attributes.Add("OnRowSelect", "onRowSelect_Person");
            gridInvitationPerson.Width = Unit.Parse("850");
        }


        /// <summary>
        /// Runs SyncData on every call, so each client reload costs two service fetches plus a sync
        /// request before GetDataSource builds the table.
        /// </summary>
        [AjaxMethod]
        public DataTable AjaxGetDataSource()
        {
            SyncData();
            var data = GetDataSource();
            return data;
        }


        /// <summary>
        /// Follows the same sync-then-read order as AjaxGetDataSource, but the table comes from
        /// GetPersonDataSource.
        /// </summary>
        [AjaxMethod]
        public DataTable AjaxGetPersonDataSource()
        {
            SyncData();
            var data = GetPersonDataSource();
            return data;
        }

        /// <summary>
        /// 邀请事件
        /// </summary>
        /// <param name="users"></param>
        /// <param name="sendType"></param>
        /// <param name="isPerson"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string AjaxSendInvitation(List<UserDTO> users, int sendType, bool isPerson)
        {
            // If the connection check fails, the method throws with a localized network-error
            // message, and nothing is recorded or sent.
            if (!CheckConnection())
            {
                throw new Exception(ResourceHelper.GetResourceValue("Cloud", "Cloud_WebNetError"));
            }

            // Picks one of four action codes from sendType and isPerson. A sendType other than 0
            // or 1 records nothing, but the invitations are still sent.
            if (sendType == 0)
            {
                if (isPerson)
                {
                    StatisticHelper.RecordAction("00580028580003");
                }
                else
                {
                    StatisticHelper.RecordAction("00580028580001");
                }
            }
            else if (sendType == 1)
            {
                if (isPerson)
                {
                    StatisticHelper.RecordAction("00580028580004");
                }
                else
                {
                    StatisticHelper.RecordAction("00580028580002");
                }
            }
            Invitation(users, isPerson);
            // Success always returns an empty string; the only failure path shown here is the
            // exception thrown above.
            return String.Empty;
        }

        private void SyncData()
        {
            // Collects the DTOs for all users, appends those for all persons to the same list, and
            // hands the combined list with the current user's data source to the async service's
            // SyncBindStateAndIdentifys.
            var service = Ufida.T.EAP.Aop.ServiceFactory.getService() as Lanmeria.TP.EAP.Cloud.Interface.ICollaborationAppService;
            var appUsers = service.GetDTOsByAllTUserId();
            appUsers.AddRange(service.GetDTOsByAllPersonId());
            (Ufida.T.EAP.Aop.ServiceFactory.getAyncService(null) as Lanmeria.TP.EAP.Cloud.Interface.ICollaborationAppService).SyncBindStateAndIdentifys(TPContext.Current.User.DataSource, appUsers, 0);
        }
    }
}
