/*
 * Form report operation page with no behaviour of its own: pre-load does nothing and load
 * completion only defers to the base controller, so all work comes from that base class.
 */
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    /// <summary>
    /// 操作类型
    /// </summary>
    public partial class FormReportOperateAction : Ufida.T.TUFO.FormReport.UIP.FormReportOperateActionControler
    {
        #region 页面事件
        /// <summary>
        /// 在页面预加载时进行控件的初始化
        /// </summary>
        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion
    }
}
