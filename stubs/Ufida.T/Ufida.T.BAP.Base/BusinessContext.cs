// Stand-in for Ufida.T.BAP.Base.BusinessContext, which no part holds: the context of the current request; its user is
// the one signed in (TPContext), an empty one (no UserID) where nobody is.
using System;

namespace Ufida.T.BAP.Base
{
    public class BusinessContext
    {
        private static BusinessContext current;

        public static BusinessContext Current
        {
            get { return current ?? new BusinessContext(); }
            set { current = value; }
        }

        public Ufida.T.EAP.DataStruct.Context.UserInfo UserInfo
        {
            get { return Ufida.T.EAP.DataStruct.Context.TPContext.Current.User ?? new Ufida.T.EAP.DataStruct.Context.UserInfo(); }
        }

        /// <summary>By voucher type code: whether vouchers of that type wait for an audit.</summary>
        public AuditProcessTable AuditProcessTable
        {
            get { return new AuditProcessTable(); }
        }

        /// <summary>The account set's information, read from the account option service.</summary>
        public BusinessAccountInfo AccountInfo
        {
            get { return new BusinessAccountInfo(); }
        }
    }
}
