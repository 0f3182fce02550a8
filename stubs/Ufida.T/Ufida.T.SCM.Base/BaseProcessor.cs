// Stand-in for Ufida.T.SCM.Base.BaseProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SCM.Base
{
    public class BaseProcessor
    {
        public BaseProcessor()
        {
        }

        public BaseProcessor(Dictionary<string, object> paramsDic)
        {
            throw new NotImplementedException();
        }

        public DataRow paramsDic { get; set; }
        public dynamic SCMDate { get; set; }

        public virtual void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
