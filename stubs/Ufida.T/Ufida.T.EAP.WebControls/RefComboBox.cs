// Stand-in for Ufida.T.EAP.WebControls.RefComboBox: the platform's combo box over the items of an enumeration.
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.EAP.Domains;

namespace Ufida.T.EAP.WebControls
{
    public class RefComboBox : EditControl
    {
        public RefComboBox() : base(HtmlTextWriterTag.Select)
        {
        }

        public IList<EnumItem> EnumItems { get; set; }

        public string EnumName { get; set; }

        public string DropDownPanelID { get; set; }

        public bool AllowAdd { get; set; }

        public string OnRefChanged { get; set; }

        public string Code { get; set; }

        /// <summary>One option an item, the item whose Id is the Value selected.</summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (EnumItem item in EnumItems ?? new List<EnumItem>())
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Id ?? string.Empty);
                if (item.Id == Value)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(item.Name ?? string.Empty);
                writer.RenderEndTag();
            }
        }

        public string RefAddPage { get; set; }
        public bool AllowColumnSet { get; set; }
        public bool AutoLoadData { get; set; }
        public bool RefAddButtonVisible { get; set; }
        public EnumDropDownStyle DropDownStyle { get; set; }
        public string RefObject { get; set; }

        public bool ShowEmptyRow { get; set; }
        public bool RenderInitScript { get; set; }
        public string RefDataSource { get; set; }
        public bool ShowRefButton { get; set; }
        public bool ShowComboButton { get; set; }
        public string DropDownWhere { get; set; }
        public string RefWhere { get; set; }
        public string RefDropDownFields { get; set; }
        public string RefPage { get; set; }
        public bool RefCategoryTreeVisible { get; set; }
        public string RefShowField { get; set; }
        public string ControlType { get; set; }
        public bool AllowInput { get; set; }
        public string RefAddPageWidth { get; set; }
        public string RefAddPageHeight { get; set; }
        public bool AllowFilterSet { get; set; }
        public bool RefContinuumSelectButtonVisible { get; set; }
        public string RefBussCode { get; set; }
        public bool AutoHover { get; set; }
        public string RefEditPage { get; set; }
        public bool IsShowAllEnumItems { get; set; }
        public string OnValueChange { get; set; }
        public bool ReadOnly { get; set; }
        public bool AllowEditColumn { get; set; }
        public string OnRefCboClick { get; set; }
        public string OnComboClick { get; set; }
        public string RefSelectFields { get; set; }

        /// <summary>An attribute that the browser's script reads from the rendered control.</summary>
        public void AddExtendAttribute(string p0, string p1)
        {
            Attributes[p0] = p1;
        }

        /// <summary>Adds a choice of the name and value.</summary>
        public void AddItem(string p0, string p1)
        {
            (EnumItems = EnumItems ?? new List<EnumItem>()).Add(new EnumItem { Name = p0, Code = p1, Id = p1 });
        }

        public bool AutoFilter { get; set; }

        public string BeforeDropDown { get; set; }
        public string Skin { get; set; }
        public string SkinsPath { get; set; }
        public string OnSelectItem { get; set; }
    }
}
