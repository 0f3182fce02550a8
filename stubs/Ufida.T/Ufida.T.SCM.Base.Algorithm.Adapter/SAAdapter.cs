// Stand-in for Ufida.T.SCM.Base.Algorithm.Adapter.SAAdapter<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base.Algorithm.Adapter
{
    public class SAAdapter<T> : Ufida.T.SA.DTO.DetailAdapter<T>
    {
        public SAAdapter()
        {
        }

        public SAAdapter(object detail)
        {
            throw new NotImplementedException();
        }
    }
}
