// Stand-in for Ufida.T.SA.DTO.SCMCheckPub, which no part holds: the sales checks' common pieces, written from their
// callers (006's SACheckBase and import checks).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckPub
    {
        /// <summary>A line's number as the user counts it: its code (its place from 0) plus one.</summary>
        public static string TransCodeToIndex(object code)
        {
            return (Convert.ToInt32(code) + 1).ToString();
        }

        /// <summary>Refuses a disabled settle style (SCM_UA9900004, with the line and the caption); null where it is usable.</summary>
        public static Ufida.T.EAP.ErrorInfo.BusinessException CheckDisable(Ufida.T.AA.DTO.SettleStyleDTO settleStyleDTO, string p1, object code)
        {
            if (settleStyleDTO == null || !settleStyleDTO.Disabled)
            {
                return null;
            }
            return new Ufida.T.EAP.ErrorInfo.BusinessException("SCM_UA9900004", p1 + "已停用：" + settleStyleDTO.Code)
            {
                Variables = new List<string> { TransCodeToIndex(code), p1 }
            };
        }

        /// <summary>The errors, then the warnings that they don't hold already.</summary>
        public static IList<System.Exception> MergeErrorList(IList<System.Exception> errList, IList<System.Exception> warnList)
        {
            return errList.Concat((warnList ?? new List<Exception>()).Where(w => !errList.Contains(w))).ToList();
        }

        /// <summary>The refusal of an archive's field that is empty: where the import gave a code (OLD_{field}) that no
        /// record has, or, for a required field, at all (SCM_UA9900004, with the line's number where the DTO is a line);
        /// null where the field holds its record.</summary>
        internal static Ufida.T.EAP.ErrorInfo.BusinessException Empty(Ufida.T.EAP.Domains.DTO dto, string field, bool required)
        {
            if (dto.GetFieldValue(field) != null)
            {
                return null;
            }
            object code = dto.GetDynamicFieldValue("OLD_" + field);
            if (code == null && !required)
            {
                return null;
            }
            string line = dto is SaDetailDTO ? TransCodeToIndex(((SaDetailDTO)dto).Code) : string.Empty;
            return new Ufida.T.EAP.ErrorInfo.BusinessException("SCM_UA9900004", code == null ? field + "不能为空" : field + "不存在：" + code)
            {
                Variables = new List<string> { line, field }
            };
        }

        /// <summary>The refusal of a disabled archive record in the field (its Disabled flag); null otherwise.</summary>
        internal static Ufida.T.EAP.ErrorInfo.BusinessException Disabled(Ufida.T.EAP.Domains.DTO dto, string field)
        {
            object record = dto.GetFieldValue(field);
            System.Reflection.PropertyInfo disabled = record == null ? null : record.GetType().GetProperties().FirstOrDefault(p => p.Name == "Disabled");
            if (disabled == null || !true.Equals(disabled.GetValue(record, null)))
            {
                return null;
            }
            return new Ufida.T.EAP.ErrorInfo.BusinessException("SCM_UA9900004", field + "已停用") { Variables = new List<string> { string.Empty, field } };
        }
    }
}
