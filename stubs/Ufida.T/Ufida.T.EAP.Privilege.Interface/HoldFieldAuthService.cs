// Stand-in for the platform's field rights service (IHoldFieldAuthService), which no part holds: no field rights are set
// up here (as SCMAuth and TxBusCommon), so a user holds each field.
namespace Ufida.T.EAP.Privilege.Interface
{
    public class HoldFieldAuthService : IHoldFieldAuthService
    {
        public bool IsHasFieldAuth(object p0, string p1, string p2)
        {
            return true;
        }

        /// <summary>The right to the field: 0, none withheld.</summary>
        public int GetFieldAuthType(string userId, string businessCode, string fieldName)
        {
            return 0;
        }
    }
}
