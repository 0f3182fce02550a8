/*
 * Save-as-PDF print page class that adds no controls or logic of its own. Its load handlers are
 * empty, and only LoadComplete passes through to the base page.
 */
using Ufida.T.BAP.Web.Base;
using System;
using Smart.Message;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.Message;
using Ufida.T.EAP.Message;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.Aop;
using Newtonsoft.Json;


namespace Lanmeria.EAP.RWS.UIP.BAPView
{
    /// <summary>
    /// 保存为pdf打印页面
    /// </summary>
    public class ImageToPDF : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        //使用Page Load 模式生成控件
        protected override void Page_PreLoad()
        {
           
        }

        //使用Page Load 模式生成控件
        //控件与静态内容在此次生成，context对象为业务到此次的处理结果
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Only forwards the load context to the base class.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {

           
        }


    }
}
