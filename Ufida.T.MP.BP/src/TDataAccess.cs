/*
 * Thin wrapper over a DBSessionFactory session. ExecuteNoneQuery returns 0 without running blank
 * or null text, and FillTable returns null for such text and otherwise returns the DataTable from
 * findTable.
 */
namespace Ufida.T.MP.BP
{
    using System;
    using System.Data;
    using System.Data.Common;

    using Ufida.T.EAP.Dal;
    using Ufida.T.EAP.DataStruct;
    using Ufida.T.EAP.ErrorInfo;

    public class TDataAccess
    {
        public int ExecuteNoneQuery(string commandText)
        {
            if (string.IsNullOrWhiteSpace(commandText))
            {
                return 0;
            }
            return DBSessionFactory.getDBSession().executeNonQuery(commandText);
        }

        public DataTable FillTable(string commandText)
        {
            // Convert.ToString turns null into an empty string, so null reaches the blank check
            // instead of throwing.
            if (string.IsNullOrEmpty(Convert.ToString(commandText).Trim()))
            {
                return null;
            }
            return DBSessionFactory.getDBSession().findTable(commandText).DataTable;
        }
    }
}
