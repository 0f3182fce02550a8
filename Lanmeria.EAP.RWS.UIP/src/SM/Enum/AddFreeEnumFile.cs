/*
 * Code-behind for a page whose only work is localizing fixed texts. The empty Page_PreLoad adds no
 * controls. Page_LoadComplete queues one ReplaceTextResult per resource string and then hands the
 * context to the base page. Each result pairs an Id, written as the resource expression itself,
 * with the text read from the Voucher or Common global resources.
 */
using System;














using Ufida.T.EAP.WebControls;

using AjaxPro;

using Ufida.T.CodeBehind;

using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;

using Ufida.T.EAP.AopBase;



using Ufida.T.EAP.Domains;

using Ufida.T.EAP.DataCollection.Interface;

using Ufida.T.EAP.Channel;

using Ufida.T.EAP.DataAccess;

using Ufida.T.EAP.Data;

using Ufida.T.EAP.DataStruct;




using Ufida.T.EAP.MDP.Pub;

using Ufida.T.EAP.Interface;

using Ufida.T.EAP.WebServices;

using System.ServiceModel;
using Ufida.T.EAP.Management;







using Ufida.T.EAP.Management.Channel;

using Ufida.T.DataService;

using Ufida.T.EAP.ChannelHelper;

using Ufida.T.SM.UIP.Base;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using System.Web;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base;

namespace Lanmeria.EAP.RWS.UIP.SM.Enum

{
    /// <summary>
    /// Derives from the Ufida.T.SM.UIP.Base page, not the App_Code BasePage that RefEnumFiles uses,
    /// so the overrides below are those of that base.
    /// </summary>
    public class AddFreeEnumFile : Ufida.T.SM.UIP.Base.BasePage
    {
        /// <summary>
        /// Left empty, so this page adds no server controls of its own.
        /// </summary>
        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Ids are kept character for character as written, some with a blank after the comma
            // and some without, so change one only together with the expression it stands for.
            context
                .AddResults(
                    new ReplaceTextResult
                    {
                        Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8074\")",
                        Text = GetGlobalResourceObject("Voucher", "Voucher8074")
                    });

            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Voucher\",\"ClientTip_Voucher_TextBoxTitle\")",
                Text = GetGlobalResourceObject("Voucher", "ClientTip_Voucher_TextBoxTitle")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\",\"CommonSave\")",
                Text = GetGlobalResourceObject("Common", "CommonSave")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\",\"CommonSaveTip\")",
                Text = GetGlobalResourceObject("Common", "CommonSaveTip")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel_Tip\")",
                Text = GetGlobalResourceObject("Common", "CommonCancel_Tip")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ResourceHelper.GetResourceValue(\"Common\", \"CommonCancel\")",
                Text = GetGlobalResourceObject("Common", "CommonCancel")
            });
          
            // Called last, once all six results are on the context.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Empty handler: all of this page's work is in Page_LoadComplete.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            
           
        }
    }
}
