// Stand-in for Ufida.T.SA.DTO.Credit.CreditOccupancyBEHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.Credit
{
    public class CreditOccupancyBEHelper
    {
        public CreditOccupancyBEHelper()
        {
        }

        public CreditOccupancyBEHelper(Ufida.T.SA.DTO.CreditOccupancyDTO p0)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SA.DTO.CreditOccupancyDTO creditOccupancyDTO { get; set; }
        public static dynamic Finder { get; set; }

        public Ufida.T.SA.DTO.CreditOccupancyDTO Create()
        {
            throw new NotImplementedException();
        }

        public void Update()
        {
            throw new NotImplementedException();
        }

        public void Delete()
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SA.DTO.CreditOccupancyDTO GetInstance()
        {
            throw new NotImplementedException();
        }
    }
}
