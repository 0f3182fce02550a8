// Stand-in for Ufida.T.SA.DTO.IImportCheck, which no part holds: a check that an import runs on each imported voucher.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public interface IImportCheck
    {
        void Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList);
    }
}
