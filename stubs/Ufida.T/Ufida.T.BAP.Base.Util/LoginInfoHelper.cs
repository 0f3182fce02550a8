// Stand-in for Ufida.T.BAP.Base.Util.LoginInfoHelper, which no part holds: the same helper as Ufida.T.EAP.DataStruct.LoginInfoHelper, under the name FreeitemsEnum writes.
namespace Ufida.T.BAP.Base.Util
{
    public class LoginInfoHelper : Ufida.T.EAP.DataStruct.LoginInfoHelper
    {
    }
}
