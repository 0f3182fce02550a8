// Stand-in for Ufida.T.AA.Interface.IPersonService: the staff (persons) of the account set.
using Ufida.T.EAP.Data;

namespace Ufida.T.AA.Interface
{
    public interface IPersonService
    {
        UFTable FindTable(string where);

        Ufida.T.AA.DTO.PersonDTO FindById(string personId);

        dynamic FindById(object personId);

        Ufida.T.EAP.Data.UFTable FindTable(string p0, string condition);

        System.Collections.IList FindList(string p0);
    }
}
