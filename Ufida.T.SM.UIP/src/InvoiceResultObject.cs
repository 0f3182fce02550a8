/*
 * Holds a code and message pair, which ToString renders as "code:...;msg:...;", with null fields
 * shown as empty.
 */
namespace Ufida.T.SM.UIP
{
    public class InvoiceResultObject
    {
        public string code;
        public string msg;

        public override string ToString()
        {
            return string.Format("code:{0};msg:{1};", code ?? string.Empty, msg ?? string.Empty);
        }
    }
}
