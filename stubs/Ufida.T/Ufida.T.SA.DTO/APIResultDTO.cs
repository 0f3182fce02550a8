// Stand-in for Ufida.T.SA.DTO.APIResultDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class APIResultDTO
    {
        public string Code { get; set; }

        public string Message { get; set; }

        /// <summary>Sets the result's code; the result, to go on with.</summary>
        public APIResultDTO AddCode(string p0)
        {
            Code = p0;
            return this;
        }

        /// <summary>Sets the result's message; the result.</summary>
        public APIResultDTO AddMessage(string p0)
        {
            Message = p0;
            return this;
        }
    }
}
