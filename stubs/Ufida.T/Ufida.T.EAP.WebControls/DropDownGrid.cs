// Stand-in for Ufida.T.EAP.WebControls.DropDownGrid, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class DropDownGrid : global::Lanmeria.EAP.TSystem.Web.UI.Control
    {
        /// <summary>The control's own ID, so that the page's FindControl finds it.</summary>
        public new string ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }

        /// <summary>The client id mode as the platform's enumeration (System.Web's, under the platform's names).</summary>
        public new Lanmeria.EAP.TSystem.Web.UI.ClientIDMode ClientIDMode
        {
            get { return (Lanmeria.EAP.TSystem.Web.UI.ClientIDMode)base.ClientIDMode; }
            set { base.ClientIDMode = (System.Web.UI.ClientIDMode)value; }
        }

        public bool AllowEdit { get; set; }
        public string AllRefDropDownFields { get; set; }
        public bool ShowAddButton { get; set; }
        public bool ShowEditButton { get; set; }
        public bool ShowFindButton { get; set; }
        public bool AutoHover { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public string RefControlID { get; set; }
        public bool AutoLoadData { get; set; }

        public System.Web.UI.AttributeCollection Attributes { get; } = new System.Web.UI.AttributeCollection(new System.Web.UI.StateBag());

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
