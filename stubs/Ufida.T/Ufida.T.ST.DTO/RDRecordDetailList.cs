// Stand-in for the list of a stock record's lines (RDRecordDTO.RDRecordDetails): its callers add to it and read it as an array.
using System.Collections.Generic;

namespace Ufida.T.ST.DTO
{
    public class RDRecordDetailList : List<RDRecordDetailDTO>
    {
        public static implicit operator RDRecordDetailDTO[](RDRecordDetailList lines)
        {
            return lines == null ? null : lines.ToArray();
        }
    }
}
