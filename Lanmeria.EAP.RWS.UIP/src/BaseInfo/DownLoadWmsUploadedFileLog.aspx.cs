/*
 * Defines a page with no controls and no AJAX methods. Its load-complete step only defers to the
 * base page, and its Page_Load does nothing, so every bit of output comes from the base class.
 */
using System;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.WebComponents;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls.DataVisualization.Charting;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Enums;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Security;
using Lanmeria.EAP.RWS.UIP._Common;
using System.Web;

using Ufida.T.EAP.Interface;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls;
using Ufida.T.UIP.Base.ExceptionHandler;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo
{
    /// <summary>
    /// 用于点击wms收货遇到错误下载excel
    /// </summary>
    [AjaxPro.AjaxNamespace("DownLoadWmsUploadedFileLog")]
    public class DownLoadWmsUploadedFileLog : PageAspx
    {
        #region 页面事件

        /// <summary>
        /// Adds no results of its own; the base page builds the whole load-complete response.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Left empty, so a request to this page does no work beyond what the base page does.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {


        }

        #endregion 页面事件


    }
}
