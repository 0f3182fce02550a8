// Stand-in for Ufida.T.EAP.DataStruct.Context.OpeningSyncStepController, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class OpeningSyncStepController : Ufida.T.BAP.Web.Base.IController
    {
        /// <summary>The state that the step set for each of the wizard's buttons, by name.</summary>
        public Dictionary<string, Ufida.T.BAP.Web.Navigator.FunctionState> NavigatorButtonStates = new Dictionary<string, Ufida.T.BAP.Web.Navigator.FunctionState>();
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

        public void SetNavigatorButtonState(string p0, Ufida.T.BAP.Web.Navigator.FunctionState disable)
        {
            NavigatorButtonStates[p0] = disable;
        }
    }
}
