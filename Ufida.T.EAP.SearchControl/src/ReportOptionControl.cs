/*
 * Renders a div with report display options: a panel holding a link to the horizontal column
 * settings, a label, a two-item radio list that chooses flat or hierarchical display, and a hidden
 * field that carries the chosen style. The child controls are built at Init. DisplayStyle reads
 * the hidden field first and falls back to the radio selection; its setter updates both. At render
 * time an inline script creates a client-side ReportOptionControl under window[ClientID], passes
 * it the element references, the current style, the read-only flag and the change handler, and
 * then calls Init.
 */
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Linq;
using System.Text;
using System.Web;
using Ufida.T.EAP.Report.Interface;
using Ufida.T.EAP.Report.DTO;
using Ufida.T.EAP.QueryExt.DTO;

namespace Ufida.T.EAP.SearchControl
{
    [
   AspNetHostingPermission(System.Security.Permissions.SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal),
   AspNetHostingPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)
    ]
    public class ReportOptionControl : CompositeControl
    {
        /// <summary>
        /// Looked up by interface name from the service factory each time a control instance is
        /// constructed.
        /// </summary>
        private IReportService reportService = Ufida.T.EAP.Aop.ServiceFactory.getService("Ufida.T.EAP.Report.Interface.IReportService") as IReportService;
        private AdvancedSearchControlFooterTemplateContainer container = null;
        private CheckBox chkIsDirectSearch = null;
        private RadioButtonList radButtonList = null;
        private Panel displayStylePanel = null;
        private HiddenField valueField = null;

        private string onIsDirectSearchChanged = string.Empty;
        private string onDisplayStyleChanged = string.Empty;
        /// <summary>
        /// Sent to the client as a lowercase JavaScript boolean in the DisplayStyleReadOnly
        /// property.
        /// </summary>
        public bool DisplayStyleReadOnly
        {
            get
            {
                return this.displayStyleReadOnly;
            }
            set
            {
                this.displayStyleReadOnly = value;
            }
        }
        /// <summary>
        /// 显示风格改变时触发的脚本
        /// </summary>
        public string OnDisplayStyleChanged
        {
            get
            {
                return this.onDisplayStyleChanged;
            }
            set
            {
                // The value is inserted into the script as a raw expression, not as a quoted
                // string, so it must be valid JavaScript such as a function name; when it is
                // empty, null is emitted instead.
                this.onDisplayStyleChanged = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Builds the children at Init, so the hidden field and the radio list exist before
            // view state and posted values are loaded into them.
            this.EnsureChildControls();
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        void SearchPlanManager_BeforeSavePlan(object sender, PlanManageEventArgs e)
        {


        }

        private bool displayStyleReadOnly = false;
        /// <summary>
        /// 显示风格panel
        /// </summary>
        public Panel DisplayStylePanel
        {
            get
            {
                EnsureChildControls();
                return this.displayStylePanel;
            }
        }
        /// <summary>
        /// 直接查询
        /// </summary>
        public CheckBox DirectSearchCheckBox
        {
            get
            {
                this.EnsureChildControls();
                return this.chkIsDirectSearch;
            }
        }

        /// <summary>
        /// 0代表层级，1代表平级
        /// </summary>
        public int DisplayStyle
        {
            get
            {
                EnsureChildControls();
                // An empty hidden field means no style has been stored yet, so the radio selection
                // decides: "平级显示" selected gives 1, anything else gives 0.
                if (string.IsNullOrEmpty(this.valueField.Value))
                {
                    if (this.radButtonList.Items.FindByText("平级显示").Selected)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                // A stored value is parsed as an int; non-numeric text makes int.Parse throw.
                return int.Parse(this.valueField.Value);
            }
            set
            {
                EnsureChildControls();
                // Setting 1 selects "平级显示", clears "层级显示" and stores "1"; setting 0 does the
                // reverse. Any other value, such as 2, clears both items but is still stored, so
                // the getter returns 2.
                this.radButtonList.Items.FindByText("平级显示").Selected = value == 1;
                this.radButtonList.Items.FindByText("层级显示").Selected = value == 0;
                this.valueField.Value = value.ToString();
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, "宋体");
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, "12px");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Padding, "4px");
        }
        /// <summary>
        /// 初始化客户端脚本
        /// </summary>
        /// <param name="writer"></param>
        private void RenderCreateClientObjScript(HtmlTextWriter writer)
        {
            StringBuilder sbScript = new StringBuilder();
            sbScript.Append("window['" + this.ClientID + "'] = new ReportOptionControl('" + this.ClientID + "');");
            sbScript.Append("window['" + this.ClientID + "'].DomElement = document.getElementById('" + this.ClientID + "');");
            // When the panel or the radio list is not visible, the client gets null for those
            // references instead of an element.
            sbScript.Append("window['" + this.ClientID + "'].DisplyStylePanel = " + (this.DisplayStylePanel.Visible ? "document.getElementById('" + this.DisplayStylePanel.ClientID + "');" : "null;"));
            sbScript.Append("window['" + this.ClientID + "'].DisplayStyleField = document.getElementById('" + this.valueField.ClientID + "');");
            // The script expects the radio inputs to have ids ending in _0 and _1 in item order,
            // so _H refers to "平级显示" and _V to "层级显示".
            sbScript.Append("window['" + this.ClientID + "'].DisplyStyleCheckBox_H = " + (this.radButtonList.Visible ? "document.getElementById('" + this.radButtonList.ClientID + "_0');" : "null;"));
            sbScript.Append("window['" + this.ClientID + "'].DisplyStyleCheckBox_V = " + (this.radButtonList.Visible ? "document.getElementById('" + this.radButtonList.ClientID + "_1');" : "null;"));
            // Reading DisplayStyle here emits the current value, taken from the hidden field or,
            // if that is empty, from the radio fallback.
            sbScript.Append("window['" + this.ClientID + "'].DisplayStyle = " + this.DisplayStyle.ToString() + ";");
            sbScript.Append("window['" + this.ClientID + "'].DisplayStyleReadOnly = " + this.DisplayStyleReadOnly.ToString().ToLower() + ";");
            sbScript.Append("window['" + this.ClientID + "'].OnDisplayStyleChanged = " + (string.IsNullOrEmpty(this.OnDisplayStyleChanged) ? "null;" : this.OnDisplayStyleChanged) + ";");
            // Init runs last, after every property above has been assigned.
            sbScript.Append("window['" + this.ClientID + "'].Init();");
            writer.Write("<script type=\"text/javascript\">" + sbScript.ToString() + "</script>");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Markup is written first and the script second, so the elements the script looks up
            // already exist when it runs.
            base.Render(writer);
            RenderCreateClientObjScript(writer);
        }

        protected override void CreateChildControls()
        {
            CreateChildControlsHierarchy();
        }
        #region 操作函数
        
        private void CreateChildControlsHierarchy()
        {
            //显示风格
            displayStylePanel = new Panel();
            // Fixed IDs keep the client ids used by the rendered script the same on every request.
            displayStylePanel.ID = "displayStylePanel";
            this.Controls.Add(displayStylePanel);
            displayStylePanel.Attributes.Add("class", "panelstyle");
            HyperLink linkColumnSet = new HyperLink();
            linkColumnSet.ID = "ReportColumnSet";
            linkColumnSet.CssClass = "hrefstyle";
            // A click calls the page-level RptSearchEventEntry with 'ReportColumnSet', and its
            // return value decides whether the link's navigation goes ahead.
            linkColumnSet.Attributes.Add("onclick", "return RptSearchEventEntry('ReportColumnSet');");
            linkColumnSet.Text = "横排栏目设置";
            displayStylePanel.Controls.Add(linkColumnSet);

            HyperLink hlTitle4DisplayStyle = new HyperLink();
            hlTitle4DisplayStyle.ID = "Title4DisplayStyle";
            hlTitle4DisplayStyle.CssClass = "p1style";
            // A label-styled link whose click does nothing.
            hlTitle4DisplayStyle.Attributes.Add("onclick", "javascript:void(0);");
            hlTitle4DisplayStyle.Text = "显示风格:";
            displayStylePanel.Controls.Add(hlTitle4DisplayStyle);
            radButtonList = new RadioButtonList();
            radButtonList.SelectedIndexChanged += new EventHandler(radButtonList_SelectedIndexChanged);
            displayStylePanel.Controls.Add(radButtonList);
            radButtonList.Attributes.Add("class", "rblstyle");
            // Two columns with only two items put both options on a single line.
            radButtonList.RepeatColumns = 2;
            radButtonList.RepeatDirection = RepeatDirection.Vertical;
            // Item order matters: "平级显示" is index 0 and "层级显示" is index 1, which the script's _0
            // and _1 lookups rely on. DisplayStyle finds the items by text, so renaming them would
            // make FindByText return null.
            ListItem lst = new ListItem();
            lst.Text = "平级显示";
            lst.Attributes.Add("class", "vch-label");
            radButtonList.Items.Add(lst);
            lst = new ListItem();
            lst.Text = "层级显示";
            lst.Attributes.Add("class", "vch-label");
            radButtonList.Items.Add(lst);

            // The hidden field is added to this control rather than to the panel, so hiding the
            // panel does not hide the field.
            this.valueField = new HiddenField();
            this.valueField.ID = "displayStyleValue";
            this.Controls.Add(this.valueField);
        }
        private void radButtonList_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
