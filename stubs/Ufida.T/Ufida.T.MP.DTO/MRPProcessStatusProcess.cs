// Stand-in for Ufida.T.MP.DTO.MRPProcessStatusProcess, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MRPProcessStatusProcess
    {
        public MRPProcessStatusProcess()
        {
        }

        public MRPProcessStatusProcess(string taskId, string businessKey)
        {
            throw new NotImplementedException();
        }

        public void CheckDataSuccess()
        {
            throw new NotImplementedException();
        }

        public void GenerateSuccess()
        {
            throw new NotImplementedException();
        }

        public void GenerateException(string message)
        {
            throw new NotImplementedException();
        }
    }
}
