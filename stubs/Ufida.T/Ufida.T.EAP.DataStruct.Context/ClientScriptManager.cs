// Stand-in for Ufida.T.EAP.DataStruct.Context.ClientScriptManager, which no part holds: written from its callers.

namespace Ufida.T.EAP.DataStruct.Context
{
    public class ClientScriptManager
    {
    }
}
