// Stand-in for Ufida.T.SM.Login.Interface.IDogWrapper: the licence state that the pages ask for (implemented by 007's DogService).
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SM.Login.Interface
{
    public interface IDogWrapper
    {
        bool IsHasDog(VersionTypeEnum versionType);
    }
}
