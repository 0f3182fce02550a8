/*
 * Turns a sale order link into a redirect payload. Page_Load reads the order code, ID, multi-order
 * flag and voucher types from the query string, and fills in a missing ID from the order looked up
 * by code. It then sets ReturnPayload to code 302 with either a voucher tracking URL, for
 * multi-order or detail queries, or a single voucher view URL.
 */
using Lanmeria.EAP.RWS.Base.Abstractions;
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.Interface;
using Ufida.T.SA.DTO;

namespace Lanmeria.EAP.RWS.UIP.UA.CommonPage
{
	public class AssociateSaleOrder : PageAspx
	{
		protected override void Page_PreLoad()
		{
		}

		protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}
        protected void Page_Load(object sender, EventArgs e)
        {
            //浏览器传过来的参数  销售订单编码
            String SaleOrderCode = Query("SaleOrderCode");  
            //浏览器传过来的参数  销售订单ID
            String SaleOrderId = Query("SaleOrderID");
            // 浏览器传过来的参数，是否为多条销售订单
            String IsMultiSaleOrder = Query("IsMultiSaleOrder");
            // 浏览器传过来的参数  关联的类型
            String SourceVoucherType = Query("SourceVoucherType");

            String VoucherType = Query("VoucherType");

            // Source types ST6070 and SA8006 are both passed on as ST1001, so the tracking view
            // receives that type instead.
            if ((SourceVoucherType.Trim().Equals("ST6070")) || SourceVoucherType.Trim().Equals("SA8006"))
            {
                SourceVoucherType = "ST1001";
            }
            ISaleOrderService iSaleOrder = ServiceFactory.getService() as ISaleOrderService;
            // The order is fetched by code before the ID check because its ID is the fallback when
            // the query string carries none.
            SaleOrderDTO iSaleOrderDTO = iSaleOrder.FindByCode(SaleOrderCode);
            
            string MultiSaleOrderMark = System.Web.HttpContext.GetGlobalResourceObject("SCM", "UAMultiSaleOrder").ToString();

            // The ID counts as missing when it is absent or empty, or when the part before the
            // first comma is "null" or empty. For example, "" splits into one empty part and is
            // replaced by the looked-up ID, while ",suggestionAssist" keeps its marker and has
            // ",suggestionAssist" appended again.
            if (SaleOrderId == null || SaleOrderId == "" || (SaleOrderId.ToString().Split(','))[0] == "null" || (SaleOrderId.ToString().Split(','))[0] == "")
            {
                if (SaleOrderId != null && SaleOrderId.ToString().Split(',').Length > 1)
                {
                    if (SaleOrderId.ToString().Split(',')[1] == "suggestionAssist")
                    {
                        SaleOrderId += ",suggestionAssist";
                    }
                }
                else
                {
                    SaleOrderId = iSaleOrderDTO.ID.ToString();
                }

            }
            // The multi-order case is chosen by the flag, by a code equal to the localized
            // multi-order mark or "MultiSaleOrders", or by VoucherType "DetailQuery".
            String URLStr = String.Empty;

            //销售订单编码为多条数据时取多条数据的查询的界面，如果是调度员的销售订单，传过来的参数是多条数据的标志
            if ((IsMultiSaleOrder != null && IsMultiSaleOrder.ToLower() == "true") || (SaleOrderCode == MultiSaleOrderMark || SaleOrderCode.Equals("MultiSaleOrders") || VoucherType == "DetailQuery"))
            {
                URLStr = @"/Tplus/BAPView/VoucherTracking.aspx?sysId=SA&mId=SA03&RelationName=SA03_associate" + "&SourceVoucherType=" + SourceVoucherType + "&SourceVoucherID=" + SaleOrderId + "&RelationPosition=" + 4 + "&cId=SA03_associate";
            }
            //不是多条数据的查询界面
            else
            {
                URLStr = @"/Tplus/BAPView/Voucher.aspx?sysId=SA&mId=SA03&pId=voucherView&RelationName=SA03_Edit&SourceType=FromReport&ID=" + SaleOrderId + "&RelationPosition=" + 4 + "&cId=SA03_Edit";
            }
            // The 302 code and the URL in Data are returned together for the caller to navigate
            // to.
            ReturnPayload.Code = "302";
            ReturnPayload.Data = URLStr;
        }

		private string Query(string queryString)
		{
			return Request.QueryString[queryString];
		}
	}
    
}
