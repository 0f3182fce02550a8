/*
 * Serves as a page registered for AjaxPro under the name UDAExportData whose load handlers do no
 * work of their own, and which passes exceptions to the platform's handler factory.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Web;
using System.Web.UI;
using Ufida.T.BAP.Web.ExceptionHandler.UI;
using Ufida.T.CodingRuleInterface;
using Ufida.T.Core;
using Ufida.T.DI.Pattern.DTO.Serialization;
using Ufida.T.EAP.AccessControl.Const;
using Ufida.T.EAP.Const;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Excel.ExcelLibrary;
using Ufida.T.EAP.FileHandle.DTO;
using Ufida.T.EAP.FileHandle.Interface;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.Pattern.Lib.Base.Exceptions;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.Const;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.Interface.T.SM.Login;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.UserDefineArticle.Util;
using System.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo.UserDefineArticle
{
    /// <summary>
    /// UDAExportData 的摘要说明
    /// </summary>
    [AjaxNamespace("UDAExportData")]
    public partial class UDAExportData : PageAspx
    {
        private string articleName = "";
        private string path = string.Empty;
        //日志服务
        private IOperationLogService oprtLog = Ufida.T.EAP.Aop.ServiceFactory.getService() as IOperationLogService;

        /// <summary>
        /// 页面强加载方法。
        /// 注意，每个方法最后要加上base.Page_Load71Complete(context);，否则自定义方法生命周期不完整。
        /// </summary>
        /// <param name="context">
        /// context.results中可添加需要的自定义结果（自定义结果必须继承自Lanmeria.EAP.RWS.Base.Results.PageCommonResult）
        /// context.data中可添加大数据量结果（弹出窗口时，只能使用一次context.AddStreamData,context.data中的结果只能被返回给主窗口）
        /// </param>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Only hands the context to the base class, so this page adds no results of its own.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// The handler is empty; any work done on load comes from the base class.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// 处理异常
        /// 一般性的异常处理
        /// </summary>
        /// <param name="e"></param>
        protected void HandleException(Exception e)
        {
            // The factory chooses a handler for the given exception, and that handler acts on this
            // page, for example to show or log the error.
            ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
        }
    }
}
