/*
 * Drives the opening-balance check dialog. On every load it sets localized texts and hides the
 * four status images; on the first load it also shows the accounting period being checked. The
 * start button's Ajax call loads opening balances, auxiliary balances and auxiliary details once
 * from the period-begin service. It runs three consistency checks on that data in sequence and
 * returns image paths, visibility flags and button states as one anonymous object. The error-list
 * button starts disabled and is turned on in that result only when a check fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.GL.DTO.AccountPeriodBegin;
using Ufida.T.GL.Interface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.PeriodBegin.AccountPeriodBegin
{
    /// <summary>
    /// AccountCheckInfo 扩展键
    /// </summary>
    /// <keyword desc="关键字" >control(btnAccountCheck)</keyword>
    /// <keyword desc="关键字" >label(lebAccountGrade)</keyword>
    /// <keyword desc="关键字" >label(lebCheckAlgorithm)</keyword>
    /// <keyword desc="关键字" >image(img2)</keyword>
    /// <keyword desc="关键字" >image(img3)</keyword>
    /// <keyword desc="关键字" >image(img4)</keyword>
    public class AccountCheckInfo : PageAspx
    {
        readonly Label lebTitle = new Label {ID = "lebTitle"};
        readonly Label lebPeriod = new Label {ID = "lebPeriod"};
        readonly Label lebPeriodShow = new Label {ID = "lebPeriodShow"};
        readonly Image img1 = new Image {ID = "img1"};
        readonly Label lebAccountGrade = new Label {ID = "lebAccountGrade"};
        readonly Image img2 = new Image {ID = "img2"};
        readonly Label lebCheckAlgorithm = new Label {ID = "lebCheckAlgorithm"};
        readonly Image img3 = new Image {ID = "img3"};
        readonly Label lebAccountAuxaccPeriod = new Label {ID = "lebAccountAuxaccPeriod"};
        readonly Image img4 = new Image {ID = "img4"};
        readonly Label lebAuxaccPeriodContacts = new Label {ID = "lebAuxaccPeriodContacts"};
        /// <summary>
        /// Opens the error list in a modal dialog on the client. The button starts disabled and
        /// becomes enabled only through the Ajax result of a failed check.
        /// </summary>
        readonly Button btnDisplayError = new Button { ID = "btnDisplayError", Width = new Unit("165px"), OnClientClick = "top.showModalDialog('BAPView/BaseInfoList.aspx?sysId=gl&mId=sys09102&cId=sys09102_checkInfo', self, 'dialogWidth:800px;dialogHeight:600px;status:0;center:yes;resizable:no;help:no;scroll:yes');", Enabled = false, CssClass="btn_normal big"};
        readonly Button btnAccountCheck = new Button {ID = "btnAccountCheck", CssClass = "btn_normal big"};
        /// <summary>
        /// Closes the hosting modal on the client, with no server round trip.
        /// </summary>
        readonly Button btnExit=new Button {ID = "btnExit", OnClientClick="frameElement.modalDialog.modal('hide');", CssClass = "btn_normal big" };
        /// <summary>
        /// Resolved once per page instance and shared by all three checks in the Ajax handler.
        /// </summary>
        private IAccountPeriodBeginService accountPeriodBeginService =
            ServiceFactory.getService() as IAccountPeriodBeginService;

        protected override void Page_PreLoad()
        {
            lebTitle.Font.Bold = true;
            AddControls(lebTitle);
            AddControls(lebPeriod);
            AddControls(lebPeriodShow);
            AddControls(img1);          

            lebAccountGrade.Font.Size = new FontUnit("18PX");           
            AddControls(lebAccountGrade);
            AddControls(img2);           

            lebCheckAlgorithm.Font.Size = new FontUnit("18PX");            
            AddControls(lebCheckAlgorithm);
            AddControls(img3);       

            lebAccountAuxaccPeriod.Font.Size = new FontUnit("18PX");            
            AddControls(lebAccountAuxaccPeriod);
            AddControls(img4);          

            lebAuxaccPeriodContacts.Font.Size = new FontUnit("18PX");            
            AddControls(lebAuxaccPeriodContacts);           

            AddControls(btnDisplayError);
            AddControls(btnAccountCheck);
            
            AddControls(btnExit);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Returns the year the general ledger was enabled. The StdAccount setting is read first,
        /// and the Ledger setting only if StdAccount's Value is not "1"; the result is -1 when
        /// neither is "1". Every read of this property calls the service again, so Page_Load's
        /// repeated reads make several calls.
        /// </summary>
        public int GLEnableYear
        {
            get
            {
                IFunctionEnable functionEnable = ServiceFactory.getService() as IFunctionEnable;
                AccInformationDTO accInformationDTO = functionEnable.GetAccountInfo(string.Empty, "StdAccount");
                if (accInformationDTO.Value == "1")
                {
                    return accInformationDTO.EnablePeriod.CurrentYear;
                }
                accInformationDTO = functionEnable.GetAccountInfo(string.Empty, "Ledger");
                if (accInformationDTO.Value == "1")
                {
                    return accInformationDTO.EnablePeriod.CurrentYear;
                }
                return -1;
            }
        }

        /// <summary>
        /// Uses the same lookup order as GLEnableYear but returns the enabled period number, or -1
        /// when neither setting has Value "1".
        /// </summary>
        public int GLEnablePeriod
        {
            get
            {
                IFunctionEnable functionEnable = ServiceFactory.getService() as IFunctionEnable;
                AccInformationDTO accInformationDTO = functionEnable.GetAccountInfo(string.Empty, "StdAccount");
                if (accInformationDTO.Value == "1")
                {
                    return accInformationDTO.EnablePeriod.CurrentPeriod;
                }
                accInformationDTO = functionEnable.GetAccountInfo(string.Empty, "Ledger");
                if (accInformationDTO.Value == "1")
                {
                    return accInformationDTO.EnablePeriod.CurrentPeriod;
                }
                return -1;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Texts are set on every request, postbacks included, because the controls are new
            // objects for each page instance.
            InitCulture();
            //设置状态图片不可见
            img1.Style.Add("display", "none");
            img2.Style.Add("display", "none");
            img3.Style.Add("display", "none");
            img4.Style.Add("display", "none");

            // The period text is built only on the first request, not on postbacks.
            if (IsPostBack == false)
            {
                HelpControl.PutContainer(Form, Request.Url.ToString(), false);
                UserInfo userInfo = (UserInfo)TPContext.Current.User;

                StringBuilder sb = new StringBuilder(20);
                // Gets the year of the user's login date, which is compared with the enable year
                // to choose which period to show.
                int currentYear = (ServiceFactory.getService() as IPeriodService).GetYear(userInfo.LoginDate);
                // When the login year equals the enable year, the enable period is shown. If
                // neither setting is on, GLEnableYear is -1, cannot match, and the else branch
                // runs.
                if (currentYear == GLEnableYear)
                {
                    sb.Append(GLEnableYear.ToString());
                    sb.Append(".");
                    // Pads single-digit periods with a zero, so period 3 gives the year, a dot and
                    // 03, while period 11 gives the year, a dot and 11.
                    if (GLEnablePeriod < 10)
                    {
                        sb.Append("0");
                    }
                    sb.Append(GLEnablePeriod.ToString());
                }
                else
                {
                    // Any other login year shows its first period, written as the year followed by
                    // .01.
                    sb.Append(currentYear.ToString());
                    sb.Append(".01");
                }
                lebPeriodShow.Text = sb.ToString();
            }
        }

        /// <summary>
        /// 初始化页面语言
        /// </summary>
        private void InitCulture()
        {
            this.Title = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00000").ToString();//期初检查
            lebAccountGrade.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00001").ToString();//科目级次检查
            lebCheckAlgorithm.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00002").ToString();//科目余额表字段检查
            lebAccountAuxaccPeriod.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00003").ToString();//科目与余额关系检查
            lebAuxaccPeriodContacts.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00004").ToString();  //余额与余额明细关系检查  
            lebTitle.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00005").ToString();//期初检查
            lebPeriod.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00006").ToString();//会计期间
            btnDisplayError.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00007").ToString();
            btnAccountCheck.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00008").ToString();  //开始检查
            btnExit.Text = this.GetGlobalResourceObject("GL", "GL_CheckInfo_00009").ToString();          //退出
            
        }

        /// <summary>
        /// 对期初检查的项目进行检查
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public PageLoadContext btnAccountCheck_Click()
        {
            return ProcessPostData(ctx => btnAccountCheck_Click(ctx));
        }

        /// <summary>
        /// Builds the check result. Code "0" marks success; if any step throws, it is replaced with
        /// "999" and the exception message.
        /// </summary>
        private PageLoadContext btnAccountCheck_Click(PageLoadContext context)
        {
            context.Code = "0";
            try
            {
                //科目级次检查成功
                string imgSource = "../../PeriodEnd/Common/checked.gif";
                bool AccountGradeImgVisible = true;
                //原img2
                string CheckAlgorithmSource = img2.Attributes["src"];
                bool CheckAlgorithmImgVisible = img2.Visible;
                //原img3
                string AccountAndAuxaccPeriodSource = img3.Attributes["src"];
                bool AccountAndAuxaccPeriodImgVisibled = img3.Visible;
                //原img4
                string AuxaccPeriodAndAuxDetailSource = img4.Attributes["src"];
                bool AuxaccPeriodAndAuxDetailImgVisible = img4.Visible;
                
                // The error button's flag starts from the control's current state and is only ever
                // set to true below. It therefore ends true if any of the three checks fails.
                bool btnDisplayErrorEnable = btnDisplayError.Enabled;
                bool btnAccountCheckEnable = btnAccountCheck.Enabled;
                
                // All three collections are loaded once and the same objects are passed to every
                // check that needs them.
                Dictionary<object, AccountPeriodBeginDTO> dicAccountPeriodBegin = accountPeriodBeginService.GetAllPeriodBegin();
                Dictionary<object, System.Collections.IList> dicAccountPeriodBeginAux = accountPeriodBeginService.GetAllPeriodBeginAux();
                Dictionary<object, System.Collections.IList> dicAccountPeriodBeginAuxDetail = accountPeriodBeginService.GetAllPeriodBeginAuxDetail();
                //执行科目余额表级次通过？
                if (accountPeriodBeginService.PeriodBeginAndBanlaceChecking(dicAccountPeriodBegin, dicAccountPeriodBeginAux))
                {
                    CheckAlgorithmSource = "../../PeriodEnd/Common/checked.gif";
                }
                else
                {
                    btnDisplayErrorEnable = true;
                    CheckAlgorithmSource = "../../PeriodEnd/Common/alam.gif";
                }
                CheckAlgorithmImgVisible = true;

                //执行科目与辅助账余额检查？
                if (accountPeriodBeginService.AccountPeriodBeginAndAuxAccPeriodBeginChecking(dicAccountPeriodBegin, dicAccountPeriodBeginAux))
                {
                    AccountAndAuxaccPeriodSource = "../../PeriodEnd/Common/checked.gif";
                }
                else
                {
                    btnDisplayErrorEnable = true;
                    AccountAndAuxaccPeriodSource = "../../PeriodEnd/Common/alam.gif";
                }
                AccountAndAuxaccPeriodImgVisibled = true;
                //执行辅助余额与辅助余额明细查检？
                if (accountPeriodBeginService.AuxAccPeriodBeginAndAuxAccPeriodBeginDetailChecking(dicAccountPeriodBegin, dicAccountPeriodBeginAux, dicAccountPeriodBeginAuxDetail))
                {
                    AuxaccPeriodAndAuxDetailSource = "../../PeriodEnd/Common/checked.gif";
                }
                else
                {
                    btnDisplayErrorEnable = true;
                    AuxaccPeriodAndAuxDetailSource = "../../PeriodEnd/Common/alam.gif";
                }
                AuxaccPeriodAndAuxDetailImgVisible = true;

                // The start button is always enabled in the result, so the check can be run again.
                btnAccountCheckEnable = true;

                // These property names become part of the data returned to the Ajax caller, so
                // renaming one, including AccountAndAuxaccPeriodImgVisibled, changes what the
                // caller receives.
                context.Data = new
                               {
                                   imgSource = imgSource,
                                   AccountGradeImgVisible = AccountGradeImgVisible,
                                   CheckAlgorithmSource = CheckAlgorithmSource,
                                   CheckAlgorithmImgVisible = CheckAlgorithmImgVisible,
                                   AccountAndAuxaccPeriodSource = AccountAndAuxaccPeriodSource,
                                   AccountAndAuxaccPeriodImgVisibled = AccountAndAuxaccPeriodImgVisibled,
                                   AuxaccPeriodAndAuxDetailSource = AuxaccPeriodAndAuxDetailSource,
                                   AuxaccPeriodAndAuxDetailImgVisible = AuxaccPeriodAndAuxDetailImgVisible,
                                   btnDisplayErrorEnabled = btnDisplayErrorEnable,
                                   btnAccountCheckEnabled = btnAccountCheckEnable
                               };

            }
            catch (Exception ex)
            {
                // The exception goes to the handler chosen for it, with this page passed in,
                // before the failure code and message are set on the context.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }
	}
}
