// Stand-in for Ufida.T.BAP.Web.Base.TongPage, the platform's page with a controller (a view whose controls the
// controller drives), which no part holds. It is an RWS page: on load it makes the controller context, collects the
// page's controls and asks for its controller; the controllers live in the platform's UI assemblies, which no part
// holds, so a page whose controller can't be had runs with none. A controller that the page's own code gives runs as its
// base declares (a wizard step's: Init, its scripts, then StepLoad).
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.BAP.Web.Base
{
    public class TongPage : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected virtual string ViewName
        {
            get { return GetType().Name; }
        }

        /// <summary>Loads the objects that a page names by type and assembly ("Type, Assembly").</summary>
        public ObjectLoader Loader { get; set; } = new ObjectLoader();

        public class ObjectLoader
        {
            /// <summary>A new object of the named type; none where the type's assembly can't be had.</summary>
            public T LoadObjectByType<T>(string typeName) where T : class
            {
                Type type = Type.GetType(typeName, false);
                return type == null ? null : Activator.CreateInstance(type) as T;
            }

            /// <summary>A new object of the named type; none where the type's assembly can't be had.</summary>
            public object LoadObjectByType(string typeName)
            {
                return LoadObjectByType<object>(typeName);
            }
        }
        public dynamic OnButton1Click { get; set; }

        /// <summary>The controller that GetController gave on load (null where none can be had).</summary>
        public dynamic CurrentController { get; set; }

        /// <summary>The controls that CollectControls gave on load, by the names the controller knows them by.</summary>
        public Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> ViewControls { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ControllerContext ctx = GetControllerContext();
            ViewControls = CollectControls() ?? new Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control>();
            ctx.Controls = new Dictionary<string, System.Web.UI.Control>();
            foreach (KeyValuePair<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> control in ViewControls)
            {
                ctx.Controls[control.Key] = control.Value != null ? control.Value.Target : null;
            }
            try
            {
                CurrentController = GetController(ctx);
            }
            catch (System.IO.FileNotFoundException)
            {
                // The controller's assembly is one of the platform's, which no part holds.
                CurrentController = null;
            }
            // A controller that the page's own code gives, on a base that declares how it runs, runs so.
            var step = CurrentController as Ufida.T.EAP.DataStruct.Context.OpeningSyncStepController;
            if (step != null)
            {
                step.Run(ctx);
            }
        }

        protected virtual ControllerContext GetControllerContext()
        {
            // The platform's page configuration isn't here: a page runs with empty module, subsystem and controller settings.
            return new ControllerContext
            {
                View = this,
                ConfigModule = new Ufida.T.BAP.Web.Config.ModuleElement(),
                ConfigSubsystem = new Ufida.T.BAP.Web.Config.SubsystemElement(),
                ConfigController = new Ufida.T.BAP.Web.Config.ControllerElement()
            };
        }

        protected virtual IController GetController(ControllerContext ctx)
        {
            return GetDefaultController(ctx);
        }

        protected virtual IController GetDefaultController(ControllerContext ctx)
        {
            return null;
        }

        protected virtual Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            return new Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control>();
        }

        /// <summary>The controls that the page added, as the page's list (a page drops one that it moved into another).</summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.ControlCollection WebControls
        {
            get { return Controls; }
        }

        protected virtual void ConvertToResult(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
        }

        /// <summary>The assembly's generic type of the name, made over the given type arguments.</summary>
        public Type GetGenericType(System.Reflection.Assembly baseAssembly, string p1, Type dtoType)
        {
            return GetGenericType(baseAssembly, p1, new[] { dtoType });
        }

        public Type GetGenericType(System.Reflection.Assembly webAssembly, string p1, Type srvType, Type dtoType)
        {
            return GetGenericType(webAssembly, p1, new[] { srvType, dtoType });
        }

        /// <summary>The value of the controller's configured property; null where it isn't configured.</summary>
        public string GetControllerPropValue(ControllerContext ctx, string p1)
        {
            System.Configuration.KeyValueConfigurationElement value = ctx.ConfigController.ControllerProperties[p1];
            return value == null ? null : value.Value;
        }

        /// <summary>The type of the name ("Type, Assembly"); null where none is named or it can't be had.</summary>
        public Type GetTypeByName(string dtoType)
        {
            return string.IsNullOrEmpty(dtoType) ? null : Type.GetType(dtoType);
        }

        public Type GetGenericType(System.Reflection.Assembly coreAssembly, string p1, Type[] p2)
        {
            return coreAssembly.GetType(p1, true).MakeGenericType(p2);
        }

        public void AddControls(global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl voucherContainer, global::Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder onlineTips, global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl advi)
        {
            AddControls((object)voucherContainer);
            AddControls((object)onlineTips);
            AddControls((object)advi);
        }

        public dynamic ProessBarStatus { get; set; }
    }
}
