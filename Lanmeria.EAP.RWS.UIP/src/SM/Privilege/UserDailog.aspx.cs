/*
 * Reads the dialog's request values into protected fields during Page_Load. Once loading
 * completes, it sends each field back as a text replacement keyed by an element id of the same
 * name. Page_Load must run before Page_LoadComplete, as ASP.NET's page lifecycle ensures;
 * otherwise the replacements would carry only the initial empty strings.
 */
using System;
using System.Text;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Extensions;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    public class UserDialog : PageAspx
    {
        /// <summary>
        /// These fields start empty, and Page_Load overwrites them; UserId and Action become null
        /// when their parameter is absent from the request.
        /// </summary>
        protected string UserId = string.Empty;
        protected string Action = string.Empty;
        protected string Code = string.Empty;
        protected string Name = string.Empty;
        protected string Id = string.Empty;
        protected string IsGroup = string.Empty;

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each result pairs an element id with the field of the same name, so "Code" receives
            // Code's value.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Code",
                Text = Code
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "UserId",
                Text = UserId
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Action",
                Text = Action
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Name",
                Text = Name
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Id",
                Text = Id
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "IsGroup",
                Text = IsGroup
            });
            // The base handler runs last, after all six results are queued.
            base.Page_LoadComplete(context);
        }

        #region 事件

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type with the Ajax utility.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(UserDialog));
			this.Page.Title = ResourceHelper.GetResourceValue("Privilege", "UserManager");
            UserId = Convert.ToString(Request.Params["UserID"]);
            Action = Convert.ToString(Request.Params["Action"]);
            IsGroup = Convert.ToString(Request.Params["IsGroup"]);
            // Convert.ToString passes a null string through unchanged, so IsGroup alone is turned
            // into an empty string here.
            IsGroup = IsGroup == null ? string.Empty : IsGroup;
            // Code, Name and Id are read through the helper getter rather than Request.Params.
            Code = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("Code");
            Name = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("Name");
            Id = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("Id");
            //加入不产生浏览器缓存
            Response.Expires = -1;
        }

        #endregion

    }
}
