/*
 * Lets the user pick up to four salary items and a display title for each; defaults come from the
 * IsMobileTotalItem, MobileTotalItemIndex and MobileTotalItemShowTitle columns. Each of the four
 * slots combines a reference combo box, its drop-down list and a text box. Page_PreLoad adds these
 * controls, and Page_LoadComplete publishes their client IDs for placeholder substitution.
 * Page_Load fills the defaults and choices on every request. Client script saves the selection by
 * calling SetMobileSumSalaryItemIndex through AjaxPro, which passes the items on to the salary
 * item service.
 */
using System.Collections.Generic;
using System.Linq;
using AjaxPro;
using Ufida.T.AA.FI.Interface;
using Ufida.T.AA.FI.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// AjaxPro exposes SetMobileSumSalaryItemIndex to client script under the
    /// DragDesign_SetMobileSumSalaryItem namespace.
    /// </summary>
    [AjaxNamespace("DragDesign_SetMobileSumSalaryItem")]
    public class SetMobileSumSalaryItem : BasePage
    {
        /// <summary>
        /// DropDownPanelID here and RefControlID on ddcSalaryItem1 link the combo to its list;
        /// slots 2 to 4 repeat this pattern with their own numbers.
        /// </summary>
        private readonly RefComboBox rcbSalaryItem1 = new RefComboBox()
        {
            ID = "rcbSalaryItem1",
            AllowAdd = false,
            OnRefChanged = "OnChange(this);",
            DropDownPanelID = "ddcSalaryItem1",
            Width = new Unit("150px"),
            AllowEdit = true              
        };

        private readonly DropDownComboList ddcSalaryItem1 = new DropDownComboList()
        {
            ID = "ddcSalaryItem1",
            RefControlID = "rcbSalaryItem1",
            ShowAddButton = false,
            Height = new Unit("150px")
        };

        /// <summary>
        /// ClientIDMode.Static keeps the rendered id as txtSalaryItem1, the same value the tagetid
        /// attribute in Page_PreLoad points to; input is capped at 8 characters.
        /// </summary>
        private readonly TextBox txtSalaryItem1 = new TextBox()
        {
            ClientIDMode = ClientIDMode.Static,
            MaxLength = 8,
            ID = "txtSalaryItem1",
            CssClass = "textbox_normal"
        };

        private readonly RefComboBox rcbSalaryItem2 = new RefComboBox()
        {
            ID = "rcbSalaryItem2",
            AllowAdd = false,
            OnRefChanged = "OnChange(this);",
            DropDownPanelID = "ddcSalaryItem2",
            Width = new Unit("150px"),
            AllowEdit = true
        };

        private readonly DropDownComboList ddcSalaryItem2 = new DropDownComboList()
        {
            ID = "ddcSalaryItem2",
            RefControlID = "rcbSalaryItem2",
            ShowAddButton = false,
            Height = new Unit("150px")
        };

        private readonly TextBox txtSalaryItem2 = new TextBox()
        {
            ClientIDMode = ClientIDMode.Static,
            MaxLength = 8,
            ID = "txtSalaryItem2",
            CssClass = "textbox_normal"
        };

        private readonly RefComboBox rcbSalaryItem3 = new RefComboBox()
        {
            ID = "rcbSalaryItem3",
            AllowAdd = false,
            OnRefChanged = "OnChange(this);",
            DropDownPanelID = "ddcSalaryItem3",
            Width = new Unit("150px"),
            AllowEdit = true
        };

        private readonly DropDownComboList ddcSalaryItem3 = new DropDownComboList()
        {
            ID = "ddcSalaryItem3",
            RefControlID = "rcbSalaryItem3",
            ShowAddButton = false,
            Height = new Unit("150px")
        };


        private readonly TextBox txtSalaryItem3 = new TextBox()
        {
            ClientIDMode = ClientIDMode.Static,
            MaxLength = 8,
            ID = "txtSalaryItem3",
            CssClass = "textbox_normal"
        };

        private readonly RefComboBox rcbSalaryItem4 = new RefComboBox()
        {
            ID = "rcbSalaryItem4",
            AllowAdd = false,
            DropDownPanelID = "ddcSalaryItem4",
            Width = new Unit("150px"),
            AllowEdit = true,
            OnRefChanged = "OnChange(this);"
        };

        private readonly DropDownComboList ddcSalaryItem4 = new DropDownComboList()
        {
            ID = "ddcSalaryItem4",
            RefControlID = "rcbSalaryItem4",
            ShowAddButton = false,
            Height = new Unit("150px")
        };

        private readonly TextBox txtSalaryItem4 = new TextBox()
        {
            ClientIDMode = ClientIDMode.Static,
            MaxLength = 8,
            ID = "txtSalaryItem4",
            CssClass = "textbox_normal"
        };

        protected override void Page_PreLoad()
        {
            // The tagetid attribute gives client script the id of the text box that belongs to
            // this combo.
            this.rcbSalaryItem1.Attributes["tagetid"] = "txtSalaryItem1";
            this.AddControls(this.rcbSalaryItem1);
            this.AddControls(this.ddcSalaryItem1);
            this.txtSalaryItem1.AddStyle("width: 150px;");
            this.AddControls(this.txtSalaryItem1);
            this.rcbSalaryItem2.Attributes["tagetid"] = "txtSalaryItem2";
            this.AddControls(this.rcbSalaryItem2);
            this.AddControls(this.ddcSalaryItem2);
            this.txtSalaryItem2.AddStyle("width: 150px;");
            this.AddControls(this.txtSalaryItem2);
            this.rcbSalaryItem3.Attributes["tagetid"] = "txtSalaryItem3";
            this.AddControls(this.rcbSalaryItem3);
            this.AddControls(this.ddcSalaryItem3);
            this.txtSalaryItem3.AddStyle("width: 150px;");
            this.AddControls(this.txtSalaryItem3);
            this.rcbSalaryItem4.Attributes["tagetid"] = "txtSalaryItem4";
            this.AddControls(this.rcbSalaryItem4);
            this.AddControls(this.ddcSalaryItem4);
            this.txtSalaryItem4.AddStyle("width: 150px;");
            this.AddControls(this.txtSalaryItem4);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each ReplaceTextResult replaces the placeholder of the same name with the control's
            // rendered client ID.
            context.AddResults(new ReplaceTextResult() {Id = "rcbSalaryItem1.ClientID", Text = this.rcbSalaryItem1.ClientID});
            context.AddResults(new ReplaceTextResult() {Id = "txtSalaryItem1.ClientID", Text = this.txtSalaryItem1.ClientID});
            context.AddResults(new ReplaceTextResult() {Id = "rcbSalaryItem2.ClientID", Text = this.rcbSalaryItem2.ClientID});
            context.AddResults(new ReplaceTextResult() {Id = "txtSalaryItem2.ClientID", Text = this.txtSalaryItem2.ClientID});
            context.AddResults(new ReplaceTextResult() {Id = "rcbSalaryItem3.ClientID", Text = this.rcbSalaryItem3.ClientID});
            context.AddResults(new ReplaceTextResult() {Id = "txtSalaryItem3.ClientID", Text = this.txtSalaryItem3.ClientID});
            context.AddResults(new ReplaceTextResult() {Id = "rcbSalaryItem4.ClientID", Text = this.rcbSalaryItem4.ClientID});
            context.AddResults(new ReplaceTextResult() {Id = "txtSalaryItem4.ClientID", Text = this.txtSalaryItem4.ClientID});

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// There is no IsPostBack check, so every request, postbacks included, reloads the controls
        /// from the service.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // An exception from any of the three steps is caught and discarded. Steps that already
            // ran keep their effect, later steps are skipped, and the page still renders.
            try
            {
                this.SetDefaultData();
                this.LoadData();
                ResponseScriptAfter(); //注册AjaxPro脚本
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 加载查询数据
        /// </summary>
        private void LoadData()
        {
            // All four combos get the same list instance, so each slot offers identical choices.
            var list = this.SelectData();
            IList<EnumItem> rcbList = list.ToList();
            this.rcbSalaryItem4.EnumItems = this.rcbSalaryItem3.EnumItems = this.rcbSalaryItem2.EnumItems = this.rcbSalaryItem1.EnumItems = rcbList;
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <returns></returns>
        private List<EnumItem> SelectData()
        {
            var list = new List<EnumItem>();
            // The query returns non-system, displayed items ordered by Code. The mobile columns
            // are fetched as well, but only Id, Code and Name are mapped into each EnumItem.
            string sqlWhere = "SalaryItemDTO.isSystem =0 AND SalaryItemDTO.Display=1 order by SalaryItemDTO.Code";
            var table = (ServiceFactory.getService() as ISalaryItemService).FindTable("Code,Name,Id,IsMobileTotalItem,MobileTotalItemIndex,MobileTotalItemShowTitle", sqlWhere);
            // A null or empty result produces an empty list rather than an error.
            if (table != null && table.Count > 0)
            {
                for (int i = 0; i < table.Count; i++)
                {
                    list.Add(new EnumItem()
                    {
                        Id = table[i]["Id"].ToString(),
                        Code = table[i]["Code"].ToString(),
                        Name = table[i]["Name"].ToString()
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// 赋默认值
        /// </summary>
        private void SetDefaultData()
        {
            // Fetches at most four flagged items ordered by MobileTotalItemIndex, and each slot
            // then takes the row whose index equals its number. For example, rows with indexes 1
            // and 3 fill slots 1 and 3 and leave 2 and 4 unchanged. With indexes 1, 1, 2, 3, 4,
            // the index-4 row is not among the four fetched, so slot 4 stays unset.
            var table = (ServiceFactory.getService() as ISalaryItemService).FindTable("Top 4 Code,Name,Id,IsMobileTotalItem,MobileTotalItemIndex,MobileTotalItemShowTitle", "SalaryItemDTO.isSystem =0 AND SalaryItemDTO.Display=1  AND SalaryItemDTO.IsMobileTotalItem=1 order by SalaryItemDTO.MobileTotalItemIndex");
            this.SetDefaultDataValue(this.rcbSalaryItem1, this.txtSalaryItem1, table, "MobileTotalItemIndex=1");
            this.SetDefaultDataValue(this.rcbSalaryItem2, this.txtSalaryItem2, table, "MobileTotalItemIndex=2");
            this.SetDefaultDataValue(this.rcbSalaryItem3, this.txtSalaryItem3, table, "MobileTotalItemIndex=3");
            this.SetDefaultDataValue(this.rcbSalaryItem4, this.txtSalaryItem4, table, "MobileTotalItemIndex=4");
        }

        /// <summary>
        /// 赋默认值
        /// </summary>
        /// <param name="rcbSalaryItem"></param>
        /// <param name="tb"></param>
        /// <param name="table"></param>
        /// <param name="where"></param>
        private void SetDefaultDataValue(RefComboBox rcbSalaryItem, TextBox tb, Ufida.T.EAP.Data.UFTable table, string where)
        {
            // The where string is a DataTable.Select filter expression. When several rows match
            // the first is used, and when none match the combo and text box keep their current
            // values.
            var rows = table.DataTable.Select(where);
            if (rows.Count() > 0)
            {
                rcbSalaryItem.Value = rows[0]["ID"].ToString();
                rcbSalaryItem.Code = rows[0]["Code"].ToString();
                rcbSalaryItem.Text = rows[0]["Name"].ToString();
                tb.Text = rows[0]["MobileTotalItemShowTitle"].ToString();
            }
        }

        /// <summary>
        /// 注册AjaxPro脚本
        /// </summary>
        private void ResponseScriptAfter()
        {
            // This runs only after the defaults and choices loaded without an exception, because a
            // throw in either step skips it.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(SetMobileSumSalaryItem)); //注册AjaxPro脚本
        }

        /// <summary>
        /// Client script calls this method. Items whose ID is null are removed before the list
        /// reaches the service, and the service's result goes back to the client unchanged.
        /// </summary>
        [AjaxMethod()]
        public object SetMobileSumSalaryItemIndex(List<SalaryItemDTO> wageItemNameIds)
        {  
            return (ServiceFactory.getService() as ISalaryItemService).SetMobileSumSalaryItemIndex(wageItemNameIds.Where(t => t.ID != null).ToList());
        }
    }
}
