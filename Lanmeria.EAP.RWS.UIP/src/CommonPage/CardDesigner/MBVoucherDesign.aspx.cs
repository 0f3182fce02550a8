/*
 * Code-behind for the mobile voucher designer page, an AjaxPro page class. Page_Load registers the
 * class for client script, sends users who are not logged in to the exception handler and
 * registers control CSS on the first request. LoadTreeNodes is called from the client. It reads
 * tree rows from the shared static service and turns each row into a TreeNodeInfo whose flag
 * attributes are 0 or 1.
 */
using System;
using System.Collections.Generic;
using AjaxPro;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Utility_RWS = AjaxPro.Utility_RWS;
using System.Data;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
	/// <summary>
	/// 移动端单据设计器
	/// </summary>
	[AjaxNamespace("DragDesign_MBVoucherDesign")]
	public class MBVoucherDesign : BasePage
	{
		protected override void Page_PreLoad()
		{
		}

		/// <summary>
		/// A static field, so it is created once when the type is initialized and then shared by
		/// every request and thread.
		/// </summary>
		public static IMBVoucherDesignService mbVouDesSvc = (IMBVoucherDesignService)ServiceFactory.getService();
		
		protected override void Page_LoadComplete(PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}

		/// <summary>
		/// 页面初始化事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, EventArgs e)
		{
			// Registers the page so client script can call the [AjaxMethod] members such as
			// LoadTreeNodes.
			Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(MBVoucherDesign));
			//添加对sessionId无效的判断
			UserInfo loginUserCtx = TPContext.Current.User as UserInfo;
			// If User is not a UserInfo, the `as` cast yields null and reading IsLogin throws
			// inside this try, so that case goes to the same handler as a logged-out session.
			try
			{
				if (!loginUserCtx.IsLogin)
				{
					//抛session有效异常
					throw new SessionException();
				}
			}
			catch (Exception exception)
			{
				ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(this);
				// The return skips the CSS registration below once the handler has taken over the
				// response.
				return;
			}
			if (!IsPostBack)
			{
				// Runs only on the first load, not on postbacks.
				new BasePage().RegCtlCss(this);
			}
		}

		/// <summary>
		/// 移动端单据设计树形页加载Service树形菜单xml文件
		/// </summary>
		/// <returns></returns>
		[AjaxMethod]
		public List<TreeNodeInfo> LoadTreeNodes(string value,bool isMbVoucher)
		{
			List<TreeNodeInfo> lstTreeNodeInfo = new List<TreeNodeInfo>();
			IVoucherDesignService vouSvc = (IVoucherDesignService)ServiceFactory.getService();
			// The first argument is always an empty string; value and isMbVoucher are passed
			// through unchanged.
			DataTable dtMbVoucherAll = mbVouDesSvc.GetAllMBVoucherTreeByNode(string.Empty,value,isMbVoucher);
			if (dtMbVoucherAll == null)
			{
				// A null table gives the client null, while a table with no rows gives an empty
				// list.
				return null;
			}
			//表头
			foreach (DataRow dr in dtMbVoucherAll.Rows)
			{
				TreeNodeInfo treeNodeInfo = new TreeNodeInfo();
				treeNodeInfo.Text = dr["Text"].ToString();
				treeNodeInfo.Value = dr["Value"].ToString();
				treeNodeInfo.IsLeaf = Convert.ToBoolean(dr["IsLeaf"]);
				treeNodeInfo.Attributes.Add("sourcename", dr["sourcename"].ToString());
				treeNodeInfo.Attributes.Add("parametername", dr["parametername"].ToString());
				// Each flag column maps DBNull to 0, true to 1 and false to 0. A non-null value
				// that is not bool makes the cast throw.
				treeNodeInfo.Attributes.Add("showtitle", dr["showtitle"] == DBNull.Value ? 0 : ((bool)dr["showtitle"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("shownegativeformat", dr["shownegativeformat"] == DBNull.Value ? 0 : ((bool)dr["shownegativeformat"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showgroup", dr["showgroup"] == DBNull.Value ? 0 : ((bool)dr["showgroup"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showrecord", dr["showrecord"] == DBNull.Value ? 0 : ((bool)dr["showrecord"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showemptynodisplay", dr["showemptynodisplay"] == DBNull.Value ? 0 : ((bool)dr["showemptynodisplay"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showsplit", dr["showsplit"] == DBNull.Value ? 0 : ((bool)dr["showsplit"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showrowwidth", dr["showrowwidth"] == DBNull.Value ? 0 : ((bool)dr["showrowwidth"]) ? 1 : 0);
				// Attribute keys stay lower-case even where the source column name is mixed case.
				treeNodeInfo.Attributes.Add("showreadonly", dr["ShowReadOnly"] == DBNull.Value ? 0 : ((bool)dr["ShowReadOnly"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showsetnone", dr["ShowSetNone"] == DBNull.Value ? 0 : ((bool)dr["ShowSetNone"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showsettitle", dr["ShowSetTitle"] == DBNull.Value ? 0 : ((bool)dr["ShowSetTitle"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showordermode", dr["ShowOrderMode"] == DBNull.Value ? 0 : ((bool)dr["ShowOrderMode"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showscan", dr["ShowScan"] == DBNull.Value ? 0 : ((bool)dr["ShowScan"]) ? 1 : 0);
				treeNodeInfo.Attributes.Add("showdisplaylist", dr["ShowDisplayList"] == DBNull.Value ? 0 : ((bool)dr["ShowDisplayList"]) ? 1 : 0);
				
				lstTreeNodeInfo.Add(treeNodeInfo);
			}
			return lstTreeNodeInfo;
		}
	}
}
