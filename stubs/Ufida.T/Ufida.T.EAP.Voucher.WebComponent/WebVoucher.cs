// Stand-in for Ufida.T.EAP.Voucher.WebComponent.WebVoucher, which no part holds: written from its callers. The voucher
// control: a div that holds the head's controls and the body's grids that a layout (VoucherHelper.LoadVoucher) gives it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.EAP.Voucher.WebComponent
{
    public class WebVoucher : System.Web.UI.WebControls.WebControl
    {
        public WebVoucher() : base(System.Web.UI.HtmlTextWriterTag.Div)
        {
        }

        public new string ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }

        private readonly Dictionary<string, System.Web.UI.Control> labelControls = new Dictionary<string, System.Web.UI.Control>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Builds the head's controls of the layout, one per label control: a combo box (of its enumeration's items,
        /// or of a reference), a radio button (of its group), a check box, a plain text box (Text), else an edit box.</summary>
        public void Build(Ufida.T.EAP.SystemObject.VoucherInfo voucher)
        {
            foreach (var info in voucher.LabelControls ?? new List<Ufida.T.EAP.Aop.LabelControlInfo>())
            {
                System.Web.UI.Control control;
                if (info.ControlType == "RadioButton")
                {
                    control = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton { GroupName = info.GroupName, Text = info.Title };
                }
                else if (info.ControlType == "Text")
                {
                    control = new VoucherTextBox();
                }
                else if (info.ControlType == "CheckBox")
                {
                    control = new VoucherCheckBox { Text = info.Title };
                }
                else if (info.ControlType == "RefComboBox")
                {
                    var items = string.IsNullOrEmpty(info.EnumName) ? new Ufida.T.EAP.Domains.EnumItem[0]
                        : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumValues(info.EnumName);
                    control = new Ufida.T.EAP.WebControls.RefComboBox { EnumName = info.EnumName, RefObject = info.RefObject, EnumItems = items.ToList() };
                }
                else
                {
                    control = new Ufida.T.EAP.WebControls.EditControl();
                }
                control.ID = info.Name;
                control.Visible = info.Visible;
                labelControls[info.Name] = control;
                Controls.Add(control);
            }
            // A grid for each of the body's tables, in the layout's order, with a column for each of the table's columns
            // (a reference or enumeration column where the layout says RefComboBox).
            foreach (var table in voucher.Tables ?? new List<Ufida.T.EAP.SystemObject.TableInfo>())
            {
                var grid = new Ufida.T.EAP.WebControls.Grid.TongGrid { ID = table.Name };
                foreach (var column in table.Columns ?? new List<Ufida.T.EAP.SystemObject.TableColumnInfo>())
                {
                    var gridColumn = column.ColumnType == "RefComboBox"
                        ? new Ufida.T.EAP.Aop.RefComboColumn { EnumName = column.EnumName }
                        : new Ufida.T.EAP.WebControls.Grid.TongColumn();
                    gridColumn.Name = column.Name;
                    gridColumn.Title = column.Title;
                    gridColumn.Visible = column.Visible;
                    grid.Columns.Add(gridColumn);
                }
                // The grid's table layout, as a page reads it to add columns and loads it again (LoadTableInfo).
                grid.TableInfo = new Ufida.T.EAP.SystemObject.TongGrid.TableInfo
                {
                    ID = table.ID, Name = table.Name, Title = table.Title, DtoName = table.DtoName, Visible = table.Visible,
                    Columns = (table.Columns ?? new List<Ufida.T.EAP.SystemObject.TableColumnInfo>()).Cast<Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo>().ToList(),
                    ColumnGroups = new List<Ufida.T.EAP.SystemObject.TongGrid.TableColumnGroupInfo>()
                };
                (Grids = Grids ?? new List<dynamic>()).Add(grid);
                Controls.Add(grid);
            }
        }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public bool AutoSetFocus { get; set; }
        public List<dynamic> Grids { get; set; }

        public bool ShowPopToolBar { get; set; }
        public dynamic LabelAlignment { get; set; }

        /// <summary>How the head's labels are aligned; the files write both Right and right.</summary>
        public enum EnumAlignment
        {
            Left,
            Right,
            right,
            DYNAMIC
        }

        public bool ShowTable { get; set; }
        public bool ShowTitle { get; set; }
        public bool ShowFoot { get; set; }
        public bool ShowHead { get; set; }
        public string OnRefChanged { get; set; }
        public bool EnableGridViewState { get; set; }
        public bool AutoDataCheck { get; set; }
        public int SkipHeight { get; set; }
        public bool NoHeightStyle { get; set; }
        public string AfterLoadVoucherClientEvent { get; set; }
        public string OnValueChange { get; set; }

        /// <summary>The head's control of the field name, or null.</summary>
        public dynamic getLabelControlByID(string p0)
        {
            System.Web.UI.Control control;
            return labelControls.TryGetValue(p0, out control) ? control : null;
        }

        /// <summary>The head's controls, in the layout's order.</summary>
        public List<System.Web.UI.WebControls.WebControl> WebControls
        {
            get { return labelControls.Values.OfType<System.Web.UI.WebControls.WebControl>().ToList(); }
        }

        public new object FindControl(string p0)
        {
            return getLabelControlByID(p0);
        }

        public dynamic getLabelControl(string p0)
        {
            return getLabelControlByID(p0);
        }

        public string OnBodyValueChange { get; set; }
    }
}
