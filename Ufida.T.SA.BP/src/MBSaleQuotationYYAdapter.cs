/*
 * Adapts a sale quotation submitted from the mobile order page into a quotation DTO ready to save.
 * Convert reads the dynamic "Operation" value, where 1 means editing an existing quotation. For an
 * edit it refuses a quotation that has a workflow approval in progress. It then builds the target
 * DTO, starting from the stored header on edit or a new header otherwise, and copies header fields
 * and each submitted line onto it. GetInstance fills in defaults, promotions, units, discounts,
 * prices and cost, and stored lines that were not resubmitted are added as deleted. The result
 * then passes base-info authority checks and a promotion-name update, and Validate delegates the
 * final checks to MBSaleQuotationBPForValidate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.Interface;
using Ufida.T.AA.Interface.MB;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.AA.DTO;
using Ufida.T.MB.Interface;
using Ufida.T.UA.SA;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Domains;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// Overrides the conversion and validation steps of MBAdapter for sale quotations; all other
    /// state lives in locals, so each call works only on the DTO it is given.
    /// </summary>
    public class MBSaleQuotationYYAdapter : MBAdapter
    {
        protected override Ufida.T.EAP.Domains.DTO Convert(object obj)
        {
            var _dto = obj as SaleQuotationDTO;
            var _operation = _dto.GetDynamicFieldValue("Operation");
            if (_operation == null)
            {
                throw new Exception("opertaion is not null");
            }

            if (_operation != null && int.Parse(_operation.ToString()) == 1)
            {
                var _auditService = ServiceFactory.getService() as Ufida.T.EAP.WF.Interface.IWFAuditService;
                // When the value is 1 (edit), the workflow service is asked whether quotation ID
                // has an approval in progress under "SA03"; if so, the edit is rejected with an
                // "under approval, not allowed to modify" message.
                bool _isHadInProcess = _auditService.ChecHasInProcess("SA03", _dto.ID.ToString());
                if (_isHadInProcess)
                {
                    throw new Exception("单据正在审批中，不允许修改");
                }
            }
            var _ctxTenantID = Ufida.T.EAP.Aop.Session.SessionManager.getSession();
            _dto = this.ConvertToSaleQuotationDTO(_dto);

            // Runs on the converted DTO, not the submitted one, so the checks see the fields as
            // they will be saved, including lines that were marked deleted.
            var _validatedProcessor = new ValidateBaseInfoAuthProcessor();
            _validatedProcessor.Execute(_dto);

            var test = new UpdatePriceStrategyTypeNameWithPromotionProcessor();
            test.Execute(_dto);
            return _dto;
        }

        protected override void Validate(Ufida.T.EAP.Domains.DTO dto)
        {
            SaleQuotationDTO _dtoSaleQuotation = dto as SaleQuotationDTO;
            MBSaleQuotationBPForValidate obj = new MBSaleQuotationBPForValidate();
            // The cast is unchecked here; a DTO of another type reaches the validator as null.
            obj.Validate(_dtoSaleQuotation);
        }
        /// <summary>
        /// Builds the quotation to persist from the submitted one. The header is loaded from the
        /// database when Operation is 1, otherwise it is created with New status. Submitted header
        /// and line fields are copied onto it, then GetInstance applies defaults and pricing.
        /// Stored lines that were not resubmitted are appended with Deleted status before reference
        /// prices, strategy names and submit flags are set.
        /// </summary>
        private SaleQuotationDTO ConvertToSaleQuotationDTO(SaleQuotationDTO transfDTO)
        {
            SaleQuotationDTO _dtoSaleQuotation = null;
            SaleQuotationBP _bpSaleQuotation = new SaleQuotationBP();
            IEnumService enm = ServiceFactory.getService() as IEnumService;
            ITxBusCommon _txCommon = ServiceFactory.getService() as ITxBusCommon;
            IMBAACustomer _mbAACustomer = ServiceFactory.getService() as IMBAACustomer;
            IInventoryService _inventoryService = ServiceFactory.getService() as IInventoryService;
            //记录修改的单据与当前传入的单据有区别的明细列表
            IList<string> _listOldDetails = new List<string>();
            List<string> _newDetails = new List<string>();
            // Read once here and tested again at the deletion step, so the same edit/new decision
            // drives both the header source and the removal of stale lines.
            var operation = transfDTO.GetDynamicFieldValue("Operation");
            //单据行必输
            if (transfDTO.GetDynamicFieldValue("EarnestMoney") == null)
            {
                // A missing EarnestMoney is stored as 0 so later code can read a number from the
                // dynamic field.
                transfDTO.SetDynamicFieldValue("EarnestMoney", 0);
            }
            if (transfDTO.Idcurrency == null || string.IsNullOrEmpty(transfDTO.Idcurrency.ToString()))
            {
                // A submission without a currency ID is rejected with a message asking the user to
                // leave and re-enter ordering.
                throw new Exception("产品已升级，请退出下单重新进入");
            }
            if (operation != null && int.Parse(operation.ToString()) == 1)
            {
                // On edit the stored header is the base, so header fields not overwritten below
                // keep their saved values.
                _dtoSaleQuotation = _bpSaleQuotation.FindHeadDTO(transfDTO.ID, null);

                if (!string.IsNullOrEmpty(transfDTO.GetFieldValue("VoucherDate").ToString()))
                {
                    // This date is later replaced by transfDTO.VoucherDate.Date when the common
                    // header fields are copied.
                    _dtoSaleQuotation.VoucherDate = DateTime.Parse(transfDTO.GetFieldValue("VoucherDate").ToString()).Date;
                } 
                
                _dtoSaleQuotation.Status = DTOStatus.Updated;
                new ValidateNativeCurrencyProcessor().Execute(transfDTO);
                // The submitted Ts is kept rather than the stored one.
                _dtoSaleQuotation.Ts = transfDTO.Ts;
            }
            else
            {
                _dtoSaleQuotation = new SaleQuotationDTO();
                // New quotations reuse the submitted ID, so any lines built below point to it.
                _dtoSaleQuotation.ID = transfDTO.ID;
                _dtoSaleQuotation.Status = DTOStatus.New;
                if (!string.IsNullOrEmpty(transfDTO.ExternalCode))
                {
                    _dtoSaleQuotation.ExternalCode = transfDTO.ExternalCode;
                }

                var user = (ServiceFactory.getService() as IUserService).GetCurrentUser(); 
                // The marketing organisation of a new quotation comes from the current user, not
                // from the submission.
                _dtoSaleQuotation.IdmarketingOrgan = user.IdMarketingOrgan;
            }
            var patchTime = transfDTO.GetDynamicFieldValue("PatchTime");
            if (patchTime != null)
            {
                _dtoSaleQuotation.SetDynamicFieldValue("PatchTime", patchTime);
            }
            //下单页面-收货方式
            if (transfDTO.DeliveryMode != null && !string.IsNullOrEmpty(transfDTO.DeliveryMode.Id))
            {
                _dtoSaleQuotation.DeliveryMode = enm.getEnumItem(transfDTO.DeliveryMode.Id);
            }
            //下单页面-收款方式
            if (transfDTO.ReciveType == null || transfDTO.ReciveType != null && string.IsNullOrEmpty(transfDTO.ReciveType.Id))
            {
                if (transfDTO.Customer != null && transfDTO.Customer.ID != null)
                {
                    if (transfDTO.Customer.SaleSettleStyle == null)
                    {
                        var customerDTO = _mbAACustomer.GetCustomerInfoByID(transfDTO.Customer.ID.ToString());
                        // The looked-up settle style is used only when the lookup returns exactly
                        // one customer with a non-empty style ID. Any other result falls back to
                        // the "其它" item of the SaleReciveType enumeration.
                        if (customerDTO.Customer.Count == 1 && customerDTO.Customer[0].SaleSettleStyle != null && !string.IsNullOrEmpty(customerDTO.Customer[0].SaleSettleStyle.ID))
                        {
                            _dtoSaleQuotation.ReciveType = enm.getEnumItem(customerDTO.Customer[0].SaleSettleStyle.ID);
                        }
                        else
                        {
                            _dtoSaleQuotation.ReciveType = enm.getEnumItembyEnumNameItemName("SaleReciveType", "其它");
                        }
                    }
                    else
                    {
                        _dtoSaleQuotation.ReciveType = transfDTO.Customer.SaleSettleStyle;

                    }
                    
                }
            }
            else
            {
                _dtoSaleQuotation.ReciveType = transfDTO.ReciveType;
            }
            //单据头-配送地址、联系人、联系电话、要求到货日期、状态、单据日期、制单人、制单日期、部门、业务员、客户、项目
            _dtoSaleQuotation.Address = transfDTO.Address;
            _dtoSaleQuotation.LinkMan = transfDTO.LinkMan;
            _dtoSaleQuotation.ContactPhone = transfDTO.ContactPhone;
            _dtoSaleQuotation.CustomerPhone = transfDTO.CustomerPhone;
            _dtoSaleQuotation.ExpiryDate = transfDTO.ExpiryDate;

            _dtoSaleQuotation.Currency = transfDTO.Currency;
            _dtoSaleQuotation.ExchangeRate = transfDTO.ExchangeRate;
            //单据头-验证业务员是否可用
            ValidateClerkProcessor vailedateClerkProcessor = new ValidateClerkProcessor();
            // Receives both DTOs, so the clerk fields are moved from the submission onto the
            // target by the processor.
            vailedateClerkProcessor.Execute(transfDTO, _dtoSaleQuotation);
            IDepartmentService _departmentService = ServiceFactory.getService() as IDepartmentService;
            object _iddepartment = transfDTO.GetFieldValue("Department.ID");
            //单据头-验证部门是否可用
            if (_iddepartment != null && !string.IsNullOrEmpty(_iddepartment.ToString()))
            {
                // Only a non-empty department ID replaces the department; an empty one leaves an
                // edited quotation's saved department in place.
                _dtoSaleQuotation.Iddepartment = _iddepartment;
                _dtoSaleQuotation.Department = _departmentService.FindById(_iddepartment);
            }
            object _idproject = transfDTO.GetFieldValue("Project.ID");
            //单据头-验证项目是否可用
            if (_idproject != null && !string.IsNullOrEmpty(_idproject.ToString()))
            {
                _dtoSaleQuotation.Idproject = _idproject;
                // The project reference object is cleared and only the ID is carried forward.
                _dtoSaleQuotation.Project = null;
            }
            _dtoSaleQuotation.Idcustomer = transfDTO.GetFieldValue("Customer.ID");
            _dtoSaleQuotation.VoucherDate = transfDTO.VoucherDate.Date;
            object _totalAmount = transfDTO.GetDynamicFieldValue("TotalAmount");
            // A total of 0 or a missing total leaves OrigAmount unchanged; for example "125.50"
            // sets 125.50. A non-numeric string makes decimal.Parse throw.
            if (_totalAmount != null && decimal.Parse(_totalAmount.ToString()) != 0)
            {
                _dtoSaleQuotation.OrigAmount = Decimal.Parse(_totalAmount.ToString());
            }
            _dtoSaleQuotation.Memo = transfDTO.Memo;
            int _iCode = 0;
            // Field authority on OrigTaxPrice under "SA01" decides whether the submitted prices
            // are accepted. Without it, a new line keeps OrigTaxPrice null, and GetInstance then
            // prices it from the price strategy. An edited line keeps the value loaded from the
            // database.
            bool _authoTaxPrice = _txCommon.IsHaveFieldAuth(ctx.UserID, "SA01", "OrigTaxPrice");
            IUnitService _unitService = ServiceFactory.getService() as IUnitService;
            //单据体
            foreach (SaleQuotationDetailDTO _dtoDetailBase in transfDTO.GetDetails())
            {
                //单据体
                SaleQuotationDetailDTO _dtoDetail = null;
                //修改时根据子表ID先去数据库中获取旧的单据体对象,新增单据体时则新建一个对象
                if (_dtoDetailBase.ID != null && !string.IsNullOrEmpty(_dtoDetailBase.ID.ToString()))
                {
                    // An existing line is reloaded from storage, and the submitted values are
                    // copied onto it. Fields not copied below keep their saved values.
                    _dtoDetail = _bpSaleQuotation.FindDetailById(_dtoDetailBase.ID);
                    _dtoDetail.Status = DTOStatus.Updated;
                    _dtoDetail.Ts = _dtoDetailBase.Ts;
                }
                else
                {
                    _dtoDetail = new SaleQuotationDetailDTO();
                    _dtoDetail.Status = DTOStatus.New;
                }
                //验证存货是否可用
                InventoryDTO _dtoInventoryVali = new InventoryDTO();
                _dtoInventoryVali.ID = _dtoDetailBase.GetFieldValue("Inventory.ID");
                // The inventory is looked up by the submitted Inventory.ID; the unit and quantity
                // logic below is skipped when the lookup yields null.
                _dtoDetail.Inventory = _inventoryService.FindById(_dtoInventoryVali.ID as object);

                _dtoDetail.InventoryBarCode = _dtoDetailBase.InventoryBarCode;
                _dtoDetail.PartnerInventoryCode = _dtoDetailBase.PartnerInventoryCode;
                _dtoDetail.PartnerInventoryName = _dtoDetailBase.PartnerInventoryName;

                _dtoDetail.SetFieldValue("Uuid", _dtoDetailBase.GetFieldValue("Uuid"));
                //商品列表气泡中修改扫码标记图标显示效果
                _dtoDetail.SetFieldValue("IsScanInv", _dtoDetailBase.GetDynamicFieldValue("IsScanInv"));

                //存货相关信息
                _dtoDetail.SetFieldValue("PriceAmountChangeName", _dtoDetailBase.GetFieldValue("PriceAmountChangeName"));//价格变动来源次序
                // The submitted line discount rate is kept aside; GetInstance restores it to
                // DiscountRate for lines that are not promotion gifts.
                _dtoDetail.SetDynamicFieldValue("oldDiscountRate", _dtoDetailBase.GetFieldValue("DiscountRate"));
                //单据体-数量2
                if (_dtoDetail.Inventory != null)
                {
                    // Only multi-unit inventory whose unit ChangeType1 code is "00" records
                    // isHaveQuantity2. It is true when a positive second quantity was submitted,
                    // and false otherwise.
                    if (!_dtoDetail.Inventory.IsSingleUnit && _dtoDetail.Inventory.Unit.ChangeType1 != null && _dtoDetail.Inventory.Unit.ChangeType1.Code == "00")
                    {
                        if (_dtoDetailBase.Quantity2 > 0)
                        {
                            _dtoDetail.SetDynamicFieldValue("isHaveQuantity2", true);
                            _dtoDetail.Quantity2 = _dtoDetailBase.Quantity2;
                        }
                        else
                        {
                            _dtoDetail.SetDynamicFieldValue("isHaveQuantity2", false);
                        }
                    }
                }
                _dtoDetail.Idinventory = _dtoInventoryVali.ID;
              
                _dtoDetail.IdsaleQuotationDTO = _dtoSaleQuotation.ID;
                _dtoDetail.SaleQuotation = _dtoSaleQuotation;
                _dtoDetail.Idproject = _dtoDetailBase.Idproject;
              
                _dtoDetail.Quantity = _dtoDetailBase.Quantity;
                _dtoDetail.TaxRate = _dtoDetailBase.TaxRate;
                if (_authoTaxPrice)
                {
                    _dtoDetail.OrigTaxPrice = _dtoDetailBase.OrigTaxPrice;
                    _dtoDetail.OrigPrice = _dtoDetailBase.OrigPrice; //设此字段主要用于后面计算基础金额，升级补丁修改此字段后修改记录为空的问题
                    _dtoDetail.OrigDiscountPrice = _dtoDetailBase.OrigDiscountPrice;
                    _dtoDetail.OrigDiscountAmount = _dtoDetailBase.OrigDiscountAmount;
                    _dtoDetail.OrigTaxPrice = _dtoDetailBase.OrigTaxPrice;
                    _dtoDetail.OrigTaxAmount = _dtoDetailBase.OrigTaxAmount;
                    _dtoDetail.OrigDiscount = _dtoDetailBase.OrigDiscount;
                    _dtoDetail.OrigTax = _dtoDetailBase.OrigTax;
                    _dtoDetail.DiscountPrice = _dtoDetailBase.DiscountPrice;
                    _dtoDetail.DiscountAmount = _dtoDetailBase.DiscountAmount;
                    _dtoDetail.TaxPrice = _dtoDetailBase.TaxPrice;
                    _dtoDetail.TaxAmount = _dtoDetailBase.TaxAmount;
                    _dtoDetail.Discount = _dtoDetailBase.Discount;
                    _dtoDetail.Tax = _dtoDetailBase.Tax;
                    _dtoDetail.TaxFlag = _dtoDetailBase.TaxFlag;
                }
                // OrigPrice is copied whether or not the price authority check passed.
                _dtoDetail.OrigPrice = _dtoDetailBase.OrigPrice; 
                object origtaxamount11 = _dtoDetailBase.OrigTaxAmount;
                // The submitted tax amount is parked in a dynamic field and reapplied at the
                // OrigTaxAmount step only when it parses to a non-zero value.
                _dtoDetail.SetDynamicFieldValue("origtaxamount11", origtaxamount11);
                _dtoDetail.IsPresent = _dtoDetailBase.IsPresent;

                //单据体-取单据体单位:单据头-是否多计量单位
                _dtoDetail.Idunit = _dtoDetailBase.GetFieldValue("Unit.ID");
                _dtoDetail.UnitExchangeRate = _dtoDetailBase.UnitExchangeRate;
                _dtoDetail.Idunit2 = _dtoDetailBase.GetDynamicFieldValue("idUnitExt2");
                _dtoDetail.Quantity2 = _dtoDetailBase.Quantity2;
                // An empty-string second unit ID is normalised to null so no unit lookup is made
                // for it.
                if (_dtoDetail.Idunit2 != null && string.IsNullOrEmpty(_dtoDetail.Idunit2.ToString()))
                {
                    _dtoDetail.Idunit2 = null;
                }
                if (_dtoDetail.Idunit2 != null)
                {
                    _dtoDetail.Unit2 = _unitService.FindById(_dtoDetail.Idunit2);
                }
                if (origtaxamount11 != null && decimal.Parse(origtaxamount11.ToString()) != 0)
                {
                    _dtoDetail.OrigTaxAmount = Decimal.Parse(origtaxamount11.ToString());
                }
                _dtoDetail.DetailMemo = _dtoDetailBase.DetailMemo;
                // The submitted Price is stored as oldOrigTaxPrice so later processors can compare
                // against what the client sent.
                _dtoDetail.SetDynamicFieldValue("oldOrigTaxPrice", _dtoDetailBase.Price);
                _dtoDetail.SetDynamicFieldValue("oldBaseQuantity", _dtoDetail.BaseQuantity); //此处特意设动态属性值，主要用于后面判断数量是有修改，然后清空填写的行扩展
              
                // A line with no expiry date of its own (DateTime.MinValue) inherits the header
                // expiry date.
                if (_dtoDetail.ExpiryDate == DateTime.MinValue)
                {
                    _dtoDetail.ExpiryDate = _dtoSaleQuotation.ExpiryDate;
                }
                //单据体-自由项
                SetFreeitemsProcessor setFreeitemsProcessor = new SetFreeitemsProcessor();
                setFreeitemsProcessor.Execute(_dtoDetailBase, _dtoDetail);

                // Copies only the dynamic fields freeitem0 through freeitem9 that hold a non-empty
                // value, so absent items leave nothing behind.
                for (int i = 0; i < 10; i++)
                {
                    if (_dtoDetailBase.GetFieldValue("freeitem" + i.ToString()) != null && _dtoDetailBase.GetFieldValue("freeitem" + i.ToString()).ToString() != string.Empty)
                    {
                        _dtoDetail.SetDynamicFieldValue("freeitem" + i.ToString(), _dtoDetailBase.GetFieldValue("freeitem" + i.ToString()));
                    }
                }
                _dtoDetail.RetailPrice = MBBusinessLogicForSale.GetRetailPrice(_dtoDetail);
                _dtoDetail.IsPresent = _dtoDetailBase.IsPresent;
                //为单据体设置价格策略和促销信息。此处的Idpricestrategy等字段用于确认单据是否发生过促销，注意：一定要在设置赠品信息方法后调用本方法。
                SetPriceStrategyAndPromotionProcessor setPriceStrategy = new SetPriceStrategyAndPromotionProcessor();
                setPriceStrategy.Execute(_dtoDetailBase, _dtoDetail);

                // Line codes are four-digit, zero-padded positions in submission order: the first
                // line gets "0000", the second "0001", the thirteenth "0012".
                _dtoDetail.Code = _iCode.ToString().PadLeft(4, '0');
                _iCode++;
                if (_dtoDetail.ID != null)
                {
                    // Only lines that carry an ID are recorded, lower-cased so they match the
                    // lower-cased database IDs collected for the deletion check.
                    _newDetails.Add(_dtoDetail.ID.ToString().ToLower());
                }
                //单据体自定义项
                foreach (var item in _dtoDetailBase.DynamicPropertyKeys)
                {
                    // Line custom fields are the dynamic keys starting with "priuser" or
                    // "pubuser"; other dynamic keys are not carried over.
                    if (item.StartsWith("priuser") || item.StartsWith("pubuser"))
                    {
                        _dtoDetail.SetDynamicFieldValue(item, _dtoDetailBase.GetDynamicFieldValue(item));
                    }
                }
                _dtoSaleQuotation.SaleQuotationDetails.Add(_dtoDetail);
            }
            //设置单据价格策略
            GetInstance(_dtoSaleQuotation);

            //根据前台,判断是否能写表体对应的表头的值
            if (transfDTO.GetDynamicFieldValue("PatchTime") != null && transfDTO.GetDynamicFieldValue("PatchTime").ToString().CompareTo("20200106") >= 0)
            {
                if (transfDTO.DiscountRate != null)
                {
                    _dtoSaleQuotation.DiscountRate = transfDTO.DiscountRate;
                }
            }
            // The price trace list is built before stale lines are appended as deleted, so it
            // covers only the submitted lines.
            var PriceTrack = new List<SaDetailDTO>();

            foreach (SaleQuotationDetailDTO item in _dtoSaleQuotation.SaleQuotationDetails)
            {
                PriceTrack.Add(item);
            }
           
            SetPriceTraceProcessor setPirceTraceProcessor = new SetPriceTraceProcessor("SA01");
            setPirceTraceProcessor.SetPriceTrace(_dtoSaleQuotation, PriceTrack, "SA01");
     
            //当单据状态为修改时，将数据库不存在的而前台有传入的单据体置为删除状态
            if (operation != null && int.Parse(operation.ToString()) == 1)
            {
                // Collects the IDs of all stored lines of this quotation. Any ID not among the
                // resubmitted ones is reloaded and appended with Deleted status, so saving removes
                // lines the client dropped.
                string sql3 = "select id from sa_saleQuotation_b where idsaleQuotationdto='" + transfDTO.ID?.ToString().Replace("'", "''") + "'";
                var item2 = DBSessionFactory.getUserCtrlTranSession().findTable(sql3);
                foreach (DataRow item in item2.DataTable.Rows)
                {
                    _listOldDetails.Add(item["id"].ToString().ToLower());
                }
                foreach (string id in _listOldDetails)
                {
                    if (!_newDetails.Contains(id))
                    {
                        var _bpSaleQuotationDetail = new SaleQuotationBP();
                        var _dtoDelDetail = _bpSaleQuotationDetail.FindDetailById(id);
                        _dtoDelDetail.Status = DTOStatus.Deleted;
                        _dtoSaleQuotation.SaleQuotationDetails.Add(_dtoDelDetail);
                    }
                }
            }

            //单据头自定义项
            foreach (var item in transfDTO.DynamicPropertyKeys)
            {
                if (item.StartsWith("priuser") || item.StartsWith("pubuser"))
                {
                    _dtoSaleQuotation.SetDynamicFieldValue(item, transfDTO.GetDynamicFieldValue(item));
                }
            }
            // Runs over the full line collection, including lines just marked deleted.
            RefPriceProcessor refPriceProcessor = new RefPriceProcessor(_dtoSaleQuotation);
            refPriceProcessor.Execute();
            foreach (SaleQuotationDetailDTO _detailBase in _dtoSaleQuotation.SaleQuotationDetails)
            {
                // Each line first gets its strategy name here and then passes through
                // SetPriceStrategyNameProcessor, in that order.
                SetPriceStrageName(_detailBase);
                SetPriceStrategyNameProcessor priceNameHandle = new SetPriceStrategyNameProcessor();
                priceNameHandle.Execute(_detailBase);
            }

            //设置提交标识
            _dtoSaleQuotation.SetFieldValue("PriceSubmit", transfDTO.GetDynamicFieldValue("PriceSubmit"));
            _dtoSaleQuotation.SetFieldValue("AvailableSubmit", transfDTO.GetDynamicFieldValue("AvailableSubmit"));
            _dtoSaleQuotation.SetFieldValue("CustomerCreditSubmit", transfDTO.GetDynamicFieldValue("CustomerCreditSubmit"));
            _dtoSaleQuotation.SetFieldValue("ClerkCreditSubmit", transfDTO.GetDynamicFieldValue("ClerkCreditSubmit"));

            return _dtoSaleQuotation;
        }


        /// <summary>
        /// Applies header defaults and then, for each line, units, discount rate, customer
        /// inventory code, strategy or zero prices and cost amount. After that it loads the
        /// reference prices named in fields and computes gross profit per line. The DTO is changed
        /// in place and also returned.
        /// </summary>
        private SaleQuotationDTO GetInstance(Ufida.T.EAP.Domains.DTO dto)
        {
            SaleQuotationDTO _dtoSaleQuotation = dto as SaleQuotationDTO;
            SCMOption.IsPriceReportingWithTax();
            ITxBusCommon TxBusCommon = ServiceFactory.getService() as ITxBusCommon;
            // Currency and rate are captured before defaulting because, for a new quotation,
            // SetDefaultValue overwrites them with the native currency and a rate of
            // DOUBLE_HUNDRED. They are restored just below when a currency was submitted.
            decimal? _exchangeRate = _dtoSaleQuotation.ExchangeRate;
            CurrencyDTO _currency = _dtoSaleQuotation.Currency;

            SetDefaultVlaue(_dtoSaleQuotation);
    
            if (_currency != null)
            {
                _dtoSaleQuotation.Currency = _currency;
                _dtoSaleQuotation.Idcurrency = _currency.ID;
                _dtoSaleQuotation.ExchangeRate = (decimal?)_exchangeRate;
            }
            if (_dtoSaleQuotation.Customer != null)
            {
                // Customer is set during defaulting whenever Idcustomer is present, so this step
                // depends on SetDefaultVlaue having run first.
                new SetSettleCustomerProcessor().Execute(_dtoSaleQuotation);
            }
            IUserService UserService = (IUserService)ServiceFactory.getService();
            PriceAmountUtil _PriceAmountUtil = new PriceAmountUtil();
            UserService.GetCurrentUser();

            MemberProcessor memberProcessor = new MemberProcessor();
            memberProcessor.Execute(_dtoSaleQuotation);
            //设置促销信息
            SetPromotionPriceProcessor seterPromotion = new SetPromotionPriceProcessor();
            // Promotions are applied before the line loop, so IsPromotionPresent is already
            // settled when discounts and prices are chosen below.
            seterPromotion.Execute(_dtoSaleQuotation);
            var _unitService = ServiceFactory.getService() as IUnitService;
            foreach (SaleQuotationDetailDTO _dtoDetail in _dtoSaleQuotation.SaleQuotationDetails)
            {
                if (_dtoDetail.Unit == null)
                {
                    _dtoDetail.Unit = _unitService.FindById(_dtoDetail.Idunit);
                }
                //第二数量=第一数量/换算率    
                if (_dtoSaleQuotation.GetDynamicFieldValue("PatchTime") == null || _dtoSaleQuotation.GetDynamicFieldValue("PatchTime").ToString().CompareTo("20200106") < 0 || (_dtoDetail.Unit != null && !_dtoDetail.Unit.IsSingleUnit && _dtoDetail.Unit.ChangeType1?.Code != "00"))
                {
                    //设置单位
                    MBBusinessLogicForSale.SetUnit(_dtoDetail);
                    //设置数量2 
                    MBBusinessLogicForSale.SetQuantity2(_dtoDetail);
                }
                // Promotion gift lines always get a discount rate of 0. Other lines use their
                // submitted rate, or the header rate as it stands at this point when none was
                // sent.
                if (_dtoDetail.IsPromotionPresent == false)
                {
                    if (_dtoDetail.GetDynamicFieldValue("oldDiscountRate") != null)
                        _dtoDetail.DiscountRate = System.Convert.ToDecimal(_dtoDetail.GetDynamicFieldValue("oldDiscountRate"));
                    else
                        _dtoDetail.DiscountRate = _dtoSaleQuotation.DiscountRate;
                }
                else
                {
                    _dtoDetail.DiscountRate = 0;
                }
                // The base conversion and component quantities need both inventory and unit; a
                // line missing either keeps its current values.
                if (_dtoDetail.Inventory != null && _dtoDetail.Unit != null)
                {
                    //计算基本换算率
                    MBBusinessLogicForSale.CaculateBaseSubQuantity(_dtoDetail);
                    //组成部分数量的计算
                    MBBusinessLogicForSale.UpdateCompositionQuantity(_dtoDetail);
                }

                //前台不传客户存货编码，需要带出客户存货编码
                CustomerInventoryCodeProcessor getCustomerInventoryCodeProcessor = new CustomerInventoryCodeProcessor();
                getCustomerInventoryCodeProcessor.Execute(_dtoDetail);

                //带出价格，前提是没有传价格，且不是促销和套装的商品才可以带出价格
                if (_dtoDetail.OrigTaxPrice == null)
                {
                    BusinessLogicForSale.SetDetailTaxRate(_dtoSaleQuotation, _dtoDetail, false);
                    if (_dtoDetail.IsPromotionPresent)
                    {
                        _dtoDetail.Price = null;
                        _dtoDetail.OrigPrice = null;
                    }

                    else
                    {
                        //带用价格策略
                        _PriceAmountUtil.CarryPriceStrategy(_dtoDetail);
                        _dtoDetail.Price = null;
                    }
                }
                //赋默认值0
                if (_dtoDetail.OrigTaxPrice == null || _dtoDetail.OrigTaxPrice == 0)
                {
                    SetPriceZeroProcessor setPriceZero = new SetPriceZeroProcessor();
                    setPriceZero.Execute(_dtoDetail);
                }
            

                //计算成本金额

                if (_dtoDetail.CostPrice != null && _dtoDetail.Quantity != null)
                {
                    _dtoDetail.CostAmount = _dtoDetail.CostPrice * _dtoDetail.Quantity;
                }
                else
                {
                    _dtoDetail.CostAmount = null;
                }
                
            }

         
            // The listed reference prices are loaded for the whole quotation before the per-line
            // gross profit loop, which runs after all line prices have been settled.
            string fields = "LatestCost,LatestPOrigTaxPrice,LatestSaleOrigTaxPrice,LowestSalePrice";
            ScmPricePub _pub = new ScmPricePub();
            _pub.GetRefPriceCollection(_dtoSaleQuotation, fields);
            foreach (SaleQuotationDetailDTO _dtoDetail in _dtoSaleQuotation.SaleQuotationDetails)
            {
                _pub.SingleInvGrossProfit_DiscountAnount_BaseQuantity_LatestCost(_dtoDetail);
            }

            return _dtoSaleQuotation;
        }

        /// <summary>
        /// 默认设置
        /// </summary>
        /// <param name="DTO"></param>
        private void SetDefaultVlaue(SaleQuotationDTO dto)
        {
            // SetDefaultVlaue fills header defaults for a new quotation, keeping its voucher date
            // when set or using today otherwise. When the customer is new or has changed, it fills
            // address, contact and phones from the customer's default address. A new quotation
            // with no receive type then takes the customer's settle style.
            int DOUBLE_HUNDRED = 1;
            SaleQuotationBP _bpSaleQuotation = new SaleQuotationBP();
            if (dto.Status == DTOStatus.Updated)
            {
                SaleQuotationDTO oldDTOHead = dto.GetDynamicFieldValue("__old_dto__") as SaleQuotationDTO;
            }

            if (dto.Status == DTOStatus.New)
            {
                dto.IsModifiedCode = false;
                dto.SetFieldValue("IsAutoCodeByMB", true);

                var date = dto.VoucherDate;
              
                // SetDefaultValue overwrites VoucherDate with the login date, so the date read
                // just above is put back unless it was DateTime.MinValue, in which case today's
                // date is used.
                SetDefaultValue(dto);
              
                if (date != DateTime.MinValue)
                {
                    dto.VoucherDate = date;
                }
                else
                {
                    dto.VoucherDate = DateTime.Now.Date;
                }
                dto.DiscountRate = DOUBLE_HUNDRED;
            }
            if (dto.Idcustomer != null)
            {
                IPartnerService partnerService = (ServiceFactory.getService() as IPartnerService);
                dto.Customer = partnerService.FindById(dto.Idcustomer);
                SaleQuotationDTO olddto = null;
                if (dto.Status == DTOStatus.Updated)
                {
                    // On edit the stored header is reloaded only to compare customers; address
                    // defaulting runs when there was no stored customer or the customer ID
                    // changed.
                    olddto = _bpSaleQuotation.FindById(dto.ID);
                }
                if (olddto == null || olddto.Idcustomer == null || (olddto != null && olddto.Idcustomer.ToString() != dto.Idcustomer.ToString()))
                {
                    //若物料地址为空时，往本单写入地址信息，如果有多个物料地址，待定
                    if (string.IsNullOrEmpty(dto.Address) && string.IsNullOrEmpty(dto.LinkMan) && string.IsNullOrEmpty(dto.ContactPhone))
                    {
                        // With no partner addresses the three fields become null, turning empty
                        // strings into null.
                        if (dto.Customer.PartnerAddresDTOs.Count == 0)
                        {
                            dto.LinkMan = null;
                            dto.Address = null;
                            dto.ContactPhone = null;
                        }
                        // Each address flagged as default overwrites the fields, so with several
                        // default addresses the last one in the list wins.
                        foreach (PartnerAddressDTO _addressDTO in dto.Customer.PartnerAddresDTOs)
                        {
                            if (_addressDTO.IsDefaultAddress == true)
                            {
                                dto.LinkMan = _addressDTO.Contact;
                                dto.Address = _addressDTO.ShipmentAddress;
                                if (SCMOption.ContactPhoneGetMobilePhone())
                                {
                                    // With the mobile-phone option on, the contact phone is the
                                    // mobile number, or the telephone number when the mobile is
                                    // null. For example, mobile null and telephone "123" gives
                                    // "123".
                                    dto.ContactPhone = (_addressDTO.MobilePhone == null) ? _addressDTO.TelephoneNo : _addressDTO.MobilePhone;
                                }
                                else
                                {
                                    dto.ContactPhone = _addressDTO.TelephoneNo;
                                }
                                dto.CustomerPhone = _addressDTO.MobilePhone;
                            }
                        }
                    }
                }
            }
            
            if (dto.Status == DTOStatus.New && dto.Customer != null && dto.ReciveType == null)
            {
                dto.ReciveType = dto.Customer.SaleSettleStyle;
                // A customer settle style of Installment is replaced with Others for the
                // quotation's receive type.
                if (dto.ReciveType != null && dto.ReciveType.Id == SaleReciveType.Installment.Id)
                {
                    dto.ReciveType = SaleReciveType.Others;
                }
            }

        }
        /// <summary>
        /// Resets a quotation's header to new-document defaults: login date, native currency with
        /// rate DOUBLE_HUNDRED, common business type if none is set, discount rate DOUBLE_HUNDRED,
        /// and current user as maker. It also stamps creation time, sets voucher state "00" and New
        /// status.
        /// </summary>
        public void SetDefaultValue(SaleQuotationDTO dto)
        {
            int DOUBLE_HUNDRED = 1;
            dto.VoucherDate = SCMDate.GetLoginDate();
            dto.Currency = SCMAA.GetNative(); //本位币
            dto.ExchangeRate = DOUBLE_HUNDRED;

            if (dto.BusinessType == null)
            {
                dto.BusinessType = Ufida.T.SA.DTO.SaleDeliveryBusinessType.Common; //业务类型
            }
            dto.DiscountRate = DOUBLE_HUNDRED;
            dto.MakerId = SCMSystem.GetUserID();
            dto.Maker = SCMSystem.GetUserName();
            dto.MadeDate = SCMDate.GetLoginDate();
            dto.CreatedTime = DateTime.Now;
            dto.VoucherState = SCMEnum.GetEnumValue("VoucherState", "00"); //默认为“初始”
            dto.Status = DTOStatus.New;
        }

    }
}
