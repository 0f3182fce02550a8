// Stand-in for Ufida.T.EAP.DataStruct.Context.OpeningSyncStepController, which no part holds: written from its callers
// (the opening balance sync wizard's step controllers), which TongPage runs.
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

        /// <summary>The context of the page that the step drives, which Init keeps.</summary>
        protected Ufida.T.BAP.Web.Base.ControllerContext Context { get; private set; }

        /// <summary>Runs the step as the wizard runs it on its page: Init with the page's context, the step's scripts, then
        /// StepLoad.</summary>
        public void Run(Ufida.T.BAP.Web.Base.ControllerContext context)
        {
            Init(context);
            ImportJsFile();
            StepLoad();
        }

        /// <summary>The step's scripts: the base has none of its own.</summary>
        protected virtual void ImportJsFile()
        {
        }

        /// <summary>The step's work on load: the base does none of its own.</summary>
        protected virtual void StepLoad()
        {
        }

        /// <summary>Keeps the page's context; the step is a postback where its page is.</summary>
        protected virtual void Init(Ufida.T.BAP.Web.Base.ControllerContext context)
        {
            Context = context;
            IsPostBack = context.View != null && context.View.IsPostBack;
        }

        protected virtual void RenderJsContent(List<string> render)
        {
            throw new NotImplementedException();
        }

        /// <summary>Puts the script file (a path under the web root) on the step's page.</summary>
        public void AddJsFile(string p0)
        {
            Context.View.ClientScript.RegisterClientScriptInclude(p0, System.Web.VirtualPathUtility.ToAbsolute("~/" + p0));
        }

        /// <summary>The text of a global resource's key (the key itself where none holds it), as the pages read it.</summary>
        public dynamic GetGlobalResourceObject(string p0, string p1)
        {
            return Lanmeria.EAP.RWS.Base.Abstractions.PageAspx.ResourceHelper.GetResourceValue(p0, p1);
        }

        public void SetNavigatorButtonState(string p0, Ufida.T.BAP.Web.Navigator.FunctionState disable)
        {
            NavigatorButtonStates[p0] = disable;
        }
    }
}
