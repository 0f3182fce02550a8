/*
 * Plans substitute materials for an end-level main material during MRP. IsConsideSubstitute
 * decides whether substitution applies, and GenerateSubstitute does not check it itself.
 * GenerateSubstitute loads the substitutes and seeds each one's stock, dates, code and suggestion
 * type from the main line. It hands main and substitutes to the distribution strategy and, when
 * that reports true, to the purchase strategy. It then adjusts a main line with negative opening
 * stock, computes each substitute's closing stock, writes it back as live available quantity and
 * saves the substitutes. Voucher types, services, DAOs and option flags are created lazily and
 * cached per instance.
 */
using System;
using System.Collections.Generic;
using Ufida.T.MP.BE;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.Base;
using Ufida.T.UA.MP;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.Process.Base.Service;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.BAP.Base.DictionaryInterface;
using Ufida.T.SMT.DAO;
using Ufida.T.EAP.QueryExt.DAO;
using Ufida.T.MP.DTO;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.QueryTemplate.Chain;
using Ufida.T.MB.ExtInterface;
using Ufida.T.Process.BillDefine;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.MP.DTO.Distribute;
using Ufida.T.MP.BP.MRPBP;
using Ufida.T.MP.BP.MRPBP.DistributSubstitutes;
using Ufida.T.MP.BP.MRPBP.Substitutes;
using Ufida.T.MP.BP.MRPBP.SubstituteStrategy;
using Ufida.T.UA.OM.DTO;
using Ufida.T.UA.MP.OM;
using Ufida.T.AA.DTO;

namespace Ufida.T.MP.BP {
    /// <summary>
    /// 对物料进行替代的生成类.
    /// </summary>
    public class SubstituteQuantityAlgorithm : ISubstituteQuantityGenerator {
        /// <summary>
        /// Time and calculation settings passed in by the caller; they drive every decision here
        /// and are handed to both DAOs.
        /// </summary>
        protected ITimeAqOption option;
        /// <summary>
        /// Cached PRA voucher type, compared by ID with option.VoucherTypeID to tell PRA runs from
        /// MRP runs.
        /// </summary>
        private VoucherTypeDTO _PRAVoucherDTO;
        /// <summary>
        /// PRA计划展开单
        /// </summary>
        protected VoucherTypeDTO PRAVoucherDTO {
            get {
                if (_PRAVoucherDTO == null) {
                    _PRAVoucherDTO = BusinessVoucherTypeEnum.MP.PRAVoucherDTO;
                }
                return _PRAVoucherDTO;
            }
        }
        private VoucherTypeDTO _MRPVoucherDTO;
        /// <summary>
        /// 主计划
        /// </summary>
        protected VoucherTypeDTO MRPVoucherDTO {
            get {
                if (_MRPVoucherDTO == null) {
                    _MRPVoucherDTO = BusinessVoucherTypeEnum.MP.MRPVoucherDTO;
                }
                return _MRPVoucherDTO;
            }
        }
        private QueryInventory _QueryInventory;
        /// <summary>
        /// Created on first use; SetSuggestionType reads inventory records through it.
        /// </summary>
        private QueryInventory QueryInventory
        {
            get
            {
                if (_QueryInventory == null)
                {
                    _QueryInventory = new QueryInventory();

                }
                return _QueryInventory;
            }
        }


        /// <summary>
        /// Null until first read; EnableManufacture and EnableOutSource then cache the SCMOption
        /// answer for the life of the instance.
        /// </summary>
        private bool? _enableManufacture;
        private bool? _enableOutSource;
        /// <summary>
        /// Enum item IDs for the MP, OM and PU suggestion types, resolved once in the constructor
        /// and written into substitutes by SetSuggestionType.
        /// </summary>
        private int SuggestionTypeMp;
        private int SuggestionTypeOm;
        private int SuggestionTypePu;
        private GetServiceAdapter _GetServiceAdapter;
        protected GetServiceAdapter GetServiceAdapter {
            get {
                if (_GetServiceAdapter == null) {
                    _GetServiceAdapter = new GetServiceAdapter();
                }
                return _GetServiceAdapter;
            }
        }
        private bool EnableManufacture {
            get {
                if ((_enableManufacture == null)) {
                    _enableManufacture = SCMOption.Manufacture();
                }
                return _enableManufacture.Value;
            }
        }
        private bool EnableOutSource {
            get {
                if ((_enableOutSource == null)) {
                    _enableOutSource = SCMOption.OutSource();
                }
                return _enableOutSource.Value;
            }
        }

        private MrpPraDistibuteDAO _MrpPraDistibuteDAO;
        /// <summary>
        /// Created on first use with option; reads available quantities and saves the substitute
        /// lines.
        /// </summary>
        public MrpPraDistibuteDAO dao {
            get {
                if (_MrpPraDistibuteDAO == null) {
                    _MrpPraDistibuteDAO = new MrpPraDistibuteDAO(option);
                }
                return _MrpPraDistibuteDAO;
            }
        }
        private MRPLiveVariableDAO _liveVariableDAO;
        /// <summary>
        /// Receives each substitute's closing quantity as its live available quantity.
        /// </summary>
        public MRPLiveVariableDAO liveDao {
            get {
                if (_liveVariableDAO == null) {
                    _liveVariableDAO = new MRPLiveVariableDAO();
                }
                return _liveVariableDAO;
            }
        }
        /// <summary>
        /// 生成行运算法对象
        /// </summary>
        public SubstituteQuantityAlgorithm(ITimeAqOption option) {
            this.option = option;
            // Each new instance makes three enum lookups here, so the IDs are ready before any
            // substitute is classified.
            SuggestionTypeMp = Convert.ToInt32(this.GetServiceAdapter.IEnumService.GetEnumItembyCode("MRPSuggestionType", "MP").Id);
            SuggestionTypeOm = Convert.ToInt32(this.GetServiceAdapter.IEnumService.GetEnumItembyCode("MRPSuggestionType", "OM").Id);
            SuggestionTypePu = Convert.ToInt32(this.GetServiceAdapter.IEnumService.GetEnumItembyCode("MRPSuggestionType", "PU").Id);
        }
        /// <summary>
        /// 是否考虑替代物料
        /// </summary>
        /// <param name="osku"></param>
        /// <returns></returns>
        public bool IsConsideSubstitute(OpeationSku osku) {
            // Voucher type IDs are compared as strings; a PRA run never considers substitutes,
            // whatever the options say.
            if (Convert.ToString(this.PRAVoucherDTO.ID).Equals(option.VoucherTypeID.ToString())) {
                return false;
            }
            // For MRP all of these must hold: substitution enabled, a substitute set on the line,
            // and the line at end level (IsEnd 1).
            if (Convert.ToString(this.MRPVoucherDTO.ID).Equals(option.VoucherTypeID.ToString()) && option.IsConsiderSubstitute && osku.IdSubstituteDTO != null && osku.IsEnd == 1) {
                return true;
            }
            return false;
        }
        public void GenerateSubstitute(OpeationSku osku) {
            //查询替代料
            MrpPraSubstituteDAO substituteDao = new MrpPraSubstituteDAO(option);
            // A new substitute DAO is made on each call; it returns the substitute lines for this
            // main line.
            List<OpeationSku> oskus = substituteDao.QueryOperationSkuSubstitutes(osku);
            foreach (OpeationSku tostitute in oskus) {
                Sku sku = new Sku();
                sku.ID = tostitute.IdSku;
                // A Sku carrying only the ID is filled by the DAO, and the substitute's opening
                // stock is taken from the live available quantity rather than the plain available
                // quantity.
                dao.GetAvailableQuantityAndLiveAvailableQuantity(sku);
                tostitute.AvailableQuantity = sku.AvailableQuantity;
                tostitute.OpeningQuantity = sku.LiveAvailableQuantity;

                // The demanding date must be copied first, because SetOperationDate derives the
                // operation date from it; the suggestion type also checks the main line's
                // inventory.
                this.SetDemandingDate(osku, tostitute);
                this.SetOperationDate(tostitute);
                this.SetSuggestionType(osku, tostitute);
                tostitute.Code = osku.Code;


            }

            //分配替代量
            if (DistributeSubstitutesGeneratorFactory.GetInstance(osku, oskus).DistributeSubstitutes()) {
                //采购替代物料
                PurchaseSubstitutesGeneratorFactory.GetInstance(osku, oskus, this.option).PurchaseSubstitutes();
            }
            //主料负的可用量;
            GenetateMainNegativeAvailableQuantity(osku);

            // At this point distribution has run, and the purchase strategy too when distribution
            // reported true. Each substitute's closing quantity then becomes its live available
            // quantity.
            decimal? tempResult = 0;
            foreach (OpeationSku substitute in oskus) {
                GenerateClosing(substitute);
                Sku sku1 = new Sku();
                sku1.ID = substitute.IdSku;
                tempResult = substitute.ClosingQuantity;
                this.liveDao.SetLiveAvailableQuantity(sku1, tempResult);
            }
            // All substitutes are saved in one call; the main line is not in this list.
            dao.UpdateOperationSkus(oskus);
        }
        /// <summary>
        /// Unlike the other closing calculations, a negative result is not clamped to zero here.
        /// </summary>
        protected void GenerateClosing(OpeationSku substitute) {
            decimal? supplyArchieve = null;
            supplyArchieve = substitute.SuggestionQuantity.ToDecimal();
            if (this.RateOfFinalProductsValidate(substitute)) {
                supplyArchieve = substitute.SuggestionQuantity * substitute.YieldRate;
            }
            // With no supply, closing is opening minus what was distributed: opening 50 with 20
            // distributed gives 30. Otherwise supply 40, gross 60 and opening 30 give 10.
            if ((supplyArchieve == 0)) {
                substitute.ClosingQuantity = substitute.OpeningQuantity - substitute.DistributeQuantity.ToDecimal();
            }
            else {
                substitute.ClosingQuantity = supplyArchieve - substitute.GrossDemand + substitute.OpeningQuantity;
            }
            return;
        }
        /// <summary>
        /// 主料负的可用量 
        /// 主料的可用量为负数,无替代量，且替代量和毛需求量相等的时候,把替代量分配回来,让主料的替代量=可用量(也是为了处理方便)
        /// </summary>
        /// <param name="osku"></param>
        protected void GenetateMainNegativeAvailableQuantity(OpeationSku osku) {
            IEnumService enumService = ServiceFactory.getService() as IEnumService;
            var allSubstitutionEnumId = enumService.GetEnumItembyCode("SubstitutionStrategy", "AllSubstitution").Id;
            var partSubstitutionEnumId = enumService.GetEnumItembyCode("SubstitutionStrategy", "PartSubstitution").Id;
            // Applies only when opening stock is negative and the substitute quantity equals the
            // whole gross demand. Example: opening -15 sets SuggestionQuantity 15 and
            // DistributeQuantity -15, and a null DistributeMemo becomes an empty string.
            if (osku.OpeningQuantity < 0 && osku.SubstituteQuantity == osku.GrossDemand) {
                osku.SuggestionQuantity = 0 - osku.OpeningQuantity;
                osku.DistributeQuantity = osku.OpeningQuantity;
                osku.DistributeMemo = osku.DistributeMemo ?? "";
            }
        }

        private void SetDemandingDate(OpeationSku osku, OpeationSku substitute) {
            substitute.DemandingDate = osku.DemandingDate;
        }

        private void SetOperationDate(OpeationSku substitute) {
            DateTime operationDate = substitute.DemandingDate;
            // Only a non-end substitute, with manufacture lead time considered, is moved earlier.
            // Example: demanding on day 10 with lead time 3 gives day 7; end-level lines keep the
            // demanding date.
            if (!"1".Equals(Convert.ToString(substitute.IsEnd)) && option.ISConsiderManufactureLeadTime) {
                operationDate = substitute.DemandingDate.AddDays((double)(substitute.ManufactureLeadTime * -1));
            }

            substitute.OperationDate = operationDate;
        }
        /// <summary>
        /// 计划优先级规则
        /// </summary>
        /// <param name="osku"></param>
        /// <param name="substitute"></param>
        private void SetSuggestionType(OpeationSku osku, OpeationSku substitute) {
            // SuggestionType is set only on the matching branches below; where none match, the
            // substitute keeps its existing SuggestionType.
            EnumItem e = option.PlanPriorityLevel;

            //获取该物料参照
            InventoryDTO inventory = this.QueryInventory.GetInventory(Convert.ToString(substitute.IdInventory), Convert.ToString(option.IdUser), Convert.ToString(option.VoucherTypeID));

            //末级
            if ("1".Equals(Convert.ToString(substitute.IsEnd))) {
                // End-level substitutes become purchase suggestions only if purchasable. With
                // end-level-only MRP calculation, both the substitute's and the main material's
                // order policy must also be MRPItem.
                if (inventory.IsPurchase) {
                    if (option.IsOnlyCalculateMRPInventoryForEndlevel) {
                        InventoryDTO inventoryMrp = this.QueryInventory.GetInventory(Convert.ToString(osku.IdInventory), Convert.ToString(option.IdUser), Convert.ToString(option.VoucherTypeID));
                        if (inventory.OrderPolicy != null && this.GetServiceAdapter.IEnumService.getEnumValue("OrderPolicy", "MRPItem").Id.Equals(inventory.OrderPolicy.Id)
                            && inventoryMrp.OrderPolicy != null && this.GetServiceAdapter.IEnumService.getEnumValue("OrderPolicy", "MRPItem").Id.Equals(inventoryMrp.OrderPolicy.Id)) {
                            substitute.SuggestionType = SuggestionTypePu;
                        }
                    }
                    else {
                        substitute.SuggestionType = SuggestionTypePu;
                    }
                }
            }
            else //非末级
            {
                // Manufacture priority tries self-made before outsourcing, and outsource priority
                // below tries them in the reverse order. Either choice needs its module enabled
                // and the matching inventory flag.
                if (PlanPriorityLevel.ManufactureItem.Id.Equals(e.Id)) {
                    //优先生产计划,可以生产计划,可以委外计划
                    if ((EnableManufacture && inventory.IsMadeSelf)) {
                        substitute.SuggestionType = SuggestionTypeMp;
                    }
                    else if (EnableOutSource && inventory.IsMadeRequest) {
                        substitute.SuggestionType = SuggestionTypeOm;
                    }
                }

                if (PlanPriorityLevel.OutSourceItem.Id.Equals(e.Id)) {
                    if ((EnableOutSource && inventory.IsMadeRequest)) {
                        substitute.SuggestionType = SuggestionTypeOm;
                    }
                    else if ((EnableManufacture && inventory.IsMadeSelf)) {
                        substitute.SuggestionType = SuggestionTypeMp;
                    }
                }
            }
        }

        /// <summary>
        /// End-level lines never apply yield, a PRA run always does, and an MRP run does only when
        /// product rate is checked.
        /// </summary>
        private bool RateOfFinalProductsValidate(OpeationSku substitute) {
            if (substitute.IsEnd == 1) {
                return false;
            }
            if (Convert.ToString(this.PRAVoucherDTO.ID).Equals(option.VoucherTypeID.ToString())) {
                return true;
            }
            if (Convert.ToString(this.MRPVoucherDTO.ID).Equals(option.VoucherTypeID.ToString()) && option.IsCheckedProductRate) {
                return true;
            }
            return false;
        }
    }
}
