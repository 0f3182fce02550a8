// Stand-in for Ufida.T.SM.MessageCenter.Interface.IMessageAssociateInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.MessageCenter.Interface
{
    public interface IMessageAssociateInfo
    {
        Ufida.T.SM.MessageCenter.DTO.MessageAssociateInfoDTO FindDTO(string filter);

        Ufida.T.EAP.Data.UFTable FindTable(string tableName, string filter);
    }
}
