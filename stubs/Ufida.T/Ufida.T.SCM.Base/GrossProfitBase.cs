// Stand-in for Ufida.T.SCM.Base.GrossProfitBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class GrossProfitBase
    {
        public GrossProfitBase()
        {
        }

        public GrossProfitBase(Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo p0)
        {
            throw new NotImplementedException();
        }

        public object GetSaleSelectField()
        {
            throw new NotImplementedException();
        }

        public dynamic GetSaleJoinSql(string p0)
        {
            throw new NotImplementedException();
        }

        public object GetRetailSelectFieldForWechat()
        {
            throw new NotImplementedException();
        }

        public object GetRetailJoinSqlForWechat(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
