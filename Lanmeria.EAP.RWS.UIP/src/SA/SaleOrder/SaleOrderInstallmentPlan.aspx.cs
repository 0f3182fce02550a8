/*
 * Backs a page that shows a sale order's receipt installment plan in a grid and serves Ajax calls
 * for it. Page_PreLoad styles and adds a grid container and two footer placeholders, and
 * CollectControls hands them to the view under fixed keys. GridHelper, Grid and TableInfo are
 * shared state: InitGrid fills all three from the container, TableTemplateName and BusinessCode,
 * and BindGrid takes GridHelper.TongGrid when Grid is unset. GetPreAmount fills prepaid and
 * settled amounts on plan rows from the receivables service. PagingHandler returns the plan rows
 * for a voucher ID, and SetBtnDefaultAction stores a menu button's default action.
 */
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.AOP.DTO;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.SystemConfig;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using System.Linq;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.AA.Interface;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Responses;

namespace Lanmeria.EAP.RWS.UIP.SA.SaleOrder
{
    /// <summary>
    /// 销售订单 付款与收款分期
    /// </summary>
    public class InstallmentPlan : TongPage
    {
        /// <summary>
        /// Holds the grid on the page; CollectControls exposes it to the view under the key
        /// "gridContainer", not under its own ID.
        /// </summary>
        private readonly HtmlGenericControl grid_div = new HtmlGenericControl("div") { ID = "grid_div" };
        private readonly PlaceHolder gridFooter = new PlaceHolder { ID = "gridFooter" };
        private readonly PlaceHolder listFooter = new PlaceHolder { ID = "listFooter" };

        #region 控件声明区
        private PlaceHolder headerHolder;
        private Control gridContainer;
        private PlaceHolder footerHolder;

        private GridHelper gridHelper;

        public Label titleText;
        #endregion

        #region 控件呈现区
        protected override void Page_PreLoad()
        {
            // The fixed 400px height bounds the grid area, whatever number of rows is bound.
            grid_div.AddStyle(@"margin-top: 5px; height: 400px; width: 100%; overflow:no-display");
            AddControls(grid_div);
            AddControls(gridFooter);
            AddControls(listFooter);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion

        #region 必须重写的方法
        /// <summary>
        /// Each key is the name the view uses to find a control, so "grid-footer" must match the
        /// view even though the control's ID is "gridFooter".
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>
            {
                {"gridContainer", grid_div},
                { "listFooter",listFooter},
                {"grid-footer", gridFooter},
            };
        }

        /// <summary>
        /// 初始化真实页面
        /// </summary>
        protected override string ViewName
        {
            get
            {
                return "InstallmentPlan";
            }
        }

        /// <summary>
        /// 获取表头区
        /// </summary>
        public PlaceHolder HeaderHolder
        {
            get
            {
                return headerHolder;
            }
        }

        /// <summary>
        /// 获取表底区
        /// </summary>
        public PlaceHolder FooterHolder
        {
            get
            {
                return footerHolder;
            }
        }

        /// <summary>
        /// 获取表格
        /// </summary>
        public TongGrid Grid { get; set; }

        /// <summary>
        /// 获取表格处理器。
        /// </summary>
        public GridHelper GridHelper
        {
            get
            {
                return gridHelper;
            }

            set
            {
                gridHelper = value;
            }
        }

        /// <summary>
        /// 获取表格定义
        /// </summary>
        public TableInfo TableInfo { get; set; }

        /// <summary>
        /// 表格模版名称
        /// </summary>
        public string TableTemplateName
        {
            get
            {
                return "SaleOrderInstallmentPlanTable";
            }
        }

        /// <summary>
        /// 获取页面标题
        /// </summary>
        protected string PageTitle
        {
            get
            {
                return "收款计划";
            }
        }

        /// <summary>
        /// 数据层服务接口
        /// </summary>
        public IEntityService<SaleOrderDTO> EntityService
        {
            get
            {
                // The "as" cast gives null when the service object is not an ISaleOrderService, so
                // callers get null rather than an exception.
                return ServiceFactory.getService() as ISaleOrderService;
            }
        }

        /// <summary>
        /// 获取该页面对应的单据编码。
        /// </summary>
        public string BusinessCode { get; private set; }
        #endregion
    
        protected void Init(ControllerContext context)
        {
            // GridHelper is built with this code in InitGrid, so Init has to run before InitGrid
            // for the grid to get its business code.
            BusinessCode = "SA0301";
        }
        
        /// <summary>
        /// 获取预收金额
        /// </summary>
        [AjaxMethod]
        public IList<SaleOrderInstallmentPlanDTO> GetPreAmount(List<SaleOrderInstallmentPlanDTO> planList)
        {
            // The receivables service is resolved before the empty-input check, so it is fetched
            // even when the method then returns null.
            var receiveManager = ServiceFactory.getService() as Ufida.T.ARAP.Interface.IArapDetail;
            List<Ufida.T.ARAP.DTO.ReceivePlanInfo> plainList = new List<Ufida.T.ARAP.DTO.ReceivePlanInfo>();
            // Null or empty input returns null, not an empty list, so the Ajax caller must handle
            // a null result.
            if (planList == null || planList.Count == 0)
            {
                return null;
            }
            // Only the first row's sale order head is loaded, and its settle customer becomes
            // PartnerID on every request item. With rows from two orders, both would carry the
            // first order's customer.
            var soid = planList[0].IdsaleOrderDTO;
            var sodto = (ServiceFactory.getService() as ISaleOrderService).FindHeadDTO(soid);

            foreach (var plan in planList)
            {
                Ufida.T.ARAP.DTO.ReceivePlanInfo p = new Ufida.T.ARAP.DTO.ReceivePlanInfo();
                p.PartnerID = sodto.IdsettleCustomer.ToString();
                p.SaleOrderID = plan.IdsaleOrderDTO.ToString();
                p.BeginDate = plan.BeginDate;
                p.EndDate = plan.ReceivingMaturity;
                plainList.Add(p);
            }

            // The return value is not used. The loop below reads PrepayAmount and SettleAmount
            // back from the same objects passed in, so the amounts must be filled on those items.
            receiveManager.GetReceivePlanInfo(plainList);

            foreach (var item in plainList)
            {
                string idsaleOrder = item.SaleOrderID;
                DateTime endDate = item.EndDate;
                // An item is matched to a plan row by maturity date and order ID compared as
                // strings. First throws InvalidOperationException when no row matches. If two rows
                // share an order and maturity, both items match the first row, and the later
                // item's amounts overwrite the earlier ones.
                SaleOrderInstallmentPlanDTO p = planList.First(a => a.ReceivingMaturity == endDate && a.IdsaleOrderDTO.ToString() == idsaleOrder);
                p.PrePayAmount = item.PrepayAmount;
                p.ReceiveAmount = item.SettleAmount;
            }
            // The same list instance is returned, with PrePayAmount and ReceiveAmount set on the
            // matched rows.
            return planList;
        }

        private void InitGrid()
        {
            // BusinessCode must already be set, since GridHelper receives it together with the
            // container and the table template name.
            gridHelper = new GridHelper(gridContainer, TableTemplateName, BusinessCode);
            TableInfo = gridHelper.TableInfo;
            Grid = gridHelper.TongGrid;
        }

        /// <summary>
        /// 子类中调用节点依赖ListView,修改GridView.DataSource绑定数据。
        /// </summary>
        /// <param name="data"></param>
        public virtual void BindGrid(UFTable data)
        {
            // When Grid has not been set yet, the grid is taken from GridHelper, so GridHelper
            // must be assigned before binding.
            if (Grid == null)
            {
                Grid = GridHelper.TongGrid;
            }
            Grid.DataSource = data.DataTable;
            Grid.DataBind();
        }
        /// <summary>
        /// 设置页按钮显示的图片名称
        /// </summary>
        /// <param name="menuCode">菜单树编码</param>
        /// <param name="operationName">操作项的名称</param>
        /// <param name="action">操作项的提示</param>
        /// <returns></returns>
        [AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public bool SetBtnDefaultAction(string menuCode, object operationName, object action)
        {
            // Missing input returns false at once, without calling the operation service.
            if (string.IsNullOrEmpty(menuCode) || operationName == null || action == null)
            {
                return false;
            }
            // The scope is always UserButtonScope.Allow, passed as its integer value. Any
            // exception from the service becomes a false result, so the caller cannot tell a
            // failure from bad input.
            try
            {
                (ServiceFactory.getService() as IOperationService).SetBtnDefaultAction(menuCode, (int)UserButtonScope.Allow, operationName.ToString(), action.ToString());
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// 分页处理
        /// </summary>
        protected Ufida.T.BAP.Web.Base.AjaxAction.ResponseData PagingHandler(Ufida.T.BAP.Web.Base.AjaxAction.AjaxActionContext context)
        {
            // RequestData must be a Dictionary<string, object> that holds "voucherID". Otherwise
            // the cast or the key lookup throws.
            var header_sn = ((Dictionary<string, object>)context.RequestData)["voucherID"];

            var service = ServiceFactory.getService() as ISaleOrderInstallmentPlanService;
            var data = service.FindList(header_sn);
            // The ResponseData that is returned is also stored on the context, so the caller sees
            // the same instance either way.
            context.ResponseData = new Ufida.T.BAP.Web.Base.AjaxAction.ResponseData();
            context.ResponseData.Data = data;
            return context.ResponseData;
        }
    }
}
