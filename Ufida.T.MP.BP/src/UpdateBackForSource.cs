/*
 * Base for updating source documents when an MRP or PRA voucher is created or deleted: it keeps
 * the voucher and its source type for subclasses, and Create picks the subclass that matches the
 * source type.
 */
using System;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;

namespace Ufida.T.MP.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    internal abstract class UpdateBackForSource<M> where M : DTO
    {
        protected M dto;

        protected SourceTypeEnum sourceType;

        public abstract void UpdateBackByCreate();

        public abstract void UpdateBackByDelete();

        protected UpdateBackForSource(M dto, SourceTypeEnum sourceType)
        {
            this.dto = dto;
            this.sourceType = sourceType;
        }

        public static UpdateBackForSource<M> Create(M dto, SourceTypeEnum sourceType)
        {
            // Sale order and manufacturing schedule are the only supported sources; every other
            // type, including AssignApply and KanbanSaleOrder, throws.
            switch (sourceType)
            {
                case SourceTypeEnum.SaleOrder:
                    return new UpdateBackForSaleOrder<M>(dto, sourceType);
                case SourceTypeEnum.ManuFactSchedule:
                    return new UpdateBackForManufact<M>(dto, sourceType);
                case SourceTypeEnum.AssignApply:
                    throw new Exception();
                case SourceTypeEnum.KanbanSaleOrder:
                    throw new Exception();
                default:
                    throw new Exception();
            }
        }
    }
}
