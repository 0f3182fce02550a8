// Stand-in for Ufida.T.EAP.DataStruct.Context.PageAscx, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class PageAscx : System.Web.UI.Page
    {
        public virtual AscxStyle Style { get; set; }
        public dynamic Request { get; set; }
        public dynamic Page { get; set; }
        public string ID { get; set; }

        protected virtual void Control_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Control_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object labelTitle)
        {
            throw new NotImplementedException();
        }

        public string GetGlobalResourceObject(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
