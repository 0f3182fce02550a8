// Stand-in for Lanmeria.EAP.RWS.Base.Abstractions.PageAscx, the RWS user-control base: as PageAspx for a page, the host
// fills the control fields, runs Control_PreLoad, Page_Load and Control_LoadComplete inside System.Web's lifecycle, and
// writes the added controls through the platform's RenderControl, then the results.
using System;
using System.Collections.Generic;
using System.Web.UI;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.Base.Abstractions
{
    public abstract class PageAscx : UserControl
    {
        private readonly PageLoadContext loadContext = new PageLoadContext();
        private bool loadCompleted;

        protected PageAscx()
        {
            // A control that AjaxPro's handler creates for an [AjaxMethod] stands on no page: it takes a page of the
            // request's context, so that its Request, Response and Session are those of the call. One that a page creates
            // while the call runs the page (Server.Execute: the page is the current handler) stands on that page.
            System.Web.HttpContext current = System.Web.HttpContext.Current;
            if (current != null && current.CurrentHandler != null && current.CurrentHandler.GetType().Namespace == "AjaxPro")
            {
                var page = new Lanmeria.EAP.TSystem.Web.UI.Page();
                RwsHost.BindToRequest(page, current);
                base.Page = page;
            }
            RwsHost.FillControlFields(this, typeof(PageAscx));
        }

        /// <summary>The size that the control declares.</summary>
        public virtual AscxStyle Style
        {
            get { return AscxStyle.Unknown; }
        }

        /// <summary>The page that holds the control, as the platform's page.</summary>
        public new Lanmeria.EAP.TSystem.Web.UI.Page Page
        {
            get { return base.Page as Lanmeria.EAP.TSystem.Web.UI.Page; }
        }

        /// <summary>A cast of the control to the platform's page: the page that holds it (whose Title a page sets so).</summary>
        public static explicit operator Lanmeria.EAP.TSystem.Web.UI.Page(PageAscx control)
        {
            return control == null ? null : control.Page;
        }

        public new Lanmeria.EAP.TSystem.Web.UI.ClientIDMode ClientIDMode
        {
            get { return (Lanmeria.EAP.TSystem.Web.UI.ClientIDMode)base.ClientIDMode; }
            set { base.ClientIDMode = (System.Web.UI.ClientIDMode)value; }
        }

        /// <summary>The results that the control added in Control_LoadComplete.</summary>
        public IList<IResult> Results
        {
            get { return loadContext.Results; }
        }

        protected override bool SupportAutoEvents
        {
            get { return false; }
        }

        protected virtual void Control_PreLoad()
        {
        }

        protected virtual void Control_LoadComplete(PageLoadContext context)
        {
        }

        /// <summary>Adds a control, or each control of an array of them, to those that the control renders.</summary>
        public void AddControls(object controls)
        {
            var list = controls as System.Collections.IEnumerable;
            if (list != null)
            {
                foreach (object control in list)
                {
                    AddControls(control);
                }
                return;
            }
            var added = controls as System.Web.UI.Control;
            var handle = added as Lanmeria.EAP.TSystem.Web.UI.Control;
            if (handle != null)
            {
                added = handle.Target;
            }
            if (added != null && added != this && !Controls.Contains(added))
            {
                Controls.Add(added);
            }
        }

        /// <summary>The control's text for a key of a global resource class; the key itself where the resource holds none.</summary>
        protected new string GetGlobalResourceObject(string classKey, string resourceKey)
        {
            return PageAspx.ResourceHelper.GetResourceValue(classKey, resourceKey);
        }

        /// <summary>The controls' access to the global resources by class and key (the key itself where none holds it).</summary>
        protected static class ResourceHelper
        {
            public static string GetResourceValue(string classKey, string resourceKey)
            {
                return PageAspx.ResourceHelper.GetResourceValue(classKey, resourceKey);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Control_PreLoad();
            if (base.Page != null)
            {
                base.Page.LoadComplete += (sender, args) => RunLoadComplete();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RwsHost.RunPageLoad(this, e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // A control added after the page's LoadComplete completes its load here.
            RunLoadComplete();
            base.OnPreRender(e);
        }

        private void RunLoadComplete()
        {
            if (!loadCompleted)
            {
                loadCompleted = true;
                Control_LoadComplete(loadContext);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            var platformWriter = Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriter.From(writer);
            RenderControl(platformWriter);
            foreach (IResult result in loadContext.Results)
            {
                result.Render(platformWriter);
            }
        }

        /// <summary>Writes the added controls; a control that lays itself out overrides it.</summary>
        public virtual void RenderControl(Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriter writer)
        {
            RenderChildren(writer);
        }
    }
}
