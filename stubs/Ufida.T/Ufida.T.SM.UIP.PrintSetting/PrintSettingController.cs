// Stand-in for Ufida.T.SM.UIP.PrintSetting.PrintSettingController, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.UIP.PrintSetting
{
    public class PrintSettingController
    {
        public virtual Ufida.T.EAP.WebControls.Grid.TongGrid CurGrid { get; set; }
        public object Page { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        protected virtual void OnPreRender(EventArgs e)
        {
            throw new NotImplementedException();
        }

        public object GetGlobalResourceObject(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object settingGrid)
        {
            throw new NotImplementedException();
        }
    }
}
