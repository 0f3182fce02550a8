// Stand-in for Ufida.T.B2BMall.Interface.IB2BMessageRecipientConfig, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.B2BMall.Interface
{
    public interface IB2BMessageRecipientConfig
    {
        DataTable GetDataSource();

        void SaveMsgRecipient(List<string> auditSaleOrderUserIds, List<string> auditPaymentOrderUserIds, List<string> auditRegistryOrderUserIds);
    }
}
