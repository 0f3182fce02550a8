// Stand-in for Ufida.T.SCM.BusinessApplication.Processor.SetQuantityAndUnitForManufactureReportProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.BusinessApplication.Processor
{
    public class SetQuantityAndUnitForManufactureReportProcessor
    {
        public SetQuantityAndUnitForManufactureReportProcessor()
        {
        }

        public SetQuantityAndUnitForManufactureReportProcessor(Dictionary<string, object> p0)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
