// Stand-in for Ufida.T.EAP.DataStruct.Context.OpeningSyncStepController, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class OpeningSyncStepController
    {
        public dynamic FunctionState { get; set; }
        public bool IsPostBack { get; set; }
        public string Action { get; set; }
        public bool IsBack { get; set; }

        protected virtual void ImportJsFile()
        {
            throw new NotImplementedException();
        }

        protected virtual void StepLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Init(Ufida.T.BAP.Web.Base.ControllerContext context)
        {
            throw new NotImplementedException();
        }

        protected virtual void RenderJsContent(List<string> render)
        {
            throw new NotImplementedException();
        }

        public void AddJsFile(string p0)
        {
            throw new NotImplementedException();
        }

        public dynamic GetGlobalResourceObject(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void SetNavigatorButtonState(string p0, object disable)
        {
            throw new NotImplementedException();
        }
    }
}
