// Stand-in for Ufida.T.EAP.DataStruct.Context.VersionType: the edition kinds by the names that the files use (compared by number).
namespace Ufida.T.EAP.DataStruct.Context
{
    public enum VersionType
    {
        Advanced
    }
}
