/*
 * Code-behind for the enum value list page. The list behaviour itself comes from
 * EnumListController. This class builds the page's controls in Page_PreLoad: a hidden loading tip,
 * a hidden server button, the value grid, a pager div and five buttons with client-side click
 * scripts. Page_LoadComplete queues localized text replacements plus the theme name, then calls
 * the base. The three overridden properties at the end are how the base controller reaches the
 * grid, the pager and the loading tip.
 */
using System;














using System.Data.SqlClient;


using System.Drawing;

using Ufida.T.EAP.WebControls;

using Ufida.T.UIP.Base.ExceptionHandler;



using AjaxPro;





using Ufida.T.CodeBehind;

using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Ufida.T.EAP.AopBase;



using Ufida.T.EAP.Domains;

using Ufida.T.EAP.DataCollection.Interface;

using Ufida.T.EAP.Channel;

using Ufida.T.EAP.DataAccess;

using Ufida.T.EAP.Data;

using Ufida.T.EAP.DataStruct;

using Ufida.T.EAP.Logging;

using Ufida.T.EAP.MDP.Pub;

using Ufida.T.EAP.Interface;

using Ufida.T.EAP.WebServices;

using System.ServiceModel;
using Ufida.T.EAP.Management;









using Smart.Web.UI.WebControls;

using Ufida.T.DataService;

using Ufida.T.EAP.ChannelHelper;


using Ufida.T.SM.UIP.EnumControl;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.RWS.Base.Results;
using System.Web;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base;

namespace Lanmeria.EAP.RWS.UIP.SM.Enum

{
    /// <summary>
    /// This class only supplies controls, captions and the three property overrides. The list logic
    /// is inherited.
    /// </summary>
    public class RefFreeEnumFiles : EnumListController
    {
        /// <summary>
        /// Loading tip: a div positioned absolutely and styled hidden in Page_PreLoad, handed to
        /// the base through LoadingTip.
        /// </summary>
        readonly HtmlGenericControl ProcessBar =
            new HtmlGenericControl("div")
            {
                ID = "ProcessBar"
            };
        /// <summary>
        /// Styled display:none in Page_PreLoad, so it is added to the page but not shown. Its
        /// caption is the Common OK text.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button ServerFounction = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "ServerFounction"
        };
        /// <summary>
        /// Grid of enum values, returned through EnumGrid. CurrentRowIndex starts at -1, the path
        /// properties are empty strings, and the frozen styles use the frozenCellStyle and
        /// frozenRowStyle names.
        /// </summary>
        readonly TongGrid tgEnumValues = new TongGrid
        {
            RowHeaderWidth = new Unit("35"),
            ID = "tgEnumValues",
            Width = new Unit("100%"),
            ColumnSizeable = true,
            GridSizeable = true,
            ActiveCellColor = ColorTranslator.FromHtml("LightSteelBlue"),
            ClientRuntimePath = "",
            ContainerID = "",
            CssPath = "",
            CurrentColumnName = "",
            CurrentRowIndex = -1,
            FillMargins = false,
            FrozenAlternatingCellStyleName = "frozenCellStyle",
            FrozenAlternatingRowStyleName = "frozenRowStyle",
            FrozenCellStyleName = "frozenCellStyle",
            FrozenMultirowHeaderXml = "",
            FrozenRowStyleName = "frozenRowStyle",
            FrozenTotalCellStyleName = "frozenCellStyle",
            FrozenTotalRowStyleName = "frozenRowStyle",
            BorderWidth = new Unit("0"),
            ImgPath = "",
            MouseOverRowStyleName = "",
            SelectedRowStyleName = "",
            StatusBarVisible = false,
           
        };
        /// <summary>
        /// Pager container, returned through PagerGrid, with MustRenderHtml set.
        /// </summary>
        readonly HtmlGenericControl divPager =
            new HtmlGenericControl("div")
            {
                ID = "divPager",
                MustRenderHtml = true
            };


        /// <summary>
        /// Both save buttons return the result of prepareData(), so a false result stops the click.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOKExit = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnOKExit",
            OnClientClick = "return prepareData()",
            AccessKey = "s"
        };
        /// <summary>
        /// Unlike btnOKExit, this button also sets ValidationGroup bb.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnOK",
            OnClientClick = "return prepareData()",
            AccessKey = "s",
            ValidationGroup="bb"
        };
        /// <summary>
        /// Returns false after btncancel(), so it does not post back. Validation is also off.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btCancle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btCancle",
            OnClientClick = "btncancel();return false;",
            CausesValidation=false
        };

        /// <summary>
        /// Runs btReturnValueClick() without returning false, so this script does not stop the
        /// click's default action.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btReturnValue = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btReturnValue",
            OnClientClick = "btReturnValueClick();",
            CausesValidation=false
        };

        /// <summary>
        /// Its caption is the Common Cancel text, but its client click closes the window.
        /// </summary>
        readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button Button1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "Button1",
            CausesValidation=false,
            OnClientClick="window.close();"
        };






        /// <summary>
        /// Sets each control's caption or style before adding it, so every control goes onto the
        /// page already labelled.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // The z-index of 1000 puts the tip above content stacked lower when it is shown, and
            // display:none hides it until then.
            ProcessBar.AddStyle("position: absolute; z-index: 1000; left: 300px; top: 50px; bottom:0px;background-color: #f9f9f9;display:none; overflow: hidden; margin-top:0px");
            AddControls(ProcessBar);
            ServerFounction.AddStyle("display: none;");
            ServerFounction.Text = GetGlobalResourceObject("Common", "CommonOK");
            AddControls(ServerFounction);
            AddControls(tgEnumValues);
            // The pager strip is 35 px high with a grey background.
            divPager.AddStyle("border: solid 0px #c2d3df; height: 35px; width: 100 %; background:#dadada");

            AddControls(divPager);

            // btnOKExit and btnOK share the CommonSave caption. btCancle shows CommonExit.
            btnOKExit.Text = GetGlobalResourceObject("Common", "CommonSave");
            AddControls(btnOKExit);
            btnOK.Text = GetGlobalResourceObject("Common", "CommonSave");
            AddControls(btnOK);
            btCancle.Text = GetGlobalResourceObject("Common", "CommonExit");
            AddControls(btCancle);
            btReturnValue.Text = GetGlobalResourceObject("Common", "CommonReturn");
            AddControls(btReturnValue);
            Button1.Text = GetGlobalResourceObject("Common", "CommonCancel");
            AddControls(Button1);

        }

        /// <summary>
        /// Queues text replacements. Each Id is written as the resource expression it stands for,
        /// and Text is the localized value read at this point.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\",\"CommonNewAdd\")",
                Text = GetGlobalResourceObject("Common", "CommonNewAdd")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\",\"CommonModify\")",
                Text = GetGlobalResourceObject("Common", "CommonModify")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\",\"CommonDelete\")",
                Text = GetGlobalResourceObject("Common", "CommonDelete")
            });
            // The only entry not read from resources: it carries the page's current theme name.
            context.AddResults(new ReplaceTextResult
            {
                Id = "ThemeName",
                Text = this.ThemeName
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8073\")",
                Text = GetGlobalResourceObject("Voucher", "Voucher8073")
            });
            // Ids keep their spacing exactly as written, with or without a blank after the comma,
            // so edit one only together with the expression it names.
            context
                .AddResults(
                    new ReplaceTextResult
                    {
                        Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8074\")",
                        Text = GetGlobalResourceObject("Voucher", "Voucher8074")
                    });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Voucher\",\"ClientTip_Voucher_TextBoxTitle\")",
                Text = GetGlobalResourceObject("Voucher", "ClientTip_Voucher_TextBoxTitle")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\",\"CommonOK\")",
                Text = GetGlobalResourceObject("Common", "CommonOK")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\",\"CommonOK_Tip\")",
                Text = GetGlobalResourceObject("Common", "CommonOK_Tip")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")",
                Text = GetGlobalResourceObject("Common", "CommonCancel_Tip")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")",
                Text = GetGlobalResourceObject("Common", "CommonCancel")
            });
            // Called last, after all eleven results are queued.
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// Exposes the grid to EnumListController, which reaches this page's controls only through
        /// these three overrides.
        /// </summary>
        protected override TongGrid EnumGrid
        {
            get
            {
                return this.tgEnumValues;
            }
        }

        /// <summary>
        /// Hands the base the pager div.
        /// </summary>
        protected override HtmlContainerControl PagerGrid
        {
            get
            {
                return divPager;
            }
        }

        /// <summary>
        /// Hands the base the hidden ProcessBar div to use as its loading tip.
        /// </summary>
        protected override HtmlContainerControl LoadingTip
        {
            get
            {
                return ProcessBar;
            }
        }
    }
}
