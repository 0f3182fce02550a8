// Stand-in for Ufida.T.SCM.BusinessApplication.Processor.ManufactureReportQuantityControlProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.BusinessApplication.Processor
{
    public class ManufactureReportQuantityControlProcessor
    {
        public ManufactureReportQuantityControlProcessor()
        {
        }

        public ManufactureReportQuantityControlProcessor(Dictionary<string, object> p0)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
