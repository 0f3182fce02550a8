/*
 * Serves manufacture orders: lookups by ID, lists, tables and paged queries, lookups of BOM and
 * BOM child rows with their inventory, and the defaults for a new order. Most reads come in two
 * forms. The checked form adds the data-permission clause from MPAuthHelper in front of the
 * caller's OQL, joined by CommonFunctionHelper.JoinOql. The NoAuth or base form passes the
 * caller's filter through as it is. Single-record reads call IsAuthById first, so an order the
 * user may not see ends in BusinessException "MP_UA_00011" instead of being returned. The two
 * paged detail queries also rewrite a SourceVoucherType.Code filter before it reaches the detail
 * query objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Persistent;
using Ufida.T.EAP.ObjectResolve;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;

using Ufida.T.SA.DTO;

using Ufida.T.SCM.DTO;
using Ufida.T.SCM.DTO.AA;
using Ufida.T.SCM.Base;

using Ufida.T.AA.DTO;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;

using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;

using Ufida.T.BAP.BusinessApplication;
using Ufida.T.MP.DTO.BUK;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 生产订单BP对象
    /// </summary>
    public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
    {
        #region
        /// <summary>
        /// Cache for BomExpandType_00; the value 0 means not loaded yet.
        /// </summary>
        private int bomExpandType_00;
        /// <summary>
        /// 展开方式，自动没有下级数时停止展开
        /// </summary>
        public int BomExpandType_00
        {
            get
            {
                // Zero is the "not loaded" marker, so if the enum item's Id converts to 0 the enum
                // service is asked again on every read.
                if (bomExpandType_00.Equals(0))
                {
                    // Looks up the "00" item of MPBOMDecompositionTypeEnumType and keeps its Id as
                    // an int for the life of this BP instance.
                    EnumItem enumItem = (ServiceFactory.getService() as IEnumService).GetEnumItembyCode("MPBOMDecompositionTypeEnumType", "00");
                    bomExpandType_00 = Convert.ToInt32(enumItem.Id);
                }
                return bomExpandType_00;
            }
        }

        /// <summary>
        /// Nullable so that a stored false can be told apart from "not read yet".
        /// </summary>
        private bool? _ISCheckMaterialDataFromBOM;
        /// <summary>
        /// 取物料清单对应是否严格控制参数
        /// </summary>
        protected bool ISCheckMaterialDataFromBOM
        {
            get
            {
                if (!_ISCheckMaterialDataFromBOM.HasValue)
                {
                    // Read once from the MP account options; every later read on this instance
                    // returns the cached value.
                    _ISCheckMaterialDataFromBOM = SCMOption.GetBoolAccValue("MP", "ISCheckMaterialDataFromBOM");
                }
                return _ISCheckMaterialDataFromBOM.Value;
            }
        }
        #endregion

        /// <summary>
        /// 根据ID查询生产订单是否属于当前组织
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool IsAuthById(object id)
        {
            // Guards the string building below, where Convert.ToString(null) would give an empty
            // ID.
            if (id == null)
            {
                throw new ArgumentNullException();
            }

            // Single quotes in the ID are doubled so the value stays one OQL string literal; for
            // example O'K becomes 'O''K'. The fragment starts with " And " because it is appended
            // after the permission condition.
            string whereOql = " And ManufactureOrderDTO.ID = '" + Convert.ToString(id).Replace("'", "''") + "'";

            // The voucher permission condition for this voucher type goes first, so the count
            // covers only orders that are visible to the user and have this ID.
            whereOql = MPAuthHelper.GetVoucherAuthString(Be.VoucherTypeCode) + whereOql;

            NewDTOPersister persister = new NewDTOPersister();
            // The result is true when at least one visible row matches; a missing order and an
            // order the user may not see both give false.
            return persister.GetCount(new ManufactureOrderDTO(), whereOql) > 0;
        }

        /// <summary>
        /// 根据ID查询生产订单(加入了数据权限)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override ManufactureOrderDTO FindById(object id)
        {
            if (id == null)
            {
                throw new ArgumentNullException();
            }

            // The permission check runs before the base load, so an order the user may not see is
            // never returned.
            if (!IsAuthById(id))
            {
                throw new BusinessException("MP_UA_00011");
            }

            return base.FindById(id);
        }

        /// <summary>
        /// 审核前校验操作
        /// </summary>
        /// <param name="dto"></param>
        public override void CheckBeforeAudit(ManufactureOrderDTO dto)
        {
            // Audit validation is routed entirely to CheckAudit; this override adds no checks of
            // its own.
            CheckAudit(dto);
        }

        #region FindById,FindByIdNoAuth
        /// <summary>
        /// 根据ID查询生产订单(不查询明细数据)(加入了数据权限)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ManufactureOrderDTO FindByIdWithOutDetail(object id)
        {
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();

            // Only orders that pass IsAuthById are loaded. A null id throws ArgumentNullException
            // inside IsAuthById.
            if (IsAuthById(id))
            {
                // StandardLevel 0 is what makes this load differ from FindById, which goes through
                // the base load.
                oql.StandardLevel = 0;
                ManufactureOrderDTO dto = persister.SearchByID(new ManufactureOrderDTO(), id, oql) as ManufactureOrderDTO;
                // Fills the reference properties of the loaded DTO before it is returned.
                SyncReferenceHelper.SyncReferenceProperty(dto);
                return dto;
            }
            else
            {
                // The second lookup has no permission clause and no leading " And ", so it tests
                // only whether the row exists at all.
                string whereOql = typeof(ManufactureOrderDTO).Name + ".ID = '" + Convert.ToString(id).Replace("'", "''") + "'";
                ManufactureOrderDTO dto = Activator.CreateInstance(typeof(ManufactureOrderDTO)) as ManufactureOrderDTO;
                var count = persister.GetCount(dto, whereOql);
                // The order exists but the user may not see it, so the error is the permission
                // error.
                if (count > 0)
                {
                    throw new BusinessException("MP_UA_00011");
                }
                // No row with this ID exists at all, for example after another user deleted it, so
                // the error is the concurrency error.
                throw new BusinessException("BAP_ConcurrencyException");
            }
        }

        /// <summary>
        /// 根据ID查询生产订单(不查询明细数据)(没有加入数据权限)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ManufactureOrderDTO FindByIdWithOutDetailNoAuth(object id)
        {
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            // Same load as FindByIdWithOutDetail, but with no IsAuthById check, so any existing ID
            // is returned whatever the user's permissions.
            oql.StandardLevel = 0;
            ManufactureOrderDTO dto = persister.SearchByID(new ManufactureOrderDTO(), id, oql) as ManufactureOrderDTO;
            SyncReferenceHelper.SyncReferenceProperty(dto);
            return dto;
        }

        /// <summary>
        /// 根据显示的生产订单BOM查询展开的生产订单BOM
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public BOMDTO FindBOMById(object id)
        {
            if (id == null)
            {
                throw new ArgumentNullException();
            }

            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            // The BOM header is loaded without associations; its inventory and warehouse are
            // attached by the two lookups below.
            oql.IncludeAssociation = false;

            BOMDTO bomDto = persister.SearchByID(new BOMDTO(), id, oql) as BOMDTO;

            OqlCommand oql1 = new OqlCommand();
            oql1.IncludeAssociation = true;
            // The inventory is loaded with associations and with the select-field set named
            // "MP05_ManufactureOrderForInventory".
            oql1.SelectOql = SelectFieldHelper.GetSelectField("MP05_ManufactureOrderForInventory");
            InventoryDTO inventoryDto = persister.SearchByID(new InventoryDTO(), bomDto.Idinventory, oql1) as InventoryDTO;
            bomDto.Inventory = inventoryDto;

            // The first command object is used again for the warehouse lookup, still without
            // associations.
            oql.IncludeAssociation = false;
            // The warehouse is loaded only when Idwarehouse converts to a non-empty string;
            // otherwise bomDto.Warehouse stays as the BOM load left it.
            if (!string.IsNullOrEmpty(Convert.ToString(bomDto.Idwarehouse)))
            {
                WarehouseDTO warehouseDto = persister.SearchByID(new WarehouseDTO(), bomDto.Idwarehouse, oql) as WarehouseDTO;
                bomDto.Warehouse = warehouseDto;
            }
            
            return bomDto;
        }

        /// <summary>
        /// 根据显示的生产订单替代/拆分件数查询展开的替代/拆分件数
        /// </summary>
        /// <param name="bomid"></param>
        /// <returns></returns>
        public BOMChildDTO FindBOMChildById(object bomid)
        {
            if (bomid == null)
            {
                throw new ArgumentNullException();
            }

            NewDTOPersister persister = new NewDTOPersister();

            OqlCommand oql = new OqlCommand();
            // The ID is quoted the same way as in IsAuthById, with single quotes doubled. The row
            // itself is chosen by SearchByID with bomid.
            oql.WhereOql = " idbom = '" + Convert.ToString(bomid).Replace("'", "''") + "'";
            oql.IncludeAssociation = false;
            BOMChildDTO bomChildDto = persister.SearchByID(new BOMChildDTO(), bomid, oql) as BOMChildDTO;

            OqlCommand oql1 = new OqlCommand();
            oql1.IncludeAssociation = true;
            // The inventory is loaded with the same select-field set as in FindBOMById, so both
            // methods return inventory with the same shape.
            oql1.SelectOql = SelectFieldHelper.GetSelectField("MP05_ManufactureOrderForInventory");
            InventoryDTO inventoryDto = persister.SearchByID(new InventoryDTO(), bomChildDto.Idinventory, oql1) as InventoryDTO;
            bomChildDto.Inventory = inventoryDto;

            return bomChildDto;
        }

        /// <summary>
        /// 根据ID查询生产订单(没有加入数据权限)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override ManufactureOrderDTO FindByIdNoAuth(object id)
        {
            if (id == null)
            {
                throw new ArgumentNullException();
            }
            // Unlike FindById there is no IsAuthById call here; any existing order is returned,
            // with its references filled in.
            ManufactureOrderDTO dto = base.FindByIdNoAuth(id);
            SyncReferenceHelper.SyncReferenceProperty(dto);
            return dto;
        }
        #endregion

        #region FindList,FindListNoAuth
        /// <summary>
        /// 根据条件查询生产订单DTO列表(加入了数据权限)
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public override IList FindList(string selectedFields, string whereOql)
        {
            // The "head" scope builds the permission clause for manufacture order header rows.
            string authWhere = MPAuthHelper.DataAuth("ManufactureOrderDTO", "head");
            // The permission clause and the caller's filter are passed to JoinOql together, so the
            // result keeps both conditions.
            string whereOql1 = CommonFunctionHelper.JoinOql(new string[] { authWhere, whereOql });
            return base.FindList(selectedFields, whereOql1);
        }

        /// <summary>
        /// 根据条件查询生产订单DTO列表(没有加入数据权限)
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public IList FindListNoAuth(string selectedFields, string whereOql)
        {
            // Calls the base FindList directly, so this override's permission clause is left out.
            return base.FindList(selectedFields, whereOql);
        }

        /// <summary>
        /// 根据条件查询生产订单DTO列表(不查询明细数据,加入了数据权限)
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public IList FindListNoWithDetailData(string selectedFields, string whereOql)
        {
            string authWhere = MPAuthHelper.DataAuth("ManufactureOrderDTO", "head");
            string whereOql1 = CommonFunctionHelper.JoinOql(new string[] { authWhere, whereOql });

            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.SelectOql = selectedFields;
            oql.WhereOql = whereOql1;
            // Detail rows are not loaded, and Distinct removes duplicate header rows from the
            // result.
            oql.WithDetailData = false;
            oql.Distinct = true;

            return persister.Search(new ManufactureOrderDTO(), oql);
        }
        #endregion

        #region FindTable
        /// <summary>
        /// 根据条件查询生产订单表数据(加入了数据权限)
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public override UFTable FindTable(string selectedFields, string whereOql)
        {
            string authWhere = MPAuthHelper.DataAuth("ManufactureOrderDTO", "head");
            string whereOql1 = CommonFunctionHelper.JoinOql(new string[] { authWhere, whereOql });
            // The same header permission clause as FindList, applied to the table form of the
            // result.
            return base.FindTable(selectedFields, whereOql1);
        }

        /// <summary>
        /// 根据条件查询生产订单表数据(没有加入了数据权限)
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public UFTable FindTableByBase(string selectedFields, string whereOql)
        {
            // Calls the base FindTable directly, so the permission clause from the override above
            // is left out.
            return base.FindTable(selectedFields, whereOql);
        }

        /// <summary>
        /// 获取DataSet
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public UFTable FindTable(string sql)
        {
            // Runs the given SQL as it is through the current DB session; no permission clause is
            // added.
            return DBSessionFactory.getDBSession().findTable(sql);
        }

        /// <summary>
        /// 根据条件查询生产订单表数据（分页 ；加入了数据权限）
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="totalPage"></param>
        /// <param name="whereOql"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="selectedFields"></param>
        /// <param name="aggregateFields"></param>
        /// <returns></returns>
        public override UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            string authWhere = MPAuthHelper.DataAuth("ManufactureOrderDTO", "head");
            string whereOql1 = CommonFunctionHelper.JoinOql(new string[] { authWhere, whereOql });
            // totalCount and totalPage come from the base paging, counted after the permission
            // clause is applied.
            return base.FindPage(out totalCount, out totalPage, whereOql1, currentPage, pageSize, selectedFields, aggregateFields);
        }
        #endregion

        #region FindDetailList
        /// <summary>
        /// 根据条件查询生产订单明细DTO列表
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public override IList FindDetailList(string selectedFields, string whereOql)
        {
            // Delegates to the detail object with the caller's filter only; no permission clause
            // is added here or in the overloads below.
            return new ManufactureOrderDetail().FindList(selectedFields, whereOql);
        }

        /// <summary>
        /// 根据条件查询生产订单明细DTO列表
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <param name="isWithDetailData"></param>
        /// <returns></returns>
        public IList FindDetailList(string selectedFields, string whereOql, bool isWithDetailData)
        {
            // The isWithDetailData flag is passed unchanged to the detail object's FindList.
            return new ManufactureOrderDetail().FindList(selectedFields, whereOql, isWithDetailData);
        }

        /// <summary>
        /// 根据条件查询生产订单明细DTO列表
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <param name="isWithDetailData"></param>
        /// <param name="isWithRelation"></param>
        /// <returns></returns>
        public IList FindDetailList(string selectedFields, string whereOql, bool isWithDetailData, bool isWithRelation)
        {
            // Both flags are passed unchanged to the detail object's FindList.
            return new ManufactureOrderDetail().FindList(selectedFields, whereOql, isWithDetailData, isWithRelation);
        }

        /// <summary>
        /// 根据条件查询生产订单明细DTO列表(不查询明细数据)
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public IList FindDetailListNOWithDetailData(string selectedFields, string whereOql)
        {
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.SelectOql = selectedFields;
            oql.WhereOql = whereOql;
            oql.WithDetailData = false;
            // Like FindListNoWithDetailData, but for detail DTOs and with no permission clause.
            oql.Distinct = true;

            return persister.Search(new ManufactureOrderDetailDTO(), oql);
        }
        #endregion

        #region FindDetailTable
        /// <summary>
        /// 根据条件查询生产订单明细表数据
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public override UFTable FindDetailTable(string selectedFields, string whereOql)
        {
            // Returns the detail table for the caller's filter only.
            return new ManufactureOrderDetail().FindTable(selectedFields, whereOql);
        }
        #endregion

        #region FindDetailPage
        /// <summary>
        /// 根据条件查询生产订单明细表数据（分页）
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="totalPage"></param>
        /// <param name="whereOql"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="selectedFields"></param>
        /// <param name="aggregateFields"></param>
        /// <returns></returns>
        public override UFTable FindDetailPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            // The "detail" scope builds the permission clause for detail rows, unlike the "head"
            // scope used by the header queries.
            string authWhere = MPAuthHelper.DataAuth("ManufactureOrderDTO", "detail");
            whereOql = CommonFunctionHelper.JoinOql(new string[] { authWhere, whereOql });

            string tmpWhereOql = whereOql;
            // Matches the first "SourceVoucherType.Code in (...)" clause whose list has no
            // whitespace, for example ('saleOrder','manOrder'). A list with spaces in it does not
            // match, and the filter is then used unchanged.
            Match match = Regex.Match(tmpWhereOql, @"SourceVoucherType.Code\s+?in\s+?\((\S+?)\)", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                // The matched clause is rebuilt piece by piece while the text before and after the
                // match is kept as it was.
                string matchStr = match.Value;

                // For example, "SourceVoucherType.Code in ('saleOrder','manOrder')" becomes
                // "ISNULL(SourceVoucherType.Code, '') in ('SA03','')". The "manOrder" token
                // becomes an empty string, and ISNULL turns a null code into '', so that token
                // selects rows with no source voucher type.
                tmpWhereOql = tmpWhereOql.Substring(0, match.Index)
                                + matchStr.Replace("saleOrder", "SA03").Replace("intendOrder", "MP01").Replace("manOrder", "").Replace("SourceVoucherType.Code", "ISNULL(SourceVoucherType.Code, '')")
                                + tmpWhereOql.Substring(match.Index + match.Length);
            }
            // Paging runs on the rewritten filter, so the page counts already include the
            // source-type mapping.
            return new ManufactureOrderDetail().FindPage(out totalCount, out totalPage, tmpWhereOql.ToString(), currentPage, pageSize, selectedFields, aggregateFields);
        }

        /// <summary>
        /// 根据条件工序表数据（分页）
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="totalPage"></param>
        /// <param name="whereOql"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="selectedFields"></param>
        /// <param name="aggregateFields"></param>
        /// <returns></returns>
        public UFTable FindProcessDetailPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            // Same source-type rewrite as in FindDetailPage, but no permission clause is joined
            // before it.
            string tmpWhereOql = whereOql;
            Match match = Regex.Match(tmpWhereOql, @"SourceVoucherType.Code\s+?in\s+?\((\S+?)\)", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                string matchStr = match.Value;

                tmpWhereOql = tmpWhereOql.Substring(0, match.Index)
                                + matchStr.Replace("saleOrder", "SA03").Replace("intendOrder", "MP01").Replace("manOrder", "").Replace("SourceVoucherType.Code", "ISNULL(SourceVoucherType.Code, '')")
                                + tmpWhereOql.Substring(match.Index + match.Length);
            }
            // Pages over process detail rows instead of order detail rows.
            return new ManufactureOrderProcessorDetail().FindPage(out totalCount, out totalPage, tmpWhereOql.ToString(), currentPage, pageSize, selectedFields, aggregateFields);
        }
        #endregion

        /// <summary>
        /// 取得实例
        /// </summary>
        /// <returns>返回新建的一个DTO实例</returns>
        public override ManufactureOrderDTO GetInstance(object args)
        {
            ManufactureOrderDTO dto = base.GetInstance(args);
            // Both planned dates start on the voucher date that the base instance supplies.
            dto.PreStartDate = dto.VoucherDate;
            dto.PreFinishDate = dto.VoucherDate;
            IEnumService enumService = ServiceFactory.getService() as IEnumService;
            // New orders start in the finish state whose code is "00".
            dto.FinishState = enumService.getEnumValue("MPFinishStateEnumType", "00");

            IUserService userService = ServiceFactory.getService() as IUserService;
            UserDTO userDTO = userService.GetCurrentUser();
            // The marketing organization object and its ID are both copied from the current user.
            dto.MarketingOrgan = userDTO.MarketingOrganDTO;
            dto.IdmarketingOrgan = userDTO.IdMarketingOrgan;

            // Business type "PT01" is assigned only when the lookup returns it; otherwise the base
            // defaults are kept.
            BusiTypeDTO busiType = SCMAA.GetBusiTypeByCode("PT01");
            if (busiType != null)
            {
                dto.BusiType = busiType;
                dto.IdBusiType = busiType.ID;
            }

            // 自动生成单据号
            SetVoucherCode();

            // SetVoucherCode runs before the DTO is returned, so the voucher number is assigned at
            // creation time.
            return dto;
        }
    }
}
