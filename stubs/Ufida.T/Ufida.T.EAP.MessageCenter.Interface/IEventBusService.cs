// Stand-in for Ufida.T.EAP.MessageCenter.Interface.IEventBusService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.MessageCenter.Interface
{
    public interface IEventBusService
    {
        void PublishEvent(string p0, Ufida.T.EAP.MessageCenter.DTO.EventTypeEnum update, object saleDeliveryDTO);
    }
}
