// Stand-in for Ufida.T.UA.SA.QuantityUtil, which no part holds: the OQL condition of the lines not yet executed in
// full, as 005's AvailableQualityHelper writes its own: the line's quantity exceeds, in absolute value, the sum of its
// executed fields (each given by name, or several joined by '+').
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.UA.SA
{
    public class QuantityUtil
    {
        public static string GenerateUnExecuteFinishedSql(Type p0, object p1, object p2)
        {
            IEnumerable<string> fields = p1 is string ? ((string)p1).Split('+') : ((IEnumerable<string>)p1);
            string executed = string.Join("+", fields.Select(f => "isnull(" + p0.Name + "." + f.Trim() + ",0)"));
            return "(abs(isnull(" + p0.Name + ".Quantity,0)) > abs(" + executed + "))";
        }

        public static dynamic GenerateCommonUnExecuteFinishedSql(Type p0, string quantityF, string quantity2)
        {
            throw new NotImplementedException();
        }
    }
}
