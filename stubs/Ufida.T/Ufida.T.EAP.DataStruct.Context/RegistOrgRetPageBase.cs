// Stand-in for Ufida.T.EAP.DataStruct.Context.RegistOrgRetPageBase, the RWS page base of the collaboration cloud's answers
// to an organisation's registration: the cloud is a server that can't be had here, so it is never reached.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class RegistOrgRetPageBase : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public string GetErrorMsg(string errorCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the cloud answers: it can't be reached.</summary>
        public bool CheckConnection()
        {
            return false;
        }
    }
}
