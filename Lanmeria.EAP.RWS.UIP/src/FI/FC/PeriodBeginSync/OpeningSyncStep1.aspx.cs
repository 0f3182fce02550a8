/*
 * Runs the first step of a navigator wizard for period-begin synchronisation, where the user picks
 * which of six modules to sync. The page class creates six checkboxes, adds them to the page
 * before load and hands them to the controller through CollectControls. The controller's Init
 * looks each box up by the same key. On every load, StepLoad asks IPeriodBeginSyncService which
 * modules can be synced and shows only those. When moving forward it keeps the user's choices in
 * the session slot "chkState", and restores them when the user comes back to this step.
 */
using System;
using System.Collections.Generic;
using System.Web;

using Lanmeria.EAP.RWS.UIP.FI.FC.PeriodBeginSync;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Base.LayoutData;
using Ufida.T.DTO.Base.Common;
using Ufida.T.DTO.Base.RuleExecuter;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.IO;
using Ufida.T.EAP.DataStruct.Privilege;
using Ufida.T.EAP.MCCE.VoucherObject;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.WebController;
using Ufida.T.SM.FC.DTO.PeriodBeginSync;
using Ufida.T.SM.FC.Interface.PeriodBeginSync;
using Ufida.T.SM.FC.UIP;
using Ufida.T.EAP.SystemInfo.Log;
using Ufida.T.EAP.DataLayer.Unit;
using Ufida.T.SM.Base.DTO.Basic;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.PeriodBeginSync
{
    public class OpeningSyncStep1 : NavigatorStepPage
    {
        /// <summary>
        /// Every box starts checked, but StepLoad sets Checked from the service result on each
        /// load.
        /// </summary>
        private readonly CheckBox chkCashBank = new CheckBox { ID = "chkCashBank" ,Checked=true};
        private readonly CheckBox chkARAP = new CheckBox { ID = "chkARAP", Checked = true };
        private readonly CheckBox chkStock = new CheckBox { ID = "chkStock",Checked=true };
        private readonly CheckBox chkPurRec = new CheckBox { ID = "chkPurRec", Checked = true };
        private readonly CheckBox chkDeliveryInventory = new CheckBox { ID = "chkDeliveryInventory", Checked = true };
        private readonly CheckBox chkAM = new CheckBox {ID="chkAM",Checked=true };

        protected override void Page_PreLoad()
        {
            // Adds the six boxes to the page before load. The order here only sets the order they
            // are added in, not the keys the controller uses to find them.
            this.AddControls(chkCashBank);
            this.AddControls(chkARAP);
            this.AddControls(chkStock);
            this.AddControls(chkPurRec);
            this.AddControls(chkDeliveryInventory);
            this.AddControls(chkAM);
        }

        /// <summary>
        /// Only forwards to the base implementation; this step does no extra work after load.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // These keys must match the strings the controller's Init uses to look up each box.
            // Key order does not matter, so chkAM and chkDeliveryInventory may sit in a different
            // order than in Page_PreLoad.
            return new Dictionary<string, Control>
                {
                    {"chkCashBank",chkCashBank},
                    {"chkARAP",chkARAP},
                    {"chkStock",chkStock},
                    {"chkPurRec",chkPurRec},
                    {"chkAM",chkAM},
                     {"chkDeliveryInventory",chkDeliveryInventory}
		        };
        }

        protected override IController GetController(ControllerContext ctx)
        {
            // Returns a fresh OpeningSyncStep1Controller on each call.
            return new OpeningSyncStep1Controller();
        }
    }

    /// <summary>
    /// 客户端控制器
    /// </summary>
    public class OpeningSyncStep1Controller : OpeningSyncStepController
    {
        //定义页面控件
        CheckBox chkCashBank;
        CheckBox chkARAP;
        CheckBox chkStock;
        CheckBox chkPurRec;
        CheckBox chkAM;
        CheckBox chkDeliveryInventory;

        /// <summary>
        /// Imports whatever the base step controller needs first, then the shared FC resource
        /// script, then this step's own script.
        /// </summary>
        protected override void ImportJsFile()
        {
            base.ImportJsFile();
            //输出js文件.
            AddJsFile("FI/FC/JS/FC-resx.js");
            AddJsFile("FI/FC/PeriodBeginSync/JS/OpeningSyncStep1.js");
        }

        protected override void StepLoad()
        {
            // Fetched on every load, postback or not. Its six flags say which modules can take
            // part in the sync, and they drive both the visibility and the checked state of the
            // boxes below.
            ModuleSyncInfo moduleSyncInfo= ServiceFactory.getService<IPeriodBeginSyncService>().GetModuleSyncInfo() ;

            // This must run before the lines below reset Checked from moduleSyncInfo. Otherwise
            // the user's choices would be overwritten before they are saved.
            if (this.IsPostBack && this.Action == "next")
            {
                ModuleSyncInfo chkState = new ModuleSyncInfo();
                chkState.IsCashBankSync = this.chkCashBank.Checked;
                chkState.IsARAPSync = this.chkARAP.Checked;
                chkState.IsStockSync = this.chkStock.Checked;
                chkState.IsPurRecSync = this.chkPurRec.Checked;
                chkState.IsAMSync = this.chkAM.Checked;
                chkState.IsDeliveryInventorySync = this.chkDeliveryInventory.Checked;
                // Stored under "chkState" so that the IsBack branch at the end of this method can
                // put these choices back when the user returns.
                TPContext.Current.Session["chkState"] = chkState;
            }
            // Labels come from the "FC" global resource set. ToString is called on each lookup
            // directly, so each of these six resource keys has to exist.
            this.chkCashBank.Text =  base.GetGlobalResourceObject("FC", "FC_PeriodBeginSync_CS").ToString();
            this.chkARAP.Text = base.GetGlobalResourceObject("FC", "FC_PeriodBeginSync_ARAP").ToString();
            this.chkStock.Text = base.GetGlobalResourceObject("FC", "FC_PeriodBeginSync_Stock").ToString();
            this.chkPurRec.Text = base.GetGlobalResourceObject("FC", "FC_PeriodBeginSync_PurRec").ToString();
            this.chkAM.Text = base.GetGlobalResourceObject("FC", "FC_PeriodBeginSync_AM").ToString();
            this.chkDeliveryInventory.Text = base.GetGlobalResourceObject("FC", "FC_PeriodBeginSync_DeliveryInventory").ToString();
            // A module's box is shown and checked only if the service reports that module as
            // syncable. For example, IsStockSync false leaves chkStock hidden and unchecked.
            this.chkCashBank.Visible = moduleSyncInfo.IsCashBankSync;
            this.chkCashBank.Checked = moduleSyncInfo.IsCashBankSync;
            this.chkARAP.Visible = moduleSyncInfo.IsARAPSync;
            this.chkARAP.Checked = moduleSyncInfo.IsARAPSync;
            this.chkStock.Visible = moduleSyncInfo.IsStockSync;
            this.chkStock.Checked = moduleSyncInfo.IsStockSync;
            this.chkPurRec.Visible = moduleSyncInfo.IsPurRecSync;
            this.chkPurRec.Checked = moduleSyncInfo.IsPurRecSync;
            this.chkAM.Visible = moduleSyncInfo.IsAMSync;
            this.chkAM.Checked = moduleSyncInfo.IsAMSync;
            this.chkDeliveryInventory.Visible = moduleSyncInfo.IsDeliveryInventorySync;
            this.chkDeliveryInventory.Checked = moduleSyncInfo.IsDeliveryInventorySync;
            // When all six flags are false there is nothing to sync, so the Next button is
            // disabled and the wizard cannot go past this step.
            if (!moduleSyncInfo.IsCashBankSync && !moduleSyncInfo.IsARAPSync && !moduleSyncInfo.IsStockSync && !moduleSyncInfo.IsPurRecSync && !moduleSyncInfo.IsAMSync && !moduleSyncInfo.IsDeliveryInventorySync)
            {
                base.SetNavigatorButtonState("next", FunctionState.Disable);
            }
            // Returning from a later step replaces only the Checked values with the saved choices.
            // Visibility still follows the current service result set above.
            if (this.IsBack)
            {
                if (TPContext.Current.Session["chkState"] != null)
                {
                    ModuleSyncInfo chkState = (ModuleSyncInfo)TPContext.Current.Session["chkState"];
                    this.chkCashBank.Checked = chkState.IsCashBankSync;
                    this.chkARAP.Checked = chkState.IsARAPSync;
                    this.chkStock.Checked = chkState.IsStockSync;
                    this.chkPurRec.Checked = chkState.IsPurRecSync;
                    this.chkAM.Checked = chkState.IsAMSync;
                    this.chkDeliveryInventory.Checked = chkState.IsDeliveryInventorySync;
                }
            }
        }

       /// <summary>
       /// Binds the controller's fields to the page's controls using the CollectControls keys.
       /// StepLoad reads these fields, so it depends on every lookup here finding its box.
       /// </summary>
       protected override void Init(ControllerContext context)
       {
           base.Init(context);
            this.chkCashBank =context.Controls["chkCashBank"]as CheckBox;
             this.chkARAP =context.Controls["chkARAP"]as CheckBox;
             this.chkStock=context.Controls["chkStock"]as CheckBox;
             this.chkPurRec = context.Controls["chkPurRec"] as CheckBox;
             this.chkAM = context.Controls["chkAM"] as CheckBox;
             this.chkDeliveryInventory = context.Controls["chkDeliveryInventory"] as CheckBox;
       }


    }

}
