// Stand-in for Ufida.T.EAP.Privilege.Interface.IEntityService<T>, which no part holds: written from its callers.

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IEntityService<T>
    {
    }
}
