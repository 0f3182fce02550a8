// Stand-in for Lanmeria.EAP.RWS.Base.BaseUploadPage, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.Base
{
    public class BaseUploadPage : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public object SearchControl { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder GridHeader { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl GridContainer { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder GridBottom { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton UploadButton { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton DownloadButton { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button SearchButton { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCount { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDate { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCount { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCount { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfo { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCountSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDateSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCountSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCountSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfoSecond { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCountThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDateThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCountThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCountThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfoThird { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCountFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDateFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCountFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCountFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfoFourth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label PurchaseCountFifth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LimitDateFifth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LeftCountFifth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label UsedCountFifth { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel BaseInfoFifth { get; set; }

        protected virtual void CollectControls()
        {
        }

        public void ProcessData(string docReceivableType)
        {
            throw new NotImplementedException();
        }

        public void ConvertToResult(object ctx)
        {
        }

        public dynamic GetGridData(string docType, int p1, int maxValue)
        {
            throw new NotImplementedException();
        }
    }
}
