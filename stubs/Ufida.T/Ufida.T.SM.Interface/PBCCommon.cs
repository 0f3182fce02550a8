// Stand-in for the price settings' IPBCCommon, which no part holds: checks that a price formula is an arithmetic
// expression of numbers and field names (+ - * / and brackets); the error, or an empty string.
using System.Text.RegularExpressions;

namespace Ufida.T.SM.Interface
{
    public class PBCCommon : IPBCCommon
    {
        public void CheckExpression(string vouchername, string formula, out string errorInfo)
        {
            errorInfo = string.Empty;
            string text = Regex.Replace(formula ?? string.Empty, @"\s+", string.Empty);
            if (text.Length == 0)
            {
                errorInfo = "公式不能为空!";
                return;
            }
            int depth = 0;
            bool expectOperand = true;
            foreach (Match token in Regex.Matches(text, @"\d+(\.\d+)?|[^\W\d]\w*|[-+*/()]|."))
            {
                string t = token.Value;
                if (t == "(" && expectOperand)
                {
                    depth++;
                }
                else if (t == ")" && !expectOperand && depth > 0)
                {
                    depth--;
                }
                else if ("+-*/".Contains(t) && !expectOperand)
                {
                    expectOperand = true;
                }
                else if (Regex.IsMatch(t, @"^(\d|[^\W\d])") && expectOperand)
                {
                    expectOperand = false;
                }
                else
                {
                    errorInfo = "公式不合法: " + t;
                    return;
                }
            }
            if (expectOperand || depth != 0)
            {
                errorInfo = "公式不完整!";
            }
        }
    }
}
