// Stand-in for the workflow's option service: the options of each business type (whether a voucher under audit may
// be changed, its rows deleted or inserted, its attachments changed), kept in memory by business code, option name and
// scope. An option never set answers false.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.WF.Interface
{
    public class WFOptionSettingService : IWFOptionSettingService
    {
        private readonly Dictionary<string, string> options = new Dictionary<string, string>();

        public bool CanUpdateVoucher(string bizCode, string scope)
        {
            return IsSet(bizCode, "CanUpdateVoucher", scope);
        }

        public bool CanUpdateVoucherDelRows(string bizCode, string scope)
        {
            return IsSet(bizCode, "CanUpdateVoucherDelRows", scope);
        }

        public bool CanUpdateVoucherInsertRows(string bizCode, string scope)
        {
            return IsSet(bizCode, "CanUpdateVoucherInsertRows", scope);
        }

        public bool CanUpdateVoucherAttachment(string bizCode, string scope)
        {
            return IsSet(bizCode, "CanUpdateVoucherAttachment", scope);
        }

        public void Updata(string bizCode, string item, string value, string scope)
        {
            lock (options)
            {
                options[Key(bizCode, item, scope)] = value;
            }
        }

        private bool IsSet(string bizCode, string item, string scope)
        {
            string value;
            lock (options)
            {
                options.TryGetValue(Key(bizCode, item, scope), out value);
            }
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static string Key(string bizCode, string item, string scope)
        {
            return bizCode + "\n" + item + "\n" + scope;
        }
    }
}
