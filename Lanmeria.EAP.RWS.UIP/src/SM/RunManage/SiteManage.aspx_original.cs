/*
 * Builds an administrator page with two read-only grids and buttons. The first grid shows licensed
 * modules with their site counts; the second lists the sessions currently logged in, with how long
 * each has been online. The constructor creates the controls and Page_PreLoad defines the grid
 * columns and button captions. Page_Load fills both grids on the first request only. After that,
 * the AJAX methods Button1_Click and DeleteUser handle refreshing the grids and clearing one
 * online session. Both AJAX methods re-check that the caller is logged in and is an administrator.
 */
using System;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.Cache;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Smart.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.EAP.DataStruct.Context;
using System.Data;
using Ufida.T.SM.Interface;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.Utils;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.SM.Login.DTO;
using Ufida.T.SM.UIP;
using Ufida.T.SM.Login.Interface;
using Ufida.T.SM.Login.UIP;
using Ufida.T.EAP.Mutex.Interface; 
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.Utils.RWS;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.ErrorInfo;

namespace Lanmeria.EAP.RWS.UIP.SM.RunManage
{
    /// <summary>
    /// The AjaxNamespace attribute sets the client-side namespace under which the AjaxMethod
    /// members below are exposed; Page_Load registers the type so those calls can reach this class.
    /// </summary>
    [AjaxNamespace("RuntimeView")]
    public class SiteManage : BasePage
    {
        /// <summary>
        /// The controls are created once in the constructor, so Page_PreLoad and the data loaders
        /// can set their text, columns and data without null checks.
        /// </summary>
        private readonly Literal Literal1;
        private readonly Label lbPeriodOfValidity;  
        private readonly TongGrid SiteGrid;
        private readonly TongGrid TongGridOnlineList;
        private readonly Button BtnDel;
        private readonly Button btnRefresh;
        private readonly Button btnClose; 
        /// <summary>
        /// 界面皮肤路径
        /// </summary>
        protected string pSkinPath; 
        /// <summary>
        /// Only the controls' identity and look are set here; their captions, columns and placement
        /// come from Page_PreLoad, and their data from LoadGeneralData and LoadDynamicData.
        /// </summary>
        public SiteManage()
        {
            Literal1 = new Literal
            {
                ID = "Literal1"
            };
            lbPeriodOfValidity = new Label
            {
                ID = "lbPeriodOfValidity",
                Text = "Label",
            };
            // Column index 3 of this grid is CurrentSiteCount, because of the order in which
            // Page_PreLoad adds the columns; SetResource shows or hides it by that index.
            SiteGrid = new TongGrid
            {
                ID = "SiteGrid",
                ReadOnly = true,
                Width = Unit.Percentage(99.9),
                Height = Unit.Pixel(150)
            };
            TongGridOnlineList = new TongGrid()
            {
                ID = "TongGridOnlineList",
                Height = Unit.Pixel(265),
                Width = Unit.Percentage(99.9),
                ReadOnly = true
            };
            // The delete button submits only when the client function CheckDel returns true, since
            // its result is returned from the click handler.
            BtnDel = new Button
            {
                ID = "BtnDel",
                CssClass = "btn_normal big",
                OnClientClick = "return CheckDel();"
            };
            // With UseSubmitBehavior false, the button renders as a plain button rather than a
            // form submit.
            btnRefresh = new Button()
            {
                ID = "btnRefresh",
                CssClass = "btn_normal big",
                UseSubmitBehavior = false
            };
            btnClose = new Button
            {
                ID = "btnClose",
                CssClass = "btn_normal big",
                UseSubmitBehavior = false,
                Visible = true,
                OnClientClick = "return CloseWidow();"
            };
            // The skin path falls back to this value when the session holds no "Skin" entry;
            // Page_Load overrides it, and Page_LoadComplete sends it to the client.
            pSkinPath = "ufida";
        }
        /// <summary>
        /// Localized captions and grid columns are set up here, and each control is registered
        /// through AddControls. SetResource and the row-filling code both depend on the column
        /// order fixed here.
        /// </summary>
        protected override void Page_PreLoad()
        {
            //激活在线用户即时查看页面
            Literal1.Text = GetGlobalResourceObject("SysManage", "SysManage2281");
            AddControls(Literal1);
            AddControls(lbPeriodOfValidity);
            //用户授权信息表格
            SiteGrid.Columns.Add(new TextBoxColumn
            {
                ColumnName = "ModelTitle",
                Width = Unit.Pixel(120),
                FieldName = "ModelTitle",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage_ModelName"),
            });
            // SiteGrid columns are added in a fixed order: ModelTitle 0, SiteCount 1,
            // CurrentBuyCount 2, CurrentSiteCount 3, Comment 4. SetResource hides index 3 by
            // position, so inserting a column before it would hide the wrong one.
            SiteGrid.Columns.Add(new TextBoxColumn
            {
                ColumnName = "SiteCount",
                FieldName = "SiteCount",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage2286")
            });
            SiteGrid.Columns.Add(new TextBoxColumn
            {
                ColumnName = "CurrentBuyCount",
                FieldName = "CurrentBuyCount",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage2287")
            });
            SiteGrid.Columns.Add(new TextBoxColumn
            {
                ColumnName = "CurrentSiteCount",
                FieldName = "CurrentSiteCount",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage6426")
            });
            SiteGrid.Columns.Add(new TextBoxColumn
            {
                ColumnName = "Comment",
                FieldName = "Comment",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage_BuyModel"),
                Width = Unit.Pixel(390)
            });
            AddControls(SiteGrid);


            //当前已登录用户与会话窗体
            TongGridOnlineList.PreRender += TongGridOnlineList_PreRender;
            TongGridOnlineList.Columns.Add(new TextBoxColumn()
            {
                ColumnName = "AccountNum",
                FieldName = "AccountNum",
                HeaderText = GetGlobalResourceObject("Account", "Account1204")
            });//账套代码
            // SessionID and UserID are bound but hidden, so that a selected row still carries the
            // session key the client can pass to DeleteUser.
            TongGridOnlineList.Columns.Add(new TextBoxColumn()
            {
                ColumnName = "SessionID",
                FieldName = "SessionID",
                HeaderText = "SessionID",
                Visible = false
            });
            TongGridOnlineList.Columns.Add(new TextBoxColumn()
            {
                ColumnName = "UserID",
                FieldName = "UserID",
                HeaderText = "UserID",
                Visible = false
            });//用户
            TongGridOnlineList.Columns.Add(new TextBoxColumn()
            {
                ColumnName = "AccountName",
                FieldName = "AccountName",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage2288")//账套名称
            });
            TongGridOnlineList.Columns.Add(new TextBoxColumn()
            {
                ColumnName = "UserName",
                FieldName = "UserName",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage2289")//用户名
            });
            TongGridOnlineList.Columns.Add(new TextBoxColumn()
            {
                ColumnName = "MachineName",
                Width = Unit.Pixel(120),
                FieldName = "MachineName",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage2290")//机器名
            });
            TongGridOnlineList.Columns.Add(new TextBoxColumn()
            {
                ColumnName = "LoginedTime",
                FieldName = "LoginedTime",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage2291"),
                Width = Unit.Pixel(150),
                HorizontalAlign = HorizontalAlign.Right
            });
            // LoginSysTime is hidden; the visible LoginedTime column shows the elapsed time
            // derived from it.
            TongGridOnlineList.Columns.Add(new TextBoxColumn()
            {
                ColumnName = "LoginSysTime",
                FieldName = "LoginSysTime",
                HeaderText = GetGlobalResourceObject("SysManage", "SysManage2292"),
                Visible = false,
                HorizontalAlign = HorizontalAlign.Right
            });
            AddControls(TongGridOnlineList);
           
            BtnDel.Text = GetGlobalResourceObject("SysManage", "SysManage2369");
            AddControls(BtnDel);

            btnRefresh.Text = GetGlobalResourceObject("Common", "CommonFresh");
            AddControls(btnRefresh);

            btnClose.Text = GetGlobalResourceObject("Common", "CommonExit");
            AddControls(btnClose);

        }

        /// <summary>
        /// Each ReplaceTextResult pairs a client element Id with text. The page title resource and
        /// the current skin path are sent this way before the base class finishes the load context.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new[]
            {
                new ReplaceTextResult
                {
              Id = "Resources.Account.SiteManageTitle",
                    Text = GetGlobalResourceObject("Account", "SiteManageTitle")
                },
            });

            context.AddResults(new[]
           {
                new ReplaceTextResult
                {
              Id = "pSkinPath",
                    Text = pSkinPath
                },
            });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// Rejects callers who are not administrators or not logged in, picks the skin from the
        /// session, and binds both grids only on the initial GET. Any exception, including
        /// SessionException, is routed to the handler chosen by ExceptionHandlerFactory, and the
        /// method then returns.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {  
                     
            try
            {
                // Registering the type lets the client call the AjaxMethod members of this page.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(SiteManage)); 
                // Expires of -1 marks the response as already expired, so browsers fetch the page
                // again instead of showing a cached copy of the online list.
                Response.Expires = -1; 
                // The admin check runs before the login check; a request whose user is not an
                // administrator has its response ended here.
                if (!((UserInfo)TPContext.Current.User).IsAdmin)
                    Response.End();
                if (!TPContext.Current.User.IsLogin)
                {
                    //未登录
                    throw new SessionException();
                }
                //增加皮肤以供前台生成动态控件时获取先前的皮肤信息 
                if (TPContext.Current.Session["Skin"] != null)
                {
                    pSkinPath = TPContext.Current.Session["Skin"].ToString();
                }
                // Grids are bound only on the first load; later updates come from Button1_Click,
                // which rebinds both grids and returns their HTML.
                if (!Page.IsPostBack)
                {
                    SetGridProperty();
                    LoadGeneralData();
                    LoadDynamicData();
                }
                Page.Header.Title = ResourceHelper.GetResourceValue("SysManage", "SysManage2180");
                ResourceHelper_RWS.RegisterJSResource(this, "SysManage");
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                return;
            }
        }
        /// <summary>
        /// Builds an inline script that sends the browser back to the login page under the given
        /// application path. A top-level window is simply redirected to login.html. A modal dialog
        /// closes itself and walks up the chain of dialog openers through windowclose. An opened
        /// window either redirects top (when it is default.aspx or main.aspx) or redirects its
        /// opener's parent to login.aspx. The path is HTML-encoded each time it is placed in the
        /// script.
        /// </summary>
        private string tickUserJs(string path)
        {
            string js = string.Empty;
            js = "<script type='text/javascript'>";
            js += "if(window.opener==undefined && window.dialogArguments==undefined){";
            js += "if(top){top.location.href = '" + HttpInterceptor.HtmlEncode(path) + "/login.html';}";
            js += " else { window.location.href ='" + HttpInterceptor.HtmlEncode(path) + "/login.html';}";
            js += " } ";
            js += " else {";
            js += "var p = window.dialogArguments;";
            js += "var path1 = '" + HttpInterceptor.HtmlEncode(path) + "';";
            js += "if(window.dialogArguments) { window.top.close();windowclose(p,path1); }";
            js += " else {";
            js += @"var pathtemp = path1 + '/default.aspx';var adminpath = path1 + '/main.aspx'; if(window.self.location.pathname.toLowerCase() == pathtemp.toLowerCase() || window.self.location.pathname.toLowerCase() == adminpath.toLowerCase()){var loginUrl = '" + HttpInterceptor.HtmlEncode(path) + "/login.aspx';if(top){top.location.href = loginUrl;}else{window.location.href =loginUrl;}}else{window.self.opener.parent.location.href ='" + HttpInterceptor.HtmlEncode(path) + "/login.aspx';}}";

            js += "}";
            // windowclose recurses through each dialog's dialogArguments, closing one dialog per
            // step. It stops once it reaches a window whose top path is Default.aspx or main.aspx,
            // and that window's parent is sent to login.html.
            js += "function windowclose(p,path1) ";
            js += "{";
            js += "var tmp = path1 + '/Default.aspx';";
            js += "var tmp1 = path1 + '/main.aspx'; ";
            js += "    if(p.top)";
            js += "    {  locationPath = p.top.location.pathname;";
            js += "       if(locationPath.toLowerCase()==tmp.toLowerCase() || locationPath.toLowerCase()==tmp1.toLowerCase())";
            js += "       {";
            js += "           p.self.parent.location.href = path1 + '/login.html';";
            js += "       }";
            js += "       else";
            js += "       {";
            js += "          var temp = p;  ";
            js += "         p = p.window.dialogArguments;";
            js += "        temp.close();";
            js += "        if(p){windowclose(p,path1);}";
            js += "      }";
            js += "   }";
            js += "}   ";
            js += "</script>";
            return js;
        }
        
        /// <summary>
        /// 构造表格数据－静态数据
        /// </summary>
        private void LoadGeneralData()
        {
            DataTable table = (ServiceFactory.getService() as ILogin).GetSiteTable();

            SetResource(ref table);
            SiteGrid.DataSource = table;
            SiteGrid.DataBind();
            lbPeriodOfValidity.Text = UserOnlineStatusHelp.GetVersionValidPeriod();
        }

        /// <summary>
        /// Rewrites the site table in place according to the installed version. For the three BIZFI
        /// versions with the BizFi pack, and for every other version, the rows are replaced by one
        /// summary row and the CurrentSiteCount column is hidden. For BIZFI versions without the
        /// pack, every row is kept, given a localized ModelTitle and Comment, and the column is
        /// shown. A null table is left untouched.
        /// </summary>
        private void SetResource(ref DataTable dt)
        {
            if (dt != null)
            {
                // enumVersion is used only in the non-BIZFI branch, where it forms the resource
                // key for the single summary row's title.
                var enumVersion = AccountManager.GetSetupVersion();
                //财经一体化功能
                if (AccountManager.GetSetupVersion() == VersionTypeEnum.BIZFI || AccountManager.GetSetupVersion() == VersionTypeEnum.BIZFI_CHAIN || AccountManager.GetSetupVersion() == VersionTypeEnum.BIZFI_CHAIN_HISTORY)
                {
                    if ((ServiceFactory.getService() as ILogin).IsBizFiPack())
                    {
                        dt.Rows.Clear();
                        SiteGrid.Columns[3].Visible = false;
                        // The summary row is filled by position, at indexes 1 to 3 of the
                        // service's table, not by column name: a fixed title, the licensed site
                        // count as text, and the current online user count.
                        DataRow _drSite = dt.NewRow();
                        _drSite[1] = "财务业务一体化";
                        _drSite[2] = UserOnlineStatusHelp.GetSites().ToString();
                        _drSite[3] = UserOnlineStatusHelp.GetCurrentOnlineUserCount();
                        dt.Rows.Add(_drSite);

                    }
                    else
                    {
                        SiteGrid.Columns[3].Visible = true;
                        foreach (DataRow dr in dt.Rows)
                        {
                            //根据不同的modeltype获取模块名称
                            if (dr["ModelType"].ToString().ToLower() == "ec")
                            {
                                //企业版单独处理
                                var ecEdition = (ServiceFactory.getService() as IBuildInfo).GetProductBuildInfo().SpecialEdition;
                                // For the "ec" model type the key depends on the special edition.
                                // Pro uses SysManage_ plus the model type, an underscore and the
                                // upper-cased edition name. Other editions use the same
                                // DECH-or-plain rule as "eg" and "en".
                                if (ecEdition == SpecialEditionType.Pro)
                                {
                                    //根据不同的版本在查看版权页面显示不同同的名称
                                    string edition = Enum.GetName(typeof(SpecialEditionType), ecEdition);
                                    dr["ModelTitle"] = ResourceHelper.GetResourceValue("SysManage", "SysManage_" + dr["ModelType"] + "_" + edition.ToUpper());
                                }
                                else
                                {
                                    // On the DECH product line the resource key gains a "DECH_"
                                    // prefix before the model type; otherwise it is SysManage_
                                    // followed by the model type.
                                    if (ServerConstants.GetProductlineType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.ProductLine.DECH)
                                    {
                                        dr["ModelTitle"] = ResourceHelper.GetResourceValue("SysManage", "SysManage_" + "DECH_" + dr["ModelType"]);
                                    }
                                    else
                                    {
                                        dr["ModelTitle"] = ResourceHelper.GetResourceValue("SysManage", "SysManage_" + dr["ModelType"]);
                                    }
                                }
                            }
                            else if (dr["ModelType"].ToString().ToLower() == "eg" || dr["ModelType"].ToString().ToLower() == "en")
                            {
                                if (ServerConstants.GetProductlineType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.ProductLine.DECH)
                                {
                                    dr["ModelTitle"] = ResourceHelper.GetResourceValue("SysManage", "SysManage_" + "DECH_" + dr["ModelType"]);
                                }
                                else
                                {
                                    dr["ModelTitle"] = ResourceHelper.GetResourceValue("SysManage", "SysManage_" + dr["ModelType"]);
                                }
                            }
                            else
                            {
                                dr["ModelTitle"] = ResourceHelper.GetResourceValue("SysManage", "SysManage_" + dr["ModelType"]);
                            }
                            //根据不同的model类型获取模块的CNAME
                            dr["Comment"] = ResourceModel(dr["Comment"] + string.Empty);
                        }
                    }
                }
                else
                {
                    dt.Rows.Clear();
                    SiteGrid.Columns[3].Visible = false;
                    DataRow _drSite = dt.NewRow();
                    _drSite[1] = ResourceHelper.GetResourceValue("SysManage", "SysManage_" + enumVersion);
                    _drSite[2] = UserOnlineStatusHelp.GetSites().ToString();
                    _drSite[3] = UserOnlineStatusHelp.GetCurrentOnlineUserCount();
                    dt.Rows.Add(_drSite);
                }
            }
        }
        /// <summary>
        /// Splits a comma-separated code list and looks up SysManage_ plus each code, appending a
        /// full-width semicolon after every name and then removing the last one. For example, "a,b"
        /// becomes name(a)；name(b). Because an empty input still yields one piece, the loop always
        /// appends at least one separator before the trim.
        /// </summary>
        private string ResourceModel(string models)
        {
            string modelCName = string.Empty;
            foreach (string m in models.Split(','))
            {
                modelCName += ResourceHelper.GetResourceValue("SysManage", "SysManage_" + m) + "；";
            }
            if (modelCName.Length > 0)
            {
                modelCName = modelCName.Substring(0, modelCName.Length - 1);
            }
            return modelCName;
        }

        /// <summary>
        /// 构造表格数据－动态数据
        /// </summary>
        private void LoadDynamicData()
        {
            DataTable userTable = (ServiceFactory.getService() as IMutex).GetOnlineUser();
            DataTable table = new DataTable();

            //数据列构造
            table.Columns.Add("AccountNum", typeof(string)); //账套号应该是字符
            table.Columns.Add("SessionID", typeof(string));
            table.Columns.Add("UserID", typeof(string));
            table.Columns.Add("AccountName", typeof(string));
            table.Columns.Add("UserName", typeof(string));
            table.Columns.Add("MachineName", typeof(string));
            table.Columns.Add("LoginedTime", typeof(string));
            table.Columns.Add("LoginSysTime", typeof(DateTime)); //时间要用时间类型,以便进行排序物理排序
            //数据内容构造
            for (int i = 0; i < userTable.Rows.Count; i++)
            {
                DataRow dr = table.NewRow();

                //账套号返回为6位不足位，左补足零。
                //PadLeft:向右对齐(需要填左)，sprintf("%06d",str);
                if (userTable.Rows[i]["AccountNum"] != null && !string.IsNullOrEmpty(userTable.Rows[i]["AccountNum"].ToString()) && userTable.Rows[i]["AccountNum"].ToString() != "000")
                {
                    dr["AccountNum"] = userTable.Rows[i]["AccountNum"].ToString().PadLeft(6, '0');
                }
                dr["SessionID"] = userTable.Rows[i]["SessionID"];
                dr["UserID"] = userTable.Rows[i]["UserID"];
                dr["AccountName"] = userTable.Rows[i]["AccountName"];
                dr["UserName"] = userTable.Rows[i]["UserName"];
                if (userTable.Rows[i]["MachineName"] != null)
                {
                    //修正任意模块丢失时,机器名返回null值
                    string machineName = userTable.Rows[i]["MachineName"].ToString();
                    // Only the part before the first '/' is kept, so "HOST/xyz" shows as "HOST"; a
                    // value with no '/' is kept whole.
                    machineName = machineName.Split('/')[0];
                    dr["MachineName"] = machineName;
                }
                else
                {
                    dr["MachineName"] = string.Empty;
                }

                DateTime loginSysTime = Convert.ToDateTime(userTable.Rows[i]["LoginSysTime"]);
                // A login time equal to DateTime.MinValue shows as "0" instead of an elapsed time
                // counted from year one.
                if (DateTime.Compare(loginSysTime, DateTime.MinValue) == 0)
                {
                    dr["LoginedTime"] = "0";
                }
                else
                {
                    dr["LoginedTime"] = DateDiff(DateTime.Now, loginSysTime);
                }
                dr["LoginSysTime"] = userTable.Rows[i]["LoginSysTime"];
                table.Rows.Add(dr);
            }

            //处理完毕，将DataTable转化为DataView 接入SmartGridControl
            DataView view = new DataView(table);
            TongGridOnlineList.DataSource = view;

            TongGridOnlineList.DataBind();
        }
        /// <summary>
        /// Returns the absolute gap between two times as days, hours, minutes and seconds with
        /// Chinese unit words; Duration makes the argument order irrelevant. For example, a gap of
        /// 1 day, 2 hours, 3 minutes and 4 seconds gives "1天2小时3分钟4秒". Milliseconds are dropped.
        /// </summary>
        private string DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
            TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
            TimeSpan ts = ts1.Subtract(ts2).Duration();
            return ts.Days.ToString() + "天" + ts.Hours.ToString() + "小时" + ts.Minutes.ToString() + "分钟" + ts.Seconds.ToString() + "秒";
        }

        /// <summary>
        /// 设置默认grid的属性
        /// </summary>
        private void SetGridProperty()
        {
        }

        /// <summary>
        /// 清除在线列表中的一行
        /// </summary>
        /// <param name="sessionID"></param>
        [AjaxMethod]
        public void DeleteUser(string sessionID)
        {
            // A caller who is not logged in gets a SessionException; a logged-in caller who is not
            // an administrator returns without any change.
            if (!TPContext.Current.User.IsLogin)
            {
                throw new SessionException();
            }
            if (!((UserInfo)TPContext.Current.User).IsAdmin)
            {
                return;
            }
            // 新增清楚在线用户逻辑
            UserOnlineStatusInfo UserOnline = UserOnlineStatusHelp.GetUserOnlineInfoBySession(sessionID);
            if (UserOnline != null)
            {
                // When LoginManager reports that the current user's own login is no longer online,
                // a script from tickUserJs is registered to send the browser back to the login
                // page; the selected session is still cleared afterwards.
                if (!new LoginManager().CheckUserOnline())
                {
                    #region 自动跳转到登录页面.我是不是登录用户判断将不允许管理员执行操作且跳转登录页面。
                    string tempjs = tickUserJs(Request.ApplicationPath);
                    this.Page.RegisterClientScriptBlock("AajxManager", tempjs);
                    #endregion
                }
                //删除此用户的在线状态信息
                UserOnlineStatusHelp.DeleteUserOnlineInfBySessionId(sessionID);
                //删除此用户的应用状态
                (ServiceFactory.getService() as IMutex).ClearApplyAsUser(UserOnline.AccountNum, UserOnline.UserID);
                // 记录日志
                (ServiceFactory.getService() as IOperationLogService).AddLog(UserOnline.AccountNum,UserOnline.UserName,BringType.Client, "SYS","SYS0202","清除登录",Status.Success,string.Empty,string.Empty);
            }
        }

        /// <summary>
        /// Adds an OnRowSelect attribute to the grid on every render, naming the client function
        /// OnRowSelected as the row-selection handler.
        /// </summary>
        protected void TongGridOnlineList_PreRender(object sender, EventArgs e)
        {
            TongGridOnlineList.Attributes.Add("OnRowSelect", "OnRowSelected");
        }
		
		 /// <summary>
		 /// AJAX refresh entry point: ProcessPostData runs the inner method with a PageLoadContext
		 /// and returns that context, with its collected results, to the client.
		 /// </summary>
		 [AjaxMethod]
        public PageLoadContext Button1_Click()
        {
            return ProcessPostData(ctx =>Button1_Click_Inner(ctx));
        }
        /// <summary>
        /// Rebinds both grids first and only then copies each grid into a ReplaceHtmlResult, so the
        /// client receives HTML built from the fresh data. A caller who is logged in but not an
        /// administrator gets the context back without any grid results.
        /// </summary>
        private void Button1_Click_Inner(PageLoadContext ctx)
        {
            if (!TPContext.Current.User.IsLogin)
            {
                throw new SessionException();
            }
            else
            {
                if (!((UserInfo)TPContext.Current.User).IsAdmin)
                {
                    return;
                }
                LoadGeneralData();
                LoadDynamicData();

                var siteTableHtmlResult = new ReplaceHtmlResult();
                siteTableHtmlResult.InjectFrom(SiteGrid);
                ctx.Results.Add(siteTableHtmlResult);

                var siteListHtmlResult = new ReplaceHtmlResult();
                siteListHtmlResult.InjectFrom(TongGridOnlineList);
                ctx.Results.Add(siteListHtmlResult);
            }
        }
    }
}
