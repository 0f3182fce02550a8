// Stand-in for the message center's association service (IMessageAssociateInfo), which no part holds: what a message
// rule's object is tied to (a search plan, a report solution, columns), one row each in SM_MessageAssociateInfo
// (messageobject, associatetype, associatefield); the callers give the condition. The rules' set-up that writes these
// rows is not in the parts.
using System;
using System.Data;
using Ufida.T.EAP.Dal;

namespace Ufida.T.SM.MessageCenter.Interface
{
    public class MessageAssociateInfo : IMessageAssociateInfo
    {
        /// <summary>The first association that meets the condition; null where none does.</summary>
        public Ufida.T.SM.MessageCenter.DTO.MessageAssociateInfoDTO FindDTO(string filter)
        {
            DataTable table = DBSessionFactory.getDBSession().findDataTable("select associatefield from SM_MessageAssociateInfo where " + filter);
            return table.Rows.Count == 0 ? null : new Ufida.T.SM.MessageCenter.DTO.MessageAssociateInfoDTO { AssociateField = Convert.ToString(table.Rows[0]["associatefield"]) };
        }

        /// <summary>The fields named of the associations that meet the condition.</summary>
        public Ufida.T.EAP.Data.UFTable FindTable(string tableName, string filter)
        {
            return DBSessionFactory.getDBSession().findTable("select " + tableName + " from SM_MessageAssociateInfo where " + filter);
        }
    }
}
