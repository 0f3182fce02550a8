// Stand-in for the platform's IInterceptService, which no part holds: a formula that a user typed is intercepted
// (true) when it holds what SQL or script could be made of rather than an expression.
using System.Text.RegularExpressions;

namespace Ufida.T.SM.Interface
{
    public class InterceptService : IInterceptService
    {
        public bool InterceptCheck(string formula, int p1)
        {
            return formula != null && Regex.IsMatch(formula, @";|--|/\*|<|>|\b(select|insert|update|delete|drop|exec|execute|truncate|alter|create)\b", RegexOptions.IgnoreCase);
        }
    }
}
