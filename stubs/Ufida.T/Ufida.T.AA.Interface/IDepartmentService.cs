// Stand-in for Ufida.T.AA.Interface.IDepartmentService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IDepartmentService
    {
        dynamic FindById(object departmentID);
    }
}
