/*
 * Builds and runs detail-row queries for manufacture orders, and resolves the stored copy of an
 * order. FindMDetailList and FindDetailList read the same dictionary keys and build an OqlCommand
 * the same way. They differ only in the DTO type handed to NewDTOPersister.Search, which selects
 * material rows or ordinary detail rows. Each returns null without querying when a required key is
 * absent. GetOldDTO swaps an incoming order for the one loaded by its ID unless the order carries
 * a FromBatch field value.
 */
using System.Collections;
using System.Collections.Generic;

using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 生产订单
    /// </summary>
    public partial class ManufactureOrderBP : BusinessVoucherBpBase<T.MP.BE.ManufactureOrder, ManufactureOrderDTO>
    {
        #region 生产订单表体的增删改查

        /// <summary>
        /// 查询生产订单材料表体
        /// </summary>
        /// <param name="detailFields">查询条件、字段及关联明细</param>
        /// <returns>材料表体列表</returns>
        public IList FindMDetailList(Dictionary<string, string> detailFields)
        {
            // An empty dictionary yields null, the same as missing any of the three required keys
            // checked below, so callers must read null as "no query was run" rather than as an
            // empty result.
            if (detailFields.Count == 0)
            {
                return null;
            }
            string whereOql = string.Empty;
            string selectFields = string.Empty;
            string detailPorps = string.Empty;
            string sourceRelationDetails = string.Empty;
            string traceDetails = string.Empty;
            string invLocationDetails = string.Empty;

            if (!detailFields.ContainsKey("whereOql"))
            {
                return null;
            }

            if (!detailFields.ContainsKey("SelectFields"))
            {
                return null;
            }

            if (!detailFields.ContainsKey("DetailPropStr"))
            {
                return null;
            }

            whereOql = detailFields["whereOql"];
            selectFields = detailFields["SelectFields"];
            detailPorps = detailFields["DetailPropStr"];

            // The three detail-section keys are optional. An absent key leaves its value empty,
            // and that section is then left out of the query.
            if (detailFields.ContainsKey("SourceRelationDetails"))
            {
                sourceRelationDetails = detailFields["SourceRelationDetails"];
            }

            if (detailFields.ContainsKey("TraceDetails"))
            {
                traceDetails = detailFields["TraceDetails"];
            }

            if (detailFields.ContainsKey("InvLocationDetails"))
            {
                invLocationDetails = detailFields["InvLocationDetails"];
            }
            OqlCommand oql = new OqlCommand();
            oql.WhereOql = whereOql;
            oql.SelectOql = selectFields;
            oql.Distinct = true;
            oql.DetailPropStr = detailPorps;
            // A non-empty section value also needs its matching "...Name" key, because the indexer
            // throws KeyNotFoundException when that key is missing. For example, TraceDetails="x"
            // with no TraceDetailsName gets past every earlier check and fails only at the
            // TraceDetails step.
            if (!string.IsNullOrEmpty(sourceRelationDetails))
            {
                oql.AddSelectOqlForDetail(detailFields["SourceRelationDetailsName"], sourceRelationDetails);
            }
            if (!string.IsNullOrEmpty(traceDetails))
            {
                oql.AddSelectOqlForDetail(detailFields["TraceDetailsName"], traceDetails);
            }
            if (!string.IsNullOrEmpty(invLocationDetails))
            {
                oql.AddSelectOqlForDetail(detailFields["InvLocationDetailsName"], invLocationDetails);
            }
            // These two flags are set after the detail sections are added. They switch off
            // association loading and ask for detail data on the returned rows.
            oql.IncludeAssociation = false;
            oql.WithDetailData = true;
            // The new, empty ManufactureOrderMaterialDetailDTO only tells the persister which
            // entity type to search. The list is returned exactly as the persister gives it.
            IList list = new Ufida.T.EAP.Domains.NewDTOPersister().Search(new ManufactureOrderMaterialDetailDTO(), oql);
            return list;
        }

        /// <summary>
        /// 查询生产订单表体
        /// </summary>
        /// <param name="detailFields">查询条件、字段及关联明细</param>
        /// <returns>表体列表</returns>
        public IList FindDetailList(Dictionary<string, string> detailFields)
        {
            if (detailFields.Count == 0)
            {
                return null;
            }
            string whereOql = string.Empty;
            string selectFields = string.Empty;
            string detailPorps = string.Empty;
            string sourceRelationDetails = string.Empty;
            string traceDetails = string.Empty;
            string invLocationDetails = string.Empty;

            if (!detailFields.ContainsKey("whereOql"))
            {
                return null;
            }

            if (!detailFields.ContainsKey("SelectFields"))
            {
                return null;
            }

            if (!detailFields.ContainsKey("DetailPropStr"))
            {
                return null;
            }

            whereOql = detailFields["whereOql"];
            selectFields = detailFields["SelectFields"];
            detailPorps = detailFields["DetailPropStr"];

            if (detailFields.ContainsKey("SourceRelationDetails"))
            {
                sourceRelationDetails = detailFields["SourceRelationDetails"];
            }

            if (detailFields.ContainsKey("TraceDetails"))
            {
                traceDetails = detailFields["TraceDetails"];
            }

            if (detailFields.ContainsKey("InvLocationDetails"))
            {
                invLocationDetails = detailFields["InvLocationDetails"];
            }
            OqlCommand oql = new OqlCommand();
            oql.WhereOql = whereOql;
            oql.SelectOql = selectFields;
            oql.Distinct = true;
            oql.DetailPropStr = detailPorps;
            // Same rule as the material query: a non-empty section value requires its "...Name"
            // key, or the indexer throws.
            if (!string.IsNullOrEmpty(sourceRelationDetails))
            {
                oql.AddSelectOqlForDetail(detailFields["SourceRelationDetailsName"], sourceRelationDetails);
            }
            if (!string.IsNullOrEmpty(traceDetails))
            {
                oql.AddSelectOqlForDetail(detailFields["TraceDetailsName"], traceDetails);
            }
            if (!string.IsNullOrEmpty(invLocationDetails))
            {
                oql.AddSelectOqlForDetail(detailFields["InvLocationDetailsName"], invLocationDetails);
            }
            oql.IncludeAssociation = false;
            oql.WithDetailData = true;
            // Only this prototype DTO differs from FindMDetailList, so any change to key handling
            // or query flags has to be made in both methods to keep them consistent.
            IList list = new Ufida.T.EAP.Domains.NewDTOPersister().Search(new ManufactureOrderDetailDTO(), oql);
            return list;
        }
        #endregion

        public ManufactureOrderDTO GetOldDTO(ManufactureOrderDTO dto)
        {
            // When FromBatch has no value, the caller's field values are dropped. The returned
            // object is the stored order found by dto.ID, carrying only the caller's Ts. Any
            // non-null FromBatch value, even an empty string, returns the input unchanged.
            if (dto.GetFieldValue("FromBatch") == null)
            {
                ManufactureOrderDTO oldDTO = this.FindById(dto.ID) as ManufactureOrderDTO;
                oldDTO.Ts = dto.Ts;
                dto = oldDTO;
            }
            return dto;
        }
    }
}
