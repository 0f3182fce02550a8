// Stand-in for Ufida.T.EAP.SystemObject.TongGrid.TableInfo, a grid's table layout, which no part holds: written from its callers.

namespace Ufida.T.EAP.SystemObject.TongGrid
{
    public class TableInfo : Ufida.T.EAP.SystemObject.TableInfo
    {
        public string ParentFieldName { get; set; }

        public string DtoName { get; set; }
        public string Title { get; set; }
        public dynamic ID { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public string Name { get; set; }
        public System.Collections.Generic.Dictionary<string, Ufida.T.EAP.WebControls.Grid.GridButtonInfo> AssistGridButton { get; set; }

        public object GetDynamicFieldValue(string p0)
        {
            throw new System.NotImplementedException();
        }

        public bool AllowAdd { get; set; }
        public bool AllowCopyNew { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowInsert { get; set; }
        public int EmptyRowCount { get; set; }
        public string OnEnterRow { get; set; }
        public string OnRefCboClick { get; set; }

        public void SetFieldValue(string p0, string p1)
        {
            throw new System.NotImplementedException();
        }
    }
}
