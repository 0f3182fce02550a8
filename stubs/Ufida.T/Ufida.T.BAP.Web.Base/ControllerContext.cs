// Stand-in for Ufida.T.BAP.Web.Base.ControllerContext, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.BAP.Web.Base
{
    public class ControllerContext
    {
        public TongPage View { get; set; }
        public Ufida.T.BAP.Web.Config.ModuleElement ConfigModule { get; set; }
        public Ufida.T.BAP.Web.Config.SubsystemElement ConfigSubsystem { get; set; }
        public Ufida.T.BAP.Web.Config.ControllerElement ConfigController { get; set; }
        public SubsystemsSection ConfigSubsystemsSection { get; set; }
        public dynamic ConfigPage { get; set; }
        public dynamic ConfigPagesSection { get; set; }
        /// <summary>The page's controls that its CollectControls names, by name (each the control itself).</summary>
        public System.Collections.Generic.Dictionary<string, System.Web.UI.Control> Controls { get; set; }
    }
}
