/*
 * An HTTP module that, at the start of each request for a path ending in .aspx, may rewrite the
 * request to a different endpoint. A rewrite happens only when the UseRWS system option is "1" and
 * the path, without extension, is not listed in the MustUseAspxPage option. A fixed set of export,
 * download, upload and handler pages is mapped to API routes, keeping the original query string.
 * Any other page with a .template.html file beside it is routed to index-loader.html. Every
 * rewrite turns off response caching, and requests that match nothing pass through unchanged.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.IO;
using Ufida.T.SM.Interface;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.UIP.FrameWork;
using Ufida.T.EAP.VCache;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Lanmeria.EAP.RWS.UIP
{
    public class RwsUrlReWrite : IHttpModule
    {
        public void Dispose()
        {
        }

        /// <summary>
        /// Hooking BeginRequest makes the rewrite happen before a handler is chosen, so the
        /// rewritten path decides what serves the request.
        /// </summary>
        public void Init(HttpApplication context)
        {
            context.BeginRequest += new EventHandler(Context_BeginRequest);
        }

        private void Context_BeginRequest(object sender, EventArgs e)
        {
            HttpApplication application = sender as HttpApplication;
            HttpContext context = application.Context;

            string absolutePath = context.Request.Url.AbsolutePath;
            // Group 1 captures the path without its extension, ignoring case, so
            // "/app/SM/Login.ASPX" gives "/app/SM/Login".
            const string pattern = @"(.*)\.aspx$";
            MatchCollection matches = Regex.Matches(absolutePath, pattern, RegexOptions.IgnoreCase);

            if (matches.Count == 1 && matches[0].Groups.Count >= 1)
            {
                Boolean useRws = false;
                try
                {
                    ICacheService _cacheService = ServiceFactory.getService<ICacheService>();
                    // The database value is cached server-wide with an expiry five minutes ahead.
                    // An empty cached value triggers a fresh database read, so an option that is
                    // empty in the database is read again on every request.
                    string useRwsCache = _cacheService.GetCache<string>("UseRWS", DataType.Normal, CacheLevel.Server);
                    if (string.IsNullOrEmpty(useRwsCache))
                    {
                        string useRwsDb = ServiceFactory.getService<ISystemOptionService>().GetValue("UseRWS");
                        _cacheService.SetCache("UseRWS", useRwsDb, CacheLevel.Server, DataType.Normal, DateTime.Now.AddMinutes(5));
                        useRws = useRwsDb == "1";
                    }
                    else
                    {
                        useRws = useRwsCache == "1";
                    }
                }
                catch (Exception) { }
                // A failure while reading UseRWS leaves useRws false, so the .aspx page serves the
                // request.
                if (!useRws)
                {
                    return;
                }
                // Every branch below compares this value against full paths built from
                // ApplicationPath.
                string absolutePathWithoutExtension = matches[0].Groups[1].Value;
                try
                {
                    string mustUseAspxPageStr = ServiceFactory.getService<ISystemOptionService>().GetValue("MustUseAspxPage");
                    // MustUseAspxPage is a JSON array of application-relative paths without
                    // extension. With ApplicationPath "/app", the entry "/SM/Login" keeps
                    // "/app/SM/Login.aspx" on the .aspx page, comparing without regard to case.
                    List<string> mustUseAspxPages = string.IsNullOrEmpty(mustUseAspxPageStr) ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(mustUseAspxPageStr);
                    if (mustUseAspxPages.FirstOrDefault(x => absolutePathWithoutExtension.Equals(application.Request.ApplicationPath + x, StringComparison.OrdinalIgnoreCase)) == null)
                    {
                        useRws = true;
                    }
                    else
                    {
                        useRws = false;
                    }
                }
                catch (Exception) { }
                // If reading MustUseAspxPage fails, useRws keeps the true value from the first
                // check, so rewriting goes ahead.
                if (!useRws)
                {
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/UA/ImportExport/ExportData", StringComparison.OrdinalIgnoreCase))
                {
                    // Each mapping turns off caching and appends the query string only when it is
                    // not blank. For example, "/app/UA/ImportExport/ExportData.aspx?id=5" becomes
                    // "/app/tplusapi/RwsApi/UAExportData?id=5".
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/UAExportData{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/UA/ImportExport/DownloadTemplate", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/UADownloadTemplate{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/BaseInfo/UserDefineArticle/UDADownLoadTemplate", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/UDADownLoadTemplate{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/BAPView/ExportListData", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/ExportListDataDown{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/CommonPage/printservices/CellDownLoad", StringComparison.OrdinalIgnoreCase) || absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/CommonPage/LocalPrintservices/CellDownLoad", StringComparison.OrdinalIgnoreCase))
                {
                    // Both the printservices and LocalPrintservices folders map to the same route.
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/CellDownLoad{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/CommonPage/printservices/CellUpload", StringComparison.OrdinalIgnoreCase) || absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/CommonPage/LocalPrintservices/CellUpload", StringComparison.OrdinalIgnoreCase))
                {
                    // Upload goes to a tapi/v1 route, unlike the RwsApi routes used elsewhere.
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tapi/v1/LocalPrintApi/CellUpload{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/CommonPage/imgpreview", StringComparison.OrdinalIgnoreCase))
                {
                    // imgpreview is rewritten only when the query has neither img nor ifr.
                    // Otherwise it falls through to the chain below and reaches index-loader only
                    // if imgpreview.template.html exists.
                    if (string.IsNullOrEmpty(context.Request.QueryString?["img"]))
                    {
                        if (string.IsNullOrEmpty(context.Request.QueryString?["ifr"]))
                        {
                            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                            string querystring = context.Request.QueryString?.ToString();
                            context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/imgpreview{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                            return;
                        }
                    }
                }
                // This chain starts a new if, so it is also reached when the imgpreview branch
                // does not rewrite.
                if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/SM/SetupAccount/download", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/AccountDownload{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/SM/MessageCenter/Handler", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/Handler{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/SA/SaleInvoice/DownLoadSaleInvoiceStringStream", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/DownLoadSaleInvoiceStringStream{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else if (absolutePathWithoutExtension.Equals($"{application.Request.ApplicationPath}/SA/SaleInvoice/DownLoadSaleInvoiceXMLStream", StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    string querystring = context.Request.QueryString?.ToString();
                    context.RewritePath($"{application.Request.ApplicationPath}/tplusapi/RwsApi/DownLoadSaleInvoiceXMLStream{(string.IsNullOrWhiteSpace(querystring) ? "" : $"?{querystring}")}");
                    return;
                }
                else
                {
                    // The path plus ".template.html" is mapped to a physical file. When that file
                    // exists, the request goes to index-loader.html, and no query string is added
                    // to the new path.
                    string componentPathWithoutExtension = absolutePathWithoutExtension + ".template.html";
                    if (File.Exists(application.Server.MapPath(componentPathWithoutExtension)))
                    {
                        context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                        context.RewritePath($"{application.Request.ApplicationPath}/index-loader.html");
                        return;
                    }
                }
            }
        }
    }
}
