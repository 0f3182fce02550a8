/*
 * Builds a two-level list for choosing an asset class: each asset property with the displayable
 * asset classes that belong to it. GetAndBind loads the classes ordered by property code and
 * groups them into AssetProp view models in the order each property is first seen. It binds the
 * groups to the rep_AssetProp repeater, and Page_LoadComplete then adds replacement texts taken
 * from the AM resources. A hidden field records whether the page was opened with IsBegin=1, so
 * client script can read the mode.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Privilege.Interface;
using Smart.Web.UI.WebControls;
using Ufida.T.AA.FI.Interface;
using Ufida.T.AA.FI.DTO;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.FI.AM.Asset
{
    public class frm_AssetChooseSortList : PageAspx
    {
        /// <summary>
        /// Holds "1" or "0", set once on the first request; postbacks keep that value.
        /// </summary>
        private readonly HtmlInputHidden hf_IsBegin = new HtmlInputHidden() { ID = "hf_IsBegin", Value = "" };

        private IAssetClassService iService;
        /// <summary>
        /// The raw AssetClassDTO list from the last GetAndBind call.
        /// </summary>
        IList listAll = null;
        IList<AssetPropDTO> assetPropList = null;

        public frm_AssetChooseSortList()
        {
            iService = ServiceFactory.getService() as IAssetClassService;
        }

        protected override void Page_PreLoad()
        {
            this.AddControls(hf_IsBegin);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Grouping and binding run before the text replacements and the base call, so the
            // repeater result is added first.
            GetAndBind(context);
            context.AddResults(new ReplaceTextResult() { Id = "AM_Asset_00023", Text = this.GetGlobalResourceObject("AM","AM_Asset_00023") });
            context.AddResults(new ReplaceTextResult() { Id = "AM_Asset_00024", Text = this.GetGlobalResourceObject("AM", "AM_Asset_00024") });
            context.AddResults(new ReplaceTextResult() { Id = "AM_Asset_00052", Text = this.GetGlobalResourceObject("AM", "AM_Asset_00052") });
            context.AddResults(new ReplaceTextResult() { Id = "AM_Asset_00054", Text = this.GetGlobalResourceObject("AM", "AM_Asset_00054") });
            context.AddResults(new ReplaceTextResult() { Id = "AM_Asset_00053", Text = this.GetGlobalResourceObject("AM", "AM_Asset_00053") });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Only the exact value "1" sets the flag; a missing or any other value gives "0".
                if (Request["IsBegin"] != null && Request["IsBegin"] == "1")
                {
                    ((HtmlInputControl)hf_IsBegin).Value = "1";
                }
                else
                {
                    ((HtmlInputControl)hf_IsBegin).Value = "0";
                }
            }
        }

        protected void GetAndBind(PageLoadContext context)
        {
            // The field list loads only the columns read below, including AssetProp and CardStyle,
            // and the filter keeps classes with IsDisplay=1.
            listAll = iService.FindList("Id,Code,Name,AssetProp.Id,AssetProp.Code,AssetProp.Name,ImageFile,CardStyle.Name,CardStyle.Id", "AssetClassDTO.IsDisplay=1 ORDER BY AssetProp.Code ASC ");
            assetPropList = new List<AssetPropDTO>();
            List<AssetProp> propList = new List<AssetProp>();

            for (int i = 0; i < listAll.Count; i++)
            {
                AssetClassDTO classdto = listAll[i] as AssetClassDTO;
                // A linear search by property id as a string finds the group; for classes A(P1),
                // B(P2), C(P1) the result is P1:[A, C], P2:[B].
                AssetProp prop = propList.FirstOrDefault(x => x.Id == classdto.AssetProp.ID.ToString());
                // A new group is created the first time a property id is seen, so the groups
                // follow property-code order.
                if (prop == null)
                {
                    prop = new AssetProp();
                    prop.Id = classdto.AssetProp.ID.ToString();
                    prop.Name = classdto.AssetProp.Name.ToString();
                    propList.Add(prop);
                }
                AssetClass aclass = new AssetClass();
                aclass.Id = classdto.ID.ToString();
                aclass.Name = classdto.Name;
                aclass.AssetPropId = classdto.AssetProp.ID.ToString();
                aclass.ImageFile = classdto.ImageFile;
                // CardStyle must be present on each class, because its Name is read without a null
                // check.
                aclass.CardStyleName = classdto.CardStyle.Name;
                prop.AssetClassList.Add(aclass);
            }

            // Each AssetProp carries its AssetClassList, which lets the repeater template bind the
            // classes nested under each property.
            context.AddResults(new RepeaterResult()
            {
                Id = "rep_AssetProp",
                DataSource = propList
            });
        }

        /// <summary>
        /// Compares ids as strings and returns true on the first match; an empty list gives false.
        /// </summary>
        protected bool IsContain(AssetPropDTO dto)
        {
            for (int i = 0; i < this.assetPropList.Count; i++)
            {
                if (this.assetPropList[i].ID.ToString() == dto.ID.ToString())
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Expects an AssetClassDTO; any other object makes the cast return null and the property
        /// access throw.
        /// </summary>
        public string GetCardStyle(object obj)
        {
            return (obj as AssetClassDTO).CardStyle.Name;
        }
    }

    /// <summary>
    /// A view model for one property group; AssetClassList starts as an empty list, so Add works
    /// without a null check.
    /// </summary>
    public class AssetProp
    {
        public string Name { get; set; }

        public string Id { get; set; }

        public List<AssetClass> AssetClassList = new List<AssetClass>();
    }

    /// <summary>
    /// A flat view model for one asset class, with ids kept as strings for binding.
    /// </summary>
    public class AssetClass
    {

        public string Id { get; set; }

        public string Name { get; set; }

        public string ImageFile { get; set; }

        public string AssetPropId { get; set; }

        public string CardStyleName { get; set; }

    }
}
