// Stand-in for Ufida.T.EAP.DataStruct.SystemVo.FilterInfo, the platform's filter of request parameters that pages put into
// queries and markup: a value holding a quote, a statement separator, a comment or a tag is refused.
using System;

namespace Ufida.T.EAP.DataStruct.SystemVo
{
    public class FilterInfo
    {
        private static readonly string[] Refused = { "'", ";", "--", "/*", "*/", "<", ">" };

        public static void FilterParameter(object strVoucherName)
        {
            string value = Convert.ToString(strVoucherName);
            foreach (string mark in Refused)
            {
                if (value.Contains(mark))
                {
                    throw new ArgumentException("The parameter holds characters that are not allowed: " + mark);
                }
            }
        }
    }
}
