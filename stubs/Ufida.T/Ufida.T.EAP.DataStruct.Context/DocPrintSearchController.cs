// Stand-in for Ufida.T.EAP.DataStruct.Context.DocPrintSearchController, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class DocPrintSearchController
    {
        public string PrintButton_Click(object ctx)
        {
            throw new NotImplementedException();
        }

        public string PrintViewButton_Click(object ctx)
        {
            throw new NotImplementedException();
        }
    }
}
