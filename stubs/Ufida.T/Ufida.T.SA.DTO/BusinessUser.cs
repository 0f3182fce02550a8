// Stand-in for Ufida.T.SA.DTO.BusinessUser, which no part holds: written from its callers (the business context's
// signed-in user, read as `BusinessUser user = BusinessContext.Current.UserInfo`).

namespace Ufida.T.SA.DTO
{
    public class BusinessUser
    {
        private readonly Ufida.T.EAP.DataStruct.Context.UserInfo user;

        private BusinessUser(Ufida.T.EAP.DataStruct.Context.UserInfo user)
        {
            this.user = user;
        }

        public static implicit operator BusinessUser(Ufida.T.EAP.DataStruct.Context.UserInfo user)
        {
            return user == null ? null : new BusinessUser(user);
        }
    }
}
