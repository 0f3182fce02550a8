// Stand-in for Ufida.T.EAP.Interface.IRefBaseFilePropService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IRefBaseFilePropService
    {
        bool hasRefBaseFileProperties(string voucherName, string tabName);
    }
}
