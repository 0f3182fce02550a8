// Stand-in for Ufida.T.SCM.Base.BaseProcessor, which no part holds: written from its callers.
// A processor is made with its named parameters (paramsDic) and does its step in Execute.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.Base
{
    public class BaseProcessor
    {
        public BaseProcessor()
        {
            paramsDic = new Dictionary<string, object>();
        }

        public BaseProcessor(Dictionary<string, object> paramsDic)
        {
            this.paramsDic = paramsDic;
        }

        public Dictionary<string, object> paramsDic { get; set; }

        public virtual void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
