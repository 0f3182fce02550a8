// Stand-in for Lanmeria.EAP.RWS.Base.Abstractions.PageAspx, the RWS page base: the host fills the control fields, runs
// Page_PreLoad, Page_Load and Page_LoadComplete, and writes the added controls, rendered, and the results.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.Base.Abstractions
{
    public abstract class PageAspx : Lanmeria.EAP.TSystem.Web.UI.Page
    {
        private readonly HtmlForm form = new HtmlForm { ID = "form1" };
        private readonly PageLoadContext loadContext = new PageLoadContext();

        protected PageAspx()
        {
            // The page's control fields are declared and not assigned: the host fills each with a control whose ID is the field's name.
            for (Type type = GetType(); type != typeof(PageAspx); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Control).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(this) == null
                        && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        Control control = (Control)Activator.CreateInstance(field.FieldType);
                        control.ID = field.Name;
                        field.SetValue(this, control);
                    }
                }
            }
        }

        /// <summary>The theme whose style sheets the page's markup names.</summary>
        public virtual string ThemeName
        {
            get { return "Default"; }
        }

        /// <summary>The results that the page added in Page_LoadComplete.</summary>
        public IList<IResult> Results
        {
            get { return loadContext.Results; }
        }

        protected override bool SupportAutoEvents
        {
            get { return false; }
        }

        protected virtual void Page_PreLoad()
        {
        }

        protected virtual void Page_LoadComplete(PageLoadContext context)
        {
        }

        /// <summary>Adds a control to those that the host renders.</summary>
        protected void AddControls(Control control)
        {
            if (control != null && !form.Controls.Contains(control))
            {
                form.Controls.Add(control);
            }
        }

        /// <summary>The page's text for a key of a global resource class; the key itself where the resource holds none.</summary>
        protected new string GetGlobalResourceObject(string classKey, string resourceKey)
        {
            object value = null;
            try
            {
                value = System.Web.HttpContext.GetGlobalResourceObject(classKey, resourceKey);
            }
            catch (Exception)
            {
            }
            return value != null ? value.ToString() : resourceKey;
        }

        protected override void OnInit(EventArgs e)
        {
            Controls.Add(form);
            base.OnInit(e);
        }

        protected override void OnPreLoad(EventArgs e)
        {
            base.OnPreLoad(e);
            Page_PreLoad();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            MethodInfo pageLoad = GetType().GetMethod("Page_Load", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(object), typeof(EventArgs) }, null);
            if (pageLoad != null)
            {
                try
                {
                    pageLoad.Invoke(this, new object[] { this, e });
                }
                catch (TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            Page_LoadComplete(loadContext);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.WriteLine("<!DOCTYPE html>");
            writer.RenderBeginTag(HtmlTextWriterTag.Html);
            writer.RenderBeginTag(HtmlTextWriterTag.Head);
            writer.RenderBeginTag(HtmlTextWriterTag.Title);
            writer.WriteEncodedText(GetType().Name);
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderBeginTag(HtmlTextWriterTag.Body);
            base.Render(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, "results");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            foreach (IResult result in loadContext.Results)
            {
                result.Render(writer);
            }
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.RenderEndTag();
        }
    }
}
