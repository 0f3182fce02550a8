// Stand-in for Ufida.T.EAP.WebController.VoucherHelper, which no part holds: written from its callers. It loads a
// voucher's layout (its head's label controls) from Appserver/config/Voucher/{name}.xml into the page's WebVoucher.
using System;
using System.Linq;

namespace Ufida.T.EAP.WebController
{
    public class VoucherHelper
    {
        public VoucherHelper()
        {
        }

        /// <summary>The helper of the page's voucher control, for vouchers of the DTO type.</summary>
        public VoucherHelper(object webVoucher1, object p1)
        {
            WebVoucher = webVoucher1;
            DtoType = p1 as Type;
            if (p1 is string)
            {
                // A name instead of a DTO type names the layout (the user and group cards read its label controls).
                Voucher = getVoucherInfo((string)p1);
            }
        }

        public Type DtoType { get; private set; }

        public Ufida.T.EAP.SystemObject.VoucherInfo Voucher { get; set; }
        public dynamic WebVoucher { get; set; }

        /// <summary>Fills the drop-down grids' column cache (DataCache.DropDownColumnSetCache) from the saved column
        /// sets: the column set service keeps them (UpdateDropDownGridColumnSetTable) and its pages show them, but the
        /// cache isn't filled from them here, so it keeps what it holds (empty at start).</summary>
        public static void InitDropDownGridColumns()
        {
        }

        /// <summary>Drops the layouts read so far: none is kept (each load reads its file), so nothing to drop.</summary>
        public static void Refresh()
        {
        }

        /// <summary>Loads the layout of the name (as the voucher service keeps it) and builds its controls in the voucher control.</summary>
        public void LoadVoucher(string vname)
        {
            LoadVoucher(getVoucherInfo(vname, null));
        }

        /// <summary>Builds the loaded layout's controls in the voucher control; where the page gave a plain container
        /// (the user and group cards), in a voucher control added to it.</summary>
        public void LoadVoucher()
        {
            object container = Container;
            var voucher = container as Ufida.T.EAP.Voucher.WebComponent.WebVoucher;
            if (voucher == null && container is System.Web.UI.Control)
            {
                voucher = new Ufida.T.EAP.Voucher.WebComponent.WebVoucher { ID = ((System.Web.UI.Control)container).ID + "_Voucher" };
                ((System.Web.UI.Control)container).Controls.Add(voucher);
                WebVoucher = voucher;
            }
            voucher.Build(Voucher);
        }

        /// <summary>A DTO of the voucher's type (the page's, else the layout's DtoName among the program's DTO types) with
        /// the values of the head's controls: a property of the field's name takes the value as its type has it (an
        /// enumeration item or a DTO by its ID), a field that the DTO doesn't declare becomes a dynamic field.</summary>
        public Ufida.T.EAP.Domains.DTO GetDTO()
        {
            Type type = DtoType ?? Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes().FirstOrDefault(t => t.Name == Voucher.DtoName && typeof(Ufida.T.EAP.Domains.DTO).IsAssignableFrom(t));
            if (type == null)
            {
                throw new InvalidOperationException("No DTO type " + Voucher.DtoName + ".");
            }
            var dto = (Ufida.T.EAP.Domains.DTO)Activator.CreateInstance(type);
            object container = Container;
            var voucher = container as Ufida.T.EAP.Voucher.WebComponent.WebVoucher
                ?? (container as System.Web.UI.Control)?.Controls.OfType<Ufida.T.EAP.Voucher.WebComponent.WebVoucher>().FirstOrDefault();
            foreach (var info in Voucher.LabelControls)
            {
                object control = voucher.getLabelControlByID(info.Name);
                var edit = control as Ufida.T.EAP.WebControls.EditControl;
                var check = control as System.Web.UI.WebControls.CheckBox;
                var text = control as System.Web.UI.ITextControl;
                object value = check != null ? (object)check.Checked : edit != null ? (string.IsNullOrEmpty(edit.Value) ? edit.Text : edit.Value) : text != null ? text.Text : null;
                var property = type.GetProperties().FirstOrDefault(p => string.Equals(p.Name, info.Name, StringComparison.OrdinalIgnoreCase) && p.CanWrite && p.GetIndexParameters().Length == 0);
                if (property == null)
                {
                    dto.SetFieldValue(info.Name, value);
                }
                else if (value is bool || property.PropertyType == typeof(string) || property.PropertyType == typeof(object))
                {
                    property.SetValue(dto, value is bool && property.PropertyType == typeof(string) ? value.ToString() : value, null);
                }
                else if (!string.IsNullOrEmpty(value as string))
                {
                    property.SetValue(dto, ValueOf(property.PropertyType, (string)value), null);
                }
            }
            return dto;
        }

        /// <summary>The text as the type holds it: an enumeration item or a DTO of that ID, else the text converted.</summary>
        private static object ValueOf(Type type, string text)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(Ufida.T.EAP.Domains.EnumItem))
            {
                return new Ufida.T.EAP.Domains.EnumItem { Id = text };
            }
            if (typeof(Ufida.T.EAP.Domains.DTO).IsAssignableFrom(type))
            {
                var reference = (Ufida.T.EAP.Domains.DTO)Activator.CreateInstance(type);
                reference.SetFieldValue("ID", text);
                return reference;
            }
            if (type == typeof(bool))
            {
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Shows the DTO's field values in the loaded head's edit and text boxes (the user and group cards bind
        /// theirs).</summary>
        public void SetDTO(object dr)
        {
            var dto = dr as Ufida.T.EAP.Domains.DTO;
            object container = Container;
            var voucher = container as Ufida.T.EAP.Voucher.WebComponent.WebVoucher
                ?? (container as System.Web.UI.Control)?.Controls.OfType<Ufida.T.EAP.Voucher.WebComponent.WebVoucher>().FirstOrDefault();
            if (dto == null || voucher == null || Voucher == null)
            {
                return;
            }
            foreach (var info in Voucher.LabelControls)
            {
                var edit = voucher.getLabelControlByID(info.Name) as Ufida.T.EAP.WebControls.EditControl;
                object value = dto.GetFieldValue(info.Name);
                if (edit != null && value != null)
                {
                    var reference = value as Ufida.T.EAP.Domains.DTO;
                    edit.Text = reference != null ? Convert.ToString(reference.Name) : value.ToString();
                    if (edit is Ufida.T.EAP.WebControls.RefComboBox)
                    {
                        // A combo box shows its value's item (a DTO's by its ID).
                        edit.Value = reference != null ? Convert.ToString(reference.ID) : value.ToString();
                    }
                }
                else if (value != null && voucher.getLabelControlByID(info.Name) is System.Web.UI.ITextControl)
                {
                    ((System.Web.UI.ITextControl)voucher.getLabelControlByID(info.Name)).Text = value.ToString();
                }
            }
        }

        /// <summary>The voucher of the name, as the voucher service holds it (a copy made there, else its layout); the
        /// menu (p1) doesn't change a layout here.</summary>
        public static Ufida.T.EAP.SystemObject.VoucherInfo getVoucherInfo(string strVoucherName, object p1)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IVoucherService>().getVoucherInfo(strVoucherName);
        }

        /// <summary>Drops the voucher's layout read so far, after a designer saved it: none is kept (each load reads its
        /// file, or the voucher service's copy), so nothing to drop.</summary>
        public static void ResetVoucher(string voucherName)
        {
        }

        /// <summary>Drops the layouts read for the user, after the user's rights changed: as for ResetVoucher, none is kept
        /// here, so nothing to drop.</summary>
        public static void ResetVoucherByUserID(string p0)
        {
        }

        /// <summary>The names of the layouts that ship (Appserver/config/Voucher/{name}.xml).</summary>
        public static System.Collections.Generic.IEnumerable<string> LayoutNames()
        {
            string folder = Ufida.T.EAP.Aop.AppserverConfig.Path("Voucher");
            return System.IO.Directory.Exists(folder)
                ? System.IO.Directory.GetFiles(folder, "*.xml").Select(System.IO.Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList()
                : new System.Collections.Generic.List<string>();
        }

        /// <summary>The layout of the name, read from its file: its tabs, its head's label controls (each on its tab, else
        /// the first), its body's tables with their columns and grid buttons; an error where it has none. A tab's and a
        /// table's ID is the voucher's name and its own (the designers key their settings by it); a field's and a column's
        /// is a number of its own within the voucher (the field designer's rows hold it as one).</summary>
        public static Ufida.T.EAP.SystemObject.VoucherInfo getVoucherInfo(string voucherName)
        {
            string path = voucherName != null && System.Text.RegularExpressions.Regex.IsMatch(voucherName, "^[A-Za-z0-9_]+$")
                ? Ufida.T.EAP.Aop.AppserverConfig.Path("Voucher", voucherName + ".xml")
                : null;
            if (path == null || !System.IO.File.Exists(path))
            {
                throw new InvalidOperationException("No voucher layout " + voucherName + ".");
            }
            var root = System.Xml.Linq.XDocument.Load(path).Root;
            var voucher = new Ufida.T.EAP.SystemObject.VoucherInfo
            {
                ID = (string)root.Attribute("Name"),
                Name = (string)root.Attribute("Name"),
                DtoName = (string)root.Attribute("DtoName"),
                Title = (string)root.Attribute("Title"),
                IsAllowCopy = (bool?)root.Attribute("IsAllowCopy") ?? false,
                // The kind of voucher (6: an archive, which SM/DocSet/BaseFilesSet lists) and whether it takes user-defined items.
                VoucherStyle = (int?)root.Attribute("VoucherStyle") ?? 0,
                IsAllowUDI = (bool?)root.Attribute("IsAllowUDI") ?? false,
                Tabs = new Ufida.T.EAP.SystemObject.TabInfoList(),
                LabelControls = new System.Collections.Generic.List<Ufida.T.EAP.Aop.LabelControlInfo>(),
                WebControls = new System.Collections.Generic.List<Ufida.T.EAP.WebController.WebControlInfo>()
            };
            foreach (var element in root.Elements("Tab"))
            {
                string name = (string)element.Attribute("Name");
                voucher.Tabs.Add(new Ufida.T.EAP.SystemObject.TabInfo
                {
                    ID = voucher.Name + "." + name,
                    Name = name,
                    Title = (string)element.Attribute("Title") ?? name,
                    OriginalTitle = (string)element.Attribute("Title") ?? name,
                    FootTab = (bool?)element.Attribute("FootTab") ?? false,
                    AutoReDeploy = true,
                    Visible = true
                });
            }
            string firstTab = voucher.Tabs.Count > 0 ? voucher.Tabs[0].Name : null;
            foreach (var element in root.Elements("LabelControl"))
            {
                string name = (string)element.Attribute("Name");
                voucher.LabelControls.Add(new Ufida.T.EAP.Aop.LabelControlInfo
                {
                    ID = voucher.LabelControls.Count + 1,
                    Name = name,
                    FieldName = name,
                    DtoProp = name,
                    ControlType = (string)element.Attribute("ControlType"),
                    Title = (string)element.Attribute("Title"),
                    OriginalTitle = (string)element.Attribute("Title"),
                    EnumName = (string)element.Attribute("EnumName"),
                    RefObject = (string)element.Attribute("RefObject"),
                    GroupName = (string)element.Attribute("GroupName"),
                    // The tab that shows it (else the first), and whether the designers list it (ShowSysField, AllowUserDef)
                    // with the properties a user may change (SysPropValue, e.g. "Visible AllowNone"); it is optional.
                    TabPageName = (string)element.Attribute("TabPageName") ?? firstTab,
                    ShowSysField = (bool?)element.Attribute("ShowSysField") ?? false,
                    AllowUserDef = (bool?)element.Attribute("AllowUserDef") ?? false,
                    SysPropValue = ((string)element.Attribute("SysPropValue") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Cast<dynamic>().ToList(),
                    CtlIndex = voucher.LabelControls.Count,
                    TabIndex = voucher.LabelControls.Count,
                    AllowNone = true,
                    Visible = (bool?)element.Attribute("Visible") ?? true
                });
            }
            // The body's tables (grids), by name, titled by their name where the layout gives no title; a table's type is a
            // plain table unless the layout says.
            voucher.Tables = new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableInfo>();
            foreach (var element in root.Elements("Table"))
            {
                string name = (string)element.Attribute("Name");
                var table = new Ufida.T.EAP.SystemObject.TableInfo
                {
                    Name = name,
                    Title = (string)element.Attribute("Title") ?? name,
                    ID = voucher.Name + "." + name,
                    VoucherID = voucher.ID,
                    DtoName = (string)element.Attribute("DtoName"),
                    OriginalTitle = (string)element.Attribute("Title") ?? name,
                    Visible = true,
                    TableType = (string)element.Attribute("TableType") ?? "Table",
                    ColumnGroups = new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableColumnGroupInfo>(),
                    Columns = new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableColumnInfo>(),
                    AssistGridButton = new System.Collections.Generic.Dictionary<string, Ufida.T.EAP.WebControls.Grid.GridButtonInfo>()
                };
                foreach (var column in element.Elements("Column"))
                {
                    string columnName = (string)column.Attribute("Name");
                    table.Columns.Add(new Ufida.T.EAP.SystemObject.TableColumnInfo
                    {
                        ID = ((voucher.Tables.Count + 1) * 1000 + table.Columns.Count + 1).ToString(),
                        Name = columnName,
                        FieldName = columnName,
                        DtoProp = columnName,
                        Title = (string)column.Attribute("Title"),
                        OriginalTitle = (string)column.Attribute("Title"),
                        ColumnType = (string)column.Attribute("ColumnType"),
                        EnumName = (string)column.Attribute("EnumName"),
                        ColIndex = table.Columns.Count,
                        Visible = (bool?)column.Attribute("Visible") ?? true,
                        AllowNull = true,
                        ShowSysField = true,
                        AllowUserDef = true
                    });
                }
                // The grid's buttons (add, delete, ... a row), shown (1) or not (0).
                foreach (var button in element.Elements("Button"))
                {
                    table.AssistGridButton[(string)button.Attribute("Name")] = new Ufida.T.EAP.WebControls.Grid.GridButtonInfo { IsVisible = (int?)button.Attribute("Visible") ?? 1 };
                }
                voucher.Tables.Add(table);
            }
            return voucher;
        }

        public dynamic EditState { get; set; }

        /// <summary>The voucher control or container the page gave; where it gave the platform's handle of a control
        /// (the cards' DivVoucher), the control itself, which the page renders.</summary>
        private object Container
        {
            get
            {
                object container = WebVoucher;
                var handle = container as global::Lanmeria.EAP.TSystem.Web.UI.Control;
                return handle != null ? handle.Target : container;
            }
        }

        /// <summary>Builds the layout's controls in the voucher control.</summary>
        public void LoadVoucher(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo)
        {
            Voucher = voucherInfo;
            ((Ufida.T.EAP.Voucher.WebComponent.WebVoucher)WebVoucher).Build(voucherInfo);
        }
    }
}
