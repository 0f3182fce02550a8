/*
 * Hosts an MRP voucher view with a three-column simple search panel, a search button and a hidden
 * filter-set button. Page_PreLoad registers the controls and CollectControls hands them, with the
 * search container, to the base page under fixed keys. On first load Page_Load decides from the
 * query string whether the search area is shown, and Page_LoadComplete sends that choice to the
 * client as a text replacement. GetDefaultController builds the voucher controller by reflection
 * from configured or fallback DTO and service types.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.SearchControl;
using System;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MRP
{
    public class MRPVoucher : TongPage
    {
        /// <summary>
        /// Page_PreLoad does not register this container, but CollectControls exposes it as
        /// "searchContainer", and Page_Load sets its Visible flag.
        /// </summary>
        private readonly HtmlGenericControl searchContainer1 = new HtmlGenericControl("div") { ID = "searchContainer1" };

        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };

        private readonly PlaceHolder onlineTips = new PlaceHolder { ID = "onlineTips", EnableViewState = false };

        private readonly SimpleSearchControl SimpleSearchControl1 = new SimpleSearchControl
        {
            IsFilterSetByGET = true,
            ID = "SimpleSearchControl1",
            IsAutoValidation = true,
            SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.NoSysDefined,
            LayoutStyle = Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle.MultiControlSingleField,
            TitleWidth = new Unit("80px"),
            LayoutColumns = 3
        };

        /// <summary>
        /// The client click runs the server action "SimpleSearch" through $T.ServerExecute, and the
        /// button's return value is that call's result.
        /// </summary>
        private readonly Button btnSearch = new Button { ID = "btnSearch", CssClass = "t-btn t-btn-imp", Text = "查询", OnClientClick = "return $T.ServerExecute('SimpleSearch');", TabIndex = 100 };

        private readonly Button btnFilterSet = new Button { ID = "btnFilterSet", CssClass = "t-btn", Visible = false, Text = "滤设", OnClientClick = "return $T.ServerExecute('FilterSet');", TabIndex = 0 };

        /// <summary>
        /// This is a CSS display value, "none" or "block". It starts as "none" and is only changed
        /// by Page_Load on a first request.
        /// </summary>
        private string searchContainerVisible = "none";

        protected override void Page_PreLoad()
        {
            voucherContainer.Attributes["class"] = "t-v-line";
            voucherContainer.AddStyle("padding-left:24px; position: relative; height: 93%;width:98%;");
            this.AddControls(voucherContainer);
            this.AddControls(onlineTips);
            this.SimpleSearchControl1.AddStyle("height: 79px;");
            this.AddControls(SimpleSearchControl1);
            this.AddControls(btnSearch);
            this.AddControls(btnFilterSet);
        }

        /// <summary>
        /// The base handler runs first, then the current value of searchContainerVisible is pushed
        /// to the client under the same id. On postbacks this is the "none" default, because
        /// Page_Load only sets it on a first request.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
            context.AddResults(new ReplaceTextResult
            {
                Id = "searchContainerVisible",
                Text = searchContainerVisible
            });
        }

        /// <summary>
        /// Only a first request is evaluated, using case-sensitive comparisons. For example,
        /// SourceType=FromMenu&amp;mId=MRP15 gives "block", while mId=MRP30, or any request without
        /// SourceType=FromMenu, gives "none". A missing query value is null and falls to the "none"
        /// branch.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack) 
            {
                // sysId and isLineStyle are read here but not used below.
                var sysId = Request.QueryString["sysId"];
                var menuId = Request.QueryString["mId"];
                var isLineStyle = Request.QueryString["isLineStyle"];
                var type = Request.QueryString["SourceType"];
                if (type == "FromMenu")
                {
                    if (menuId == "MRP10" || menuId == "MRP15" || menuId == "MRP20")
                    {
                        searchContainer1.Visible = true;
                        searchContainerVisible = "block";
                    }
                    else
                    {
                        searchContainer1.Visible = false;
                        searchContainerVisible = "none";
                    }
                }
                else
                {
                    searchContainer1.Visible = false;
                    searchContainerVisible = "none";
                }
            }
        }

        /// <summary>
        /// Reads the controller's "DTOType" property as a type name and resolves it to a Type.
        /// </summary>
        private Type GetDTOType(ControllerContext ctx)
        {
            var dtoControllerTypeString = GetControllerPropValue(ctx, "DTOType");
            var dtoType = GetTypeByName(dtoControllerTypeString);
            return dtoType;
        }

        /// <summary>
        /// Same as GetDTOType, but for the "SrvType" property, which names the service type.
        /// </summary>
        private Type GetSrvType(ControllerContext ctx)
        {
            var srvControllerTypeString = GetControllerPropValue(ctx, "SrvType");
            var srvType = GetTypeByName(srvControllerTypeString);

            return srvType;
        }


        /// <summary>
        /// The controller type is assembled in three steps. The DTO type comes from config, or else
        /// Ufida.T.EAP.Domains.DTO. The service type comes from config, or else
        /// IVoucherService&lt;dto&gt; closed over it. The controller is then
        /// DefaultVoucherController&lt;service, dto&gt; from Ufida.T.BAP.Web, created by its full
        /// name. The result of the as-cast is null if the created object is not an IController.
        /// </summary>
        protected override IController GetDefaultController(ControllerContext ctx)
        {
            var dtoType = GetDTOType(ctx) ?? Type.GetType("Ufida.T.EAP.Domains.DTO,Ufida.T.EAP.DataStruct");

            var bapBaseAssembly = System.Reflection.Assembly.Load("Ufida.T.BAP.Base");
            var bapWebAssembly = System.Reflection.Assembly.Load("Ufida.T.BAP.Web");

            var srvType = GetSrvType(ctx);
            if (null == srvType)
            {
                // This fallback is only reached when config names no service type.
                srvType = GetGenericType(bapBaseAssembly, "Ufida.T.BAP.Base.IVoucherService`1", dtoType);
            }
            
            var controllerGenericType = GetGenericType(bapWebAssembly,
                "Ufida.T.BAP.Web.Voucher.VoucherEdit.DefaultVoucherController`2", srvType, dtoType);

            return bapWebAssembly.CreateInstance(controllerGenericType.FullName) as IController;
        }

        /// <summary>
        /// The base page renders the view named "voucherView".
        /// </summary>
        protected override string ViewName => "voucherView";

        /// <summary>
        /// The keys are the names under which the base page and view find each control, so renaming
        /// a key breaks that lookup.
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>()
            {
                {"voucherContainer",voucherContainer},
		        {"searchContainer",searchContainer1},
                {"search",this.SimpleSearchControl1},
                {"searchButton",this.btnSearch},
                {"filterSetButton",this.btnFilterSet},
                {"onlineTips",onlineTips},
            };
        }
    }
}
