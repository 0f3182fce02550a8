// Stand-in for Ufida.T.SCM.BusinessApplication.Processor.ManufactureReportProcessDispatchQuantityControlProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.BusinessApplication.Processor
{
    public class ManufactureReportProcessDispatchQuantityControlProcessor
    {
        public ManufactureReportProcessDispatchQuantityControlProcessor()
        {
        }

        public ManufactureReportProcessDispatchQuantityControlProcessor(Dictionary<string, object> p0)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
