// Stand-in for the platform's grid layout service (ITongGridService): a grid's table layout is the one last saved here,
// else the one that ships (Appserver/config/Table/{name}.xml); none where neither is.
using System;
using System.Collections.Concurrent;

namespace Ufida.T.EAP.WebControls.Grid
{
    public class TongGridService : ITongGridService
    {
        private readonly ConcurrentDictionary<string, Ufida.T.EAP.SystemObject.TongGrid.TableInfo> saved =
            new ConcurrentDictionary<string, Ufida.T.EAP.SystemObject.TongGrid.TableInfo>(StringComparer.OrdinalIgnoreCase);

        public Ufida.T.EAP.SystemObject.TongGrid.TableInfo GetTableInfo(string tableName)
        {
            Ufida.T.EAP.SystemObject.TongGrid.TableInfo table;
            if (tableName != null && saved.TryGetValue(tableName, out table))
            {
                return (Ufida.T.EAP.SystemObject.TongGrid.TableInfo)table.Clone();
            }
            return ReadLayout(tableName);
        }

        /// <summary>Keeps the layout (a copy) under its name; the grouped flag changes nothing here.</summary>
        public void SaveTableInfo(Ufida.T.EAP.SystemObject.TongGrid.TableInfo tableInfo, bool p1)
        {
            saved[tableInfo.Name] = (Ufida.T.EAP.SystemObject.TongGrid.TableInfo)tableInfo.Clone();
        }

        /// <summary>The layout of the name that ships: its columns in their order; null where none ships.</summary>
        public static Ufida.T.EAP.SystemObject.TongGrid.TableInfo ReadLayout(string name)
        {
            string path = name != null && System.Text.RegularExpressions.Regex.IsMatch(name, "^[A-Za-z0-9_]+$")
                ? Ufida.T.EAP.Aop.AppserverConfig.Path("Table", name + ".xml")
                : null;
            if (path == null || !System.IO.File.Exists(path))
            {
                return null;
            }
            var root = System.Xml.Linq.XDocument.Load(path).Root;
            var table = new Ufida.T.EAP.SystemObject.TongGrid.TableInfo
            {
                ID = (string)root.Attribute("Name"),
                Name = (string)root.Attribute("Name"),
                DtoName = (string)root.Attribute("DtoName"),
                Title = (string)root.Attribute("Title"),
                Visible = true,
                Status = Ufida.T.EAP.Domains.DTOStatus.Original,
                Columns = new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo>()
            };
            int index = 0;
            foreach (var element in root.Elements("Column"))
            {
                string columnName = (string)element.Attribute("Name");
                table.Columns.Add(new Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo
                {
                    ID = index + 1,
                    Name = columnName,
                    FieldName = columnName,
                    Title = (string)element.Attribute("Title"),
                    OriginalTitle = (string)element.Attribute("Title"),
                    FieldType = (string)element.Attribute("ColumnType"),
                    ColIndex = index++,
                    Visible = (bool?)element.Attribute("Visible") ?? true,
                    ReadOnly = (bool?)element.Attribute("ReadOnly") ?? false,
                    // A column of a layout that ships is the system's, shown and open to the user's definition unless it says otherwise.
                    ShowSysField = (bool?)element.Attribute("ShowSysField") ?? true,
                    AllowUserDef = (bool?)element.Attribute("AllowUserDef") ?? true,
                    Status = Ufida.T.EAP.Domains.DTOStatus.Original
                });
            }
            return table;
        }
    }
}
