/*
 * Supports the dialog that extends members' expiry dates. It adds a whole-number day box and a
 * yyyy-MM-dd date picker, and registers the page for AjaxPro. Two Ajax methods extend a
 * comma-separated list of member IDs, either by a number of days or to a fixed date. Both first
 * normalize the list through ProIntIds, which throws on any entry that is not an integer, and then
 * hand the cleaned list to the member service.
 */
using System;
namespace Lanmeria.EAP.RWS.UIP.BaseInfo.DR.Member
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Ufida.T.AA.DR.Interface;
    using Ufida.T.BAP.Web; 
    using Ufida.T.EAP.Aop; 
    using Ufida.T.EAP.DataStruct; 
    using Ufida.T.EAP.WebControls; 
    [AjaxNamespace("ExtendExpiryDate")]
    public class ExtendExpiryDate : PageAspx
    { 
        private readonly NumTextBox txt_moreDays = new NumTextBox
        {
            ID = "txt_moreDays",
            NegativeFormatColor="Red",
            Width = Unit.Pixel(120)
        };
        private readonly DateDropDown dd_toDate = new DateDropDown
        {
            ID = "dd_toDate",
            Width = Unit.Pixel(120)
        }; 

        protected override void Page_PreLoad()
        {
            // Precision 0 and int format set the box up for whole numbers; NegativeFormatColor
            // sets the colour used for negative values.
            txt_moreDays.Attributes["precision"] = "0";
            txt_moreDays.Attributes["format"] = "int";
            this.AddControls(txt_moreDays);

            // The value format and the displayed format are both yyyy-MM-dd. The string the client
            // sends to ExtendExpiryDateToDate is converted with TPDateTime.ToDateTime.
            dd_toDate.Attributes["dateformat"] = "yyyy-MM-dd";
            dd_toDate.Attributes["displaydateformat"] = "yyyy-MM-dd";
            this.AddControls(dd_toDate); 
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjax(this.GetType());
        }
         
        #region 会员有效期后延
        /// <summary>
        /// 会员有效期后延
        /// </summary>
        /// <param name="ids">会员ID数组(逗号隔开)</param>
        /// <param name="moreDays">后延天数</param>
        /// <returns></returns>
        [AjaxMethod]
        public bool ExtendExpiryDateMoreDays(string ids, int moreDays)
        {
            string realIds = ProIntIds(ids);
            if (string.IsNullOrEmpty(realIds))
            {
                return false;
            }
            var svr = ServiceFactory.getService() as IMember;
            // moreDays is passed on exactly as given, so zero or negative values reach the service
            // unchanged.
            return svr.ExtendExpiryDateMoreDays(realIds, moreDays);
        }
        #endregion

        #region 会员有效期延到某个日期
        /// <summary>
        /// 会员有效期延到某个日期
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool ExtendExpiryDateToDate(string ids, string toDate)
        {
            string realIds = ProIntIds(ids);
            if (string.IsNullOrEmpty(realIds))
            {
                return false;
            }
            var svr = ServiceFactory.getService() as IMember;
            return svr.ExtendExpiryDateToDate(realIds, TPDateTime.ToDateTime(toDate));
        }
        #endregion
        /// <summary>
        /// Parses each comma-separated entry as an int and joins the results again, so " 12,007"
        /// becomes "12,7". Any entry that fails int.TryParse throws a plain Exception, including
        /// the empty entry produced by "" or a trailing comma. A null ids throws on Split. Each
        /// value is followed by a comma and the last comma is cut off: "3,5" becomes "3,5," and
        /// then "3,5".
        /// </summary>
        private string ProIntIds(string ids)
        {
            string[] strids = ids.Split(',');
            string realIds = string.Empty;
            int value = 0;
            foreach (var member in strids)
            {
                if (int.TryParse(member, out value))
                {
                    realIds += value.ToString() + ",";
                }
                else
                {
                    throw new Exception();
                }
            }
            if (!string.IsNullOrEmpty(realIds))
            {
                realIds = realIds.Substring(0,realIds.Length-1);
            }
            return realIds;
        }
    }
}
