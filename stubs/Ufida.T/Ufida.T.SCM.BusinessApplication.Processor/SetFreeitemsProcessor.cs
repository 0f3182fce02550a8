// Stand-in for Ufida.T.SCM.BusinessApplication.Processor.SetFreeitemsProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.BusinessApplication.Processor
{
    public class SetFreeitemsProcessor
    {
        public SetFreeitemsProcessor()
        {
        }

        public SetFreeitemsProcessor(Dictionary<string, object> p0)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
