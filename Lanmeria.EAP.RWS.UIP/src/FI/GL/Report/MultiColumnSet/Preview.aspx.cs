/*
 * An empty page shell: Page_PreLoad adds no controls and Page_Load does nothing, so the page only
 * runs the base class lifecycle, whose Page_LoadComplete is called unchanged.
 */
using System;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Web;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.FileHandle.DTO;
using Ufida.T.GL.UIP;
using Ufida.T.GL.DTO.MultiColumnSet;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Abstractions;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.Report.MultiColumnSet
{
    public class Preview : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        #region redevelopment code

        /// <summary>
        /// Adds no controls, so nothing in this class populates the page.
        /// </summary>
        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #endregion

        #region 生命周期


        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
