// Stand-in for Ufida.T.EAP.Interface.IDTODictService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IDTODictService
    {
        Ufida.T.EAP.Domains.DTOInfo getDtoByName(string name);

        Ufida.T.EAP.Domains.DTORelation[] getRelations(Ufida.T.EAP.Domains.DTOInfo dtoInfo);

        Ufida.T.EAP.Domains.DTOInfo getTreeDto(object idToDto);

        Ufida.T.EAP.Domains.DTOPropertyInfo[] getDtoProperties(Ufida.T.EAP.Domains.DTOInfo dtoinfo);
    }
}
