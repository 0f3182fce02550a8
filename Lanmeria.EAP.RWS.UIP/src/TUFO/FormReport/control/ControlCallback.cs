/*
 * Server end of the client requests: RaiseCallbackEvent splits 'Type:payload' into eventType and
 * queryString, and GetCallbackResult, which reads those fields, must run afterwards to dispatch to
 * the host's event handlers.
 */
using System;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport.control
{
    public partial class Control
    {
        public string GetCallbackResult()
        {
            // Compared ignoring case against CallType's string forms; the client script sends
            // 'FuncType', 'Search' and 'Verify'.
            if (string.Compare(eventType, CallType.FuncType.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                string resultStr = XmlToJson(clickFuncTypeEventHandler(queryString));
                return resultStr;
            }
            if (string.Compare(eventType, CallType.Search.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Element 1 of the handler's result is the definition XML, which also becomes
                // funcListJson.
                string[] resultStr = funcSearchEventHandler(queryString);
                funcListJson = XmlToJson(resultStr[1]);
                return XmlToJson(resultStr[1]);
            }
            if (string.Compare(eventType, CallType.Verify.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (verifyFormulaEventHandler(queryString))
                {
                    return "true";
                }
                return "false";
            }
            // An unrecognized type returns null.
            return null;
        }

        private string eventType, queryString;

        public void RaiseCallbackEvent(string eventArgument)
        {
            string[] eventdes = null;
            // Splitting into at most two parts keeps colons in the payload, so 'Verify:IF(a:b)'
            // gives 'Verify' and 'IF(a:b)'. An empty argument returns early and leaves the
            // previous fields in place.
            if (eventArgument != string.Empty) { eventdes = eventArgument.Split(new[] { ':' }, 2); }
            else
            {
                return;
            }
            eventType = eventdes[0];
            queryString = eventdes[1];
        }
    }
}
