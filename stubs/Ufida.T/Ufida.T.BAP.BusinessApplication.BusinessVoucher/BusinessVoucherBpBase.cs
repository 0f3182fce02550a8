// Stand-in for Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherBpBase<T1,T2>, which no part holds: written from its callers.
// Its voucher entity (Be) keeps the vouchers in their tables; the finds and the voucher operations hand on to it. The module's
// reserved entry points (SetDefaultValueForCreate, CheckCreate, CheckDelete, ...) run the BP's own method of that name
// where it writes one; Create runs those of a new voucher before it saves it. SetVoucherCode numbers the voucher that
// GetInstance made last, as the sales vouchers are numbered (SCMVoucherCode, by Be's voucher type).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.BAP.BusinessApplication.BusinessVoucher
{
    public class BusinessVoucherBpBase<T1, T2>
    {
        public bool HasAuditProcess { get; set; }
        public dynamic FindRelationFacade { get; set; }
        public dynamic FindSelectionFacade { get; set; }
        public dynamic HistoryDataFacade { get; set; }
        private dynamic updateBackFacade;

        /// <summary>Updates back the lines of this BP's vouchers that another voucher's lines were drawn from.</summary>
        public dynamic UpdateBackFacade
        {
            get { return updateBackFacade ?? (updateBackFacade = new UpdateBackFacade(Ufida.T.EAP.Domains.VoucherStore.LineType(typeof(T2)), null, this)); }
            set { updateBackFacade = value; }
        }
        public BusinessVoucherTemplate<T2> Be { get; set; } = new BusinessVoucherTemplate<T2>();
        public bool HasWFAuditProcess { get; set; }
        public dynamic UpdateBackForProductReceiveVoucher { get; set; }
        public dynamic MetaDataProcessor { get; set; } = Ufida.T.EAP.DataStruct.AlterMetaData.MetaDataProcessor;
        public dynamic ValidateFacade { get; set; }
        public dynamic SCMColumnSet { get; set; }
        public Ufida.T.SCM.Base.SCMVoucherCode SCMVoucherCode { get; set; } = new Ufida.T.SCM.Base.SCMVoucherCode();
        public Ufida.T.BAP.Base.BusinessContext BusinessContext
        {
            get { return Ufida.T.BAP.Base.BusinessContext.Current; }
        }

        /// <summary>A new voucher of the type, which the BP fills with its defaults.</summary>
        public virtual T2 GetInstance(object args)
        {
            instance = (T2)Activator.CreateInstance(typeof(T2));
            return instance;
        }

        private T2 instance;

        public virtual System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            return Be.FindList(selectedFields, whereOql);
        }

        public virtual Ufida.T.EAP.Data.UFTable FindTable(string selectedFields, string whereOql)
        {
            return Be.FindTable(selectedFields, whereOql);
        }

        public virtual Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            return Be.FindPage(out totalCount, out totalPage, whereOql, currentPage, pageSize, selectedFields, aggregateFields);
        }

        public virtual Ufida.T.EAP.Data.UFTable FindDetailPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            return Be.FindDetailPage(out totalCount, out totalPage, whereOql, currentPage, pageSize, selectedFields, aggregateFields);
        }

        public virtual T2 FindByIdNoAuth(object id)
        {
            return Be.FindById(Convert.ToString(id), false);
        }

        public virtual T2 FindById(object id)
        {
            return Be.FindById(Convert.ToString(id), true);
        }

        public virtual Ufida.T.EAP.Data.UFTable FindDetailTable(string selectedFields, string whereOql)
        {
            return Be.FindDetailTable(selectedFields, whereOql);
        }

        public virtual System.Collections.IList FindDetailList(string selectedFields, string whereOql)
        {
            return Be.FindDetailList(selectedFields, whereOql);
        }

        /// <summary>A new voucher of the voucher's fields and lines: no ID, code, audit or state (Create gives it its own).</summary>
        public virtual T2 Copy(T2 dto)
        {
            var settings = Ufida.T.EAP.Domains.VoucherStore.Settings;
            var copy = (T2)Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(dto, typeof(T2), settings), typeof(T2), settings);
            var items = new List<object> { copy };
            foreach (var lines in typeof(T2).GetProperties().Where(p => p.Name.EndsWith("Details") && p.GetIndexParameters().Length == 0))
            {
                items.AddRange((lines.GetValue(copy, null) as System.Collections.IEnumerable ?? new object[0]).Cast<object>());
            }
            foreach (object item in items)
            {
                Ufida.T.EAP.Domains.NewDTOPersister.SetValue(item, "ID", null);
                Ufida.T.EAP.Domains.NewDTOPersister.SetValue(item, "Ts", null);
            }
            foreach (string field in new[] { "Code", "Auditor", "VoucherState" })
            {
                Ufida.T.EAP.Domains.NewDTOPersister.SetValue(copy, field, null);
            }
            return copy;
        }

        public virtual void Create(T2 dto)
        {
            Reserved("SetDefaultValueForCreate", dto);
            Reserved("CheckCreate", dto);
            Be.Create(dto);
        }

        public virtual void Delete(T2 dto)
        {
            Be.Delete(dto);
        }

        public virtual void Update(T2 dto)
        {
            Be.Update(dto);
        }

        public virtual void Audit(T2 dto)
        {
            Be.Audit(dto);
        }

        public virtual void Unaudit(T2 dto)
        {
            Be.Unaudit(dto);
        }

        public virtual void Close(T2 dto)
        {
            Be.Close(dto);
        }

        public virtual void Open(T2 dto)
        {
            Be.Open(dto);
        }

        public virtual void ValidateUpdate(T2 dto)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the user may see the voucher of the ID: no row rights are set up, so every user may.</summary>
        public virtual bool IsAuthById(object id)
        {
            return true;
        }

        public virtual void CheckBeforeAudit(T2 dto)
        {
            throw new NotImplementedException();
        }

        public void SetProductProcessState(T2 dto)
        {
            throw new NotImplementedException();
        }

        public void SetProductDetailStartDispatchingState(T2 dto)
        {
            throw new NotImplementedException();
        }

        public void SetProcessDetailNeedAndAutoTransferState(T2 dto)
        {
            throw new NotImplementedException();
        }

        public void SetProcessDetailInspectInfo(T2 dto)
        {
            throw new NotImplementedException();
        }

        public void SetMaterialAndProcessCloseInfo(T2 dto, T2 oldDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>Refuses a voucher dated in a period whose business processing is done (IPeriodService.IsTerminalProcess).</summary>
        public void CheckForPeriodValidate(T2 dto)
        {
            object date = Ufida.T.EAP.Domains.NewDTOPersister.GetValue(dto, "VoucherDate");
            if (date is DateTime && Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.PeriodSetting.Interface.IPeriodService>().IsTerminalProcess((DateTime)date, "Biz"))
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("CheckIsTerminalProcess", "The voucher's date falls in a period whose business processing is done.");
            }
        }

        /// <summary>Puts the line's BOM (IBOMService: with its child lines) in the dictionary under its ID, where it isn't there yet and is kept.</summary>
        public void GetBOM(Ufida.T.MP.DTO.ManufactureOrderDetailDTO item, ref Dictionary<object, object> dictDTO)
        {
            string id = Convert.ToString(item.Idbom);
            object bom = dictDTO.ContainsKey(id) ? null : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IBOMService>().FindById(id);
            if (bom != null)
            {
                dictDTO[id] = bom;
            }
        }

        /// <summary>A new material line for each child line of the line's BOM in the dictionary: its inventory and unit, the
        /// BOM, and the child's quantity for one of the product as its scale; none where the line's BOM isn't there. (The
        /// draw calculation option, configProperty, is the stock module's: no dispatch here reads it.)</summary>
        public IList<Ufida.T.MP.DTO.ManufactureOrderMaterialDetailDTO> GetManufactureOrderMaterialDetailDTOsFromBom(Ufida.T.MP.DTO.ManufactureOrderDetailDTO item, string configProperty, ref Dictionary<object, object> dictDTO)
        {
            var materials = new List<Ufida.T.MP.DTO.ManufactureOrderMaterialDetailDTO>();
            object bom;
            if (!dictDTO.TryGetValue(Convert.ToString(item.Idbom), out bom))
            {
                return materials;
            }
            foreach (Ufida.T.AA.DTO.BOMChildDTO child in ((Ufida.T.AA.DTO.BOMDTO)bom).BOMChildDTOs)
            {
                materials.Add(new Ufida.T.MP.DTO.ManufactureOrderMaterialDetailDTO
                {
                    Status = Ufida.T.EAP.Domains.DTOStatus.New, Code = Convert.ToString(materials.Count), Inventory = child.Inventory, Idinventory = child.Idinventory,
                    Unit = child.Inventory == null ? null : child.Inventory.Unit, IdBom = item.Idbom, IsFromBom = true,
                    SonScaleQuantity = child.RequiredQuantity ?? 1m, ParentScaleQuantity = 1m,
                });
            }
            return materials;
        }

        /// <summary>Gives each material line of the product line that has a scale its needed quantity (the product's quantity
        /// times its scale) as its quantity.</summary>
        public void VoucherCaculate(Ufida.T.MP.DTO.ManufactureOrderDetailDTO item)
        {
            foreach (Ufida.T.MP.DTO.ManufactureOrderMaterialDetailDTO material in item.ManufactureOrderMaterialDetails.Where(m => m.SonScaleQuantity > 0 && m.ParentScaleQuantity > 0))
            {
                material.SonNeededQuantity = (item.Quantity ?? 0m) * material.SonScaleQuantity / material.ParentScaleQuantity;
                material.Quantity = material.SonNeededQuantity + material.SonLossQuantity;
            }
        }

        /// <summary>Gives the new voucher of GetInstance the next code of its type.</summary>
        public void SetVoucherCode()
        {
            SCMVoucherCode.SetVoucherCodeForCreate(Be.VoucherTypeCode, instance);
        }

        public dynamic GetMultiUnqualifiedReasonFromTeamDetail(Ufida.T.MP.DTO.ManufactureReportDetailDTO entity, string p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The saved vouchers that meet the OQL where (whole: the fields and the level are not narrowed).</summary>
        public System.Collections.IList FindListWithLevel(string p0, string p1, int p2)
        {
            return Be.FindList(p0, p1);
        }

        public string GetAutoGenerateVoucherReturnMessage(Dictionary<string, int> dic)
        {
            throw new NotImplementedException();
        }

        /// <summary>Sets the voucher's finish state (MPFinishStateEnumType) from its lines: finished (01), on its lines' latest
        /// finish date, when each line not deleted is; else not finished (00), with no finish date.</summary>
        public void UpdateFinishedProperty(T2 dto)
        {
            var lines = ((System.Collections.IEnumerable)Ufida.T.EAP.Domains.NewDTOPersister.GetValue(dto, typeof(T2).Name.Substring(0, typeof(T2).Name.Length - 3) + "Details"))
                .Cast<dynamic>().Where(l => !Equals(l.Status, Ufida.T.EAP.Domains.DTOStatus.Deleted)).ToList();
            bool finished = lines.Count > 0 && lines.All(l => l.FinishState != null && Convert.ToString(l.FinishState.Code) == "01");
            var enums = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>();
            Ufida.T.EAP.Domains.NewDTOPersister.SetValue(dto, "FinishState", enums.getEnumValue("MPFinishStateEnumType", finished ? "01" : "00"));
            Ufida.T.EAP.Domains.NewDTOPersister.SetValue(dto, "FinishDate", finished ? lines.Max(l => (DateTime)l.FinishDate) : DateTime.MinValue);
        }

        public void AutoDeleteVoucher(T2 dtoOne)
        {
            throw new NotImplementedException();
        }

        public void CheckAudit(T2 dto)
        {
            Reserved("CheckAudit", dto);
        }

        public void SetDefaultValueForCreate(T2 dto)
        {
            Reserved("SetDefaultValueForCreate", dto);
        }

        public void CheckCreate(T2 dto)
        {
            Reserved("CheckCreate", dto);
        }

        public void SetDefaultValueForUpdate(T2 dto)
        {
            Reserved("SetDefaultValueForUpdate", dto);
        }

        public void CheckUpdate(T2 dto)
        {
            Reserved("CheckUpdate", dto);
        }

        public void AutoUpdateVoucher(T2 dto)
        {
            throw new NotImplementedException();
        }

        public T2 SetDefaultValueForDelete(T2 dto)
        {
            object result = Reserved("SetDefaultValueForDelete", dto);
            return result is T2 ? (T2)result : dto;
        }

        /// <summary>Runs the BP's own method of the name that takes the voucher, where it writes one; its refusal goes to the caller as it is.</summary>
        private object Reserved(string name, T2 dto)
        {
            foreach (System.Reflection.MethodInfo hook in GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                System.Reflection.ParameterInfo[] parameters = hook.GetParameters();
                if (hook.Name == name && hook.DeclaringType != typeof(BusinessVoucherBpBase<T1, T2>) && parameters.Length == 1 && parameters[0].ParameterType == typeof(T2))
                {
                    try
                    {
                        return hook.Invoke(this, new object[] { dto });
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            return null;
        }

        public void CheckDelete(T2 dto)
        {
            Reserved("CheckDelete", dto);
        }

        public void CheckUnaudit(T2 dto)
        {
            Reserved("CheckUnaudit", dto);
        }

        /// <summary>A saved voucher that is no longer kept (deleted by another meanwhile) is refused; a new one has nothing to clash with.</summary>
        public void CheckConcurrency(T2 dto)
        {
            object id = Ufida.T.EAP.Domains.NewDTOPersister.GetValue(dto, "ID");
            if (!string.IsNullOrEmpty(Convert.ToString(id)) && new Ufida.T.EAP.Domains.NewDTOPersister().SearchByID(dto, id, new Ufida.T.EAP.Domains.OqlCommand()) == null)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("BAP_ConcurrencyException");
            }
        }

        /// <summary>Refuses lines beyond the quantity that process transfers handed over: no process transfers are kept here, so no line draws on one.</summary>
        public void CheckQuantityControlByTransfer(T2 dto)
        {
        }

        public IList<Ufida.T.EAP.Domains.DTO> CheckManufactureReportSourceQuantityControl(T2 dto)
        {
            throw new NotImplementedException();
        }

        public bool IsChanged(Ufida.T.MP.DTO.ManufactureOrderDetailDTO c, T2 oldDTO)
        {
            throw new NotImplementedException();
        }
    }
}
