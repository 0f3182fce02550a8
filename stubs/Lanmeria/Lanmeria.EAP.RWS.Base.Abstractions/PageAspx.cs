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
    // The page takes the session's state as a compiled page does: the host hands the request to the page itself, and
    // System.Web releases the session's lock at the end only where the handler then requires the session's state.
    public abstract class PageAspx : Lanmeria.EAP.TSystem.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        private readonly HtmlForm form = new HtmlForm { ID = "form1" };
        private readonly PageLoadContext loadContext = new PageLoadContext();
        // The page's head (Page.Header), where a page adds its style sheets and title; rendered in the host's head.
        private readonly HtmlHead header = new HtmlHead();

        protected PageAspx()
        {
            // A page that AjaxPro's handler creates for an [AjaxMethod] is not run by System.Web: it takes the request's
            // context, so that its Request, Response and Session are those of the call.
            System.Web.HttpContext current = System.Web.HttpContext.Current;
            if (current != null)
            {
                RwsHost.BindToRequest(this, current);
            }
            RwsHost.FillControlFields(this, typeof(PageAspx));
        }

        /// <summary>Whether the request posts the page back; an [AjaxMethod] that runs a postback's handler sets it
        /// (the platform's page holds it, so that a control's Page sets the same).</summary>
        public new bool IsPostBack
        {
            get { return base.IsPostBack; }
            set { base.IsPostBack = value; }
        }

        /// <summary>The theme whose style sheets the page's markup names.</summary>
        public virtual string ThemeName
        {
            get { return "Default"; }
        }

        /// <summary>The page itself, as the platform's page.</summary>
        public new Lanmeria.EAP.TSystem.Web.UI.Page Page
        {
            get { return this; }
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

        private Lanmeria.EAP.TSystem.Web.UI.ControlCollection controls;

        /// <summary>The page's controls as the platform's: those that it added, each a TSystem Control. (The host's form
        /// and head, in which System.Web renders them, are System.Web's Controls.)</summary>
        public new Lanmeria.EAP.TSystem.Web.UI.ControlCollection Controls
        {
            get { return controls ?? (controls = new Lanmeria.EAP.TSystem.Web.UI.ControlCollection(AddControls)); }
        }

        /// <summary>Adds a control to those that the host renders.</summary>
        protected void AddControls(Control control)
        {
            var handle = control as Lanmeria.EAP.TSystem.Web.UI.Control;
            if (handle != null)
            {
                control = handle.Target;
            }
            Controls.Record(control);
            if (control is System.Web.UI.HtmlControls.HtmlForm)
            {
                // A page's own form renders beside the host's: System.Web renders no form inside another. Where it has
                // the host form's ID, the host's takes another, so that the page's FindControl finds one of each ID.
                if (control.ID == form.ID)
                {
                    form.ID = "rwsForm";
                }
                if (!base.Controls.Contains(control))
                {
                    base.Controls.Add(control);
                }
            }
            else if (control != null && !form.Controls.Contains(control))
            {
                form.Controls.Add(control);
            }
        }

        /// <summary>The pages' access to the global resources by class and key (the key itself where none holds it).</summary>
        public static class ResourceHelper
        {
            /// <summary>The same, for a key that a refusal carries as its operating value.</summary>
            public static string GetResourceValue(string classKey, object resourceKey)
            {
                return GetResourceValue(classKey, Convert.ToString(resourceKey));
            }

            public static string GetResourceValue(string classKey, string resourceKey)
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
        }

        /// <summary>The page's text for a key of a global resource class; the key itself where the resource holds none.</summary>
        protected new string GetGlobalResourceObject(string classKey, string resourceKey)
        {
            return ResourceHelper.GetResourceValue(classKey, resourceKey);
        }

        protected override void OnInit(EventArgs e)
        {
            // No markup file compiles the page: its path is the request's, against which its controls resolve "~/" URLs.
            if (AppRelativeVirtualPath == null && Context != null)
            {
                AppRelativeVirtualPath = Request.AppRelativeCurrentExecutionFilePath;
            }
            base.Controls.Add(header);
            base.Controls.Add(form);
            base.OnInit(e);
        }

        protected override void OnInitComplete(EventArgs e)
        {
            base.OnInitComplete(e);
            RwsHost.RunPageEvent(this, "Page_InitComplete", e);
        }

        protected override void OnPreLoad(EventArgs e)
        {
            base.OnPreLoad(e);
            Page_PreLoad();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RwsHost.RunPageLoad(this, e);
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            RunLoadComplete();
        }

        private bool loadCompleted;

        private void RunLoadComplete()
        {
            if (!loadCompleted)
            {
                loadCompleted = true;
                Page_LoadComplete(loadContext);
            }
        }

        /// <summary>Runs Page_LoadComplete where a page's own OnLoadComplete (DialogPageBase's) doesn't hand on to this one.</summary>
        protected override void OnPreRender(EventArgs e)
        {
            RunLoadComplete();
            base.OnPreRender(e);
        }

        /// <summary>What the page answers besides its HTML: Code "302" sends the browser to Data.</summary>
        public Ufida.T.BAP.Web.Base.Payload ReturnPayload { get; } = new Ufida.T.BAP.Web.Base.Payload();

        protected override void Render(HtmlTextWriter writer)
        {
            if (ReturnPayload.Code == "302")
            {
                Response.Redirect(Convert.ToString(ReturnPayload.Data), false);
                return;
            }
            writer.WriteLine("<!DOCTYPE html>");
            writer.RenderBeginTag(HtmlTextWriterTag.Html);
            writer.RenderBeginTag(HtmlTextWriterTag.Head);
            writer.RenderBeginTag(HtmlTextWriterTag.Title);
            writer.WriteEncodedText(string.IsNullOrEmpty(header.Title) ? GetType().Name : header.Title);
            writer.RenderEndTag();
            foreach (Control control in header.Controls)
            {
                if (!(control is HtmlTitle))
                {
                    control.RenderControl(writer);
                }
            }
            writer.RenderEndTag();
            writer.RenderBeginTag(HtmlTextWriterTag.Body);
            header.Visible = false;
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
        /// <summary>A user's column sets, kept in memory per user and set name: the widths the user gave the grid's columns.
        /// Pages call it as ColumnSetHelp.X; Smart.Web.UI.WebControls.ColumnSetHelp derives from it. A set records no field
        /// choice or sort: the columns and select fields are the system columns', and the sort clause is none.</summary>
        public class ColumnSetHelp
        {
            private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, Dictionary<string, int>> Sets =
                new System.Collections.Concurrent.ConcurrentDictionary<string, Dictionary<string, int>>();

            private static Dictionary<string, int> Set(object user, string setName)
            {
                return Sets.GetOrAdd(user + "|" + setName, k => new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase));
            }

            /// <summary>Gives a grid that has no columns the column set's system columns (text columns of the grid's own
            /// kind), and the grid's columns the widths saved in the user's set; with none saved the grid keeps its own.</summary>
            public static void SetGridColumns(object grid, object user, string dtoName, string setName, string p4, string p5, string businessCode)
            {
                var own = grid == null ? null : grid.GetType().GetProperty("Columns")?.GetValue(grid) as System.Collections.IList;
                Type textColumn = grid == null ? null : grid.GetType().Assembly.GetType(grid.GetType().Namespace + ".TextBoxColumn");
                if (own != null && own.Count == 0 && textColumn != null)
                {
                    foreach (var column in SystemColumns(setName))
                    {
                        own.Add(Activator.CreateInstance(textColumn, (string)column.Attribute("Name"), (string)column.Attribute("Title")));
                    }
                }
                Dictionary<string, int> set = Set(user, string.IsNullOrEmpty(setName) ? dtoName : setName);
                foreach (string list in new[] { "Columns", "FrozenColumns" })
                {
                    var columns = grid == null ? null : grid.GetType().GetProperty(list)?.GetValue(grid) as System.Collections.IEnumerable;
                    foreach (object column in columns ?? new object[0])
                    {
                        PropertyInfo name = column.GetType().GetProperty("ColumnName") ?? column.GetType().GetProperty("Name");
                        PropertyInfo width = column.GetType().GetProperty("Width");
                        int saved;
                        if (name == null || width == null || !width.CanWrite || !set.TryGetValue(name.GetValue(column) + string.Empty, out saved))
                        {
                            continue;
                        }
                        MethodInfo pixel = width.PropertyType.GetMethod("Pixel", new[] { typeof(int) });
                        width.SetValue(column, pixel != null ? pixel.Invoke(null, new object[] { saved }) : Convert.ChangeType(saved, width.PropertyType));
                    }
                }
            }

            public static void ChangeGridColumnWidth(object user, string setName, string columnName, int width)
            {
                Dictionary<string, int> set = Set(user, setName);
                lock (set)
                {
                    set[columnName] = width;
                }
            }

            /// <summary>The system columns of the column set: the columns of the grid layout of its name that ships
            /// (Appserver/config/Table/{setName}.xml), each its data column (Name), title and field (Field, else its name);
            /// none where no layout ships.</summary>
            private static List<System.Xml.Linq.XElement> SystemColumns(string setName)
            {
                string path = System.IO.Path.Combine(new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName,
                    "Appserver", "config", "Table", (setName ?? string.Empty) + ".xml");
                return System.Text.RegularExpressions.Regex.IsMatch(setName ?? string.Empty, "^[A-Za-z0-9_]+$") && System.IO.File.Exists(path)
                    ? new List<System.Xml.Linq.XElement>(System.Xml.Linq.XDocument.Load(path).Root.Elements("Column"))
                    : new List<System.Xml.Linq.XElement>();
            }

            /// <summary>The fields of the column set's system columns, joined by commas.</summary>
            public static string GetSelectFieldsByColumnSet(string dtoName, string setName, string p2)
            {
                return string.Join(",", SystemColumns(setName).ConvertAll(c => (string)c.Attribute("Field") ?? (string)c.Attribute("Name")));
            }

            public static string GetSortClauseFromColumnSet(object user, string setName)
            {
                return string.Empty;
            }
        }
        /// <summary>The page's help: PutContainer puts the page's help link into the container.</summary>
        public dynamic HelpControl { get; set; } = new PageHelp();

        public class PageHelp
        {
            public void PutContainer(Control container, string url, bool visible)
            {
                PutContainer(container, url, 0);
            }

            public void PutContainer(Control container, string url)
            {
                PutContainer(container, url, 0);
            }

            /// <summary>The help link with the icon's offset in pixels, which the browser places; looked for among the
            /// container's own controls (a page may hold a form of its own under the host form's ID).</summary>
            public void PutContainer(Control container, string url, int offset)
            {
                if (container != null && !System.Linq.Enumerable.Any(System.Linq.Enumerable.Cast<Control>(container.Controls), c => c.ID == "helpUrl"))
                {
                    container.Controls.Add(new System.Web.UI.HtmlControls.HtmlInputHidden { ID = "helpUrl", Value = url });
                }
            }
        }

        /// <summary>
        /// For an [AjaxMethod]: runs the page on the request (its lifecycle, as when it is opened, the output left
        /// unwritten) where there is one, then the action on a new context; the context, which the method answers.
        /// </summary>
        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<dynamic> p0)
        {
            System.Web.HttpContext http = System.Web.HttpContext.Current;
            if (http != null && http.Handler != this)
            {
                try
                {
                    // The page sees the call's query string (its body is the method's JSON arguments, no form).
                    http.Server.Execute(this, System.IO.TextWriter.Null, true);
                }
                catch (System.Web.HttpException e) when (e.InnerException != null)
                {
                    // The page's own exception, which System.Web wraps once a request.
                    Exception inner = e.InnerException;
                    while (inner is System.Web.HttpException && inner.InnerException != null)
                    {
                        inner = inner.InnerException;
                    }
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(inner).Throw();
                }
                // The values that the browser posts with the call: each to the control of its ID, as a postback's form.
                var posted = http.Items[AjaxPro.AjaxHandlerFactory.PostedValuesItem] as IDictionary<string, string>;
                if (posted != null)
                {
                    RwsHost.LoadPostedValues(this, posted);
                }
            }
            var context = new PageLoadContext();
            p0(context);
            return context;
        }

        /// <summary>The same, for an action written with a typed context.</summary>
        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext> p0)
        {
            return ProcessPostData((System.Action<dynamic>)(c => p0((global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext)c)));
        }

        /// <summary>Adds a control, or each control of an array of them, to those that the host renders.</summary>
        public void AddControls(object sgLanMuSet)
        {
            var controls = sgLanMuSet as System.Collections.IEnumerable;
            if (controls != null)
            {
                foreach (object control in controls)
                {
                    AddControls(control as Control);
                }
            }
            else
            {
                AddControls(sgLanMuSet as Control);
            }
        }

        public void InitToVoucherForDI20<T>(ref IList<T> toVoucherItemSource)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object refTxtBoxSrc, object refTxtBoxTarget, global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK, global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel, global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTableCell left, global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTableCell middle, global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTableCell right)
        {
            foreach (object control in new object[] { refTxtBoxSrc, refTxtBoxTarget, btnOK, btnCancel, left, middle, right })
            {
                AddControls(control as Control);
            }
        }
        public string ParentCode { get; set; }
        public bool IsFinish { get; set; }
        public bool Enable { get; set; }
        public bool DownloadTemplateEnabled { get; set; }
        public bool IsImport { get; set; }
        public string Code { get; set; }
        public string ImportVoucherName { get; set; }

        /// <summary>The reference's DTOs (GridRefPage takes them as IList&lt;DTO&gt;, a type this project can't name).</summary>
        public dynamic GetDataSourceDTO(string refDataSourceKey, string refValues)
        {
            // No values named: no DTOs (null, the one value of IList<DTO> that this project can make).
            if (string.IsNullOrEmpty(refValues))
            {
                return null;
            }
            throw new NotImplementedException();
        }
    }
}
