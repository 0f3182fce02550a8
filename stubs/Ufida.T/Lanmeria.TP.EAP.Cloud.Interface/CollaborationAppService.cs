// Stand-in for the platform's collaboration service (ICollaborationAppService): which users of the account set are bound to
// a cloud user of the collaboration cloud, kept in memory. The cloud is a server that can't be had here, so no binding is
// made (none at the start), nothing is brought from it, and a binding that would need it is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using Lanmeria.TP.EAP.Cloud.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public class CollaborationAppService : ICollaborationAppService
    {
        /// <summary>Each bound user's cloud application record, by user id.</summary>
        private static readonly Dictionary<string, CloudUserAppDTO> userApps = new Dictionary<string, CloudUserAppDTO>(StringComparer.OrdinalIgnoreCase);

        private static string CurrentUserId()
        {
            UserInfo user = TPContext.Current.User;
            return user == null ? string.Empty : user.UserID ?? string.Empty;
        }

        public CloudUserAppDTO GetCurCloudUserAppDTO()
        {
            lock (userApps)
            {
                CloudUserAppDTO app;
                return userApps.TryGetValue(CurrentUserId(), out app) ? app : null;
            }
        }

        /// <summary>Whether the signed-in user is an authorised member of the cloud application and the account manager.</summary>
        public bool IsCurUserAccManagerAuth()
        {
            CloudUserAppDTO app = GetCurCloudUserAppDTO();
            if (app == null || app.AuthStateEnum != CloudAppAuthStateEnum.Authed)
            {
                return false;
            }
            var users = ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IUserService>();
            return users != null && users.IsAccountManager(CurrentUserId());
        }

        /// <summary>The records of the bound users.</summary>
        public List<dynamic> GetDTOsByAllTUserId()
        {
            lock (userApps)
            {
                return userApps.Values.Cast<dynamic>().ToList();
            }
        }

        /// <summary>The records of the bound employees: employees are not bound here.</summary>
        public dynamic GetDTOsByAllPersonId()
        {
            return new List<dynamic>();
        }

        /// <summary>Brings the bind states from the cloud: there is none to bring them from.</summary>
        public void SyncBindStateAndIdentifys(string dataSource, List<dynamic> appUsers, int p2)
        {
        }

        public object GetCurCloudUserAuthCode()
        {
            throw new InvalidOperationException("The collaboration cloud can't be reached.");
        }

        /// <summary>The identities of the cloud users that are bound here: none is.</summary>
        public Dictionary<string, dynamic> GetIdentifysByCloudUserIds(List<string> p0)
        {
            return new Dictionary<string, dynamic>();
        }

        public void DeleteCloudUserAppDTOByTUserId(string userId)
        {
            lock (userApps)
            {
                userApps.Remove(userId ?? string.Empty);
            }
        }

        /// <summary>A binding needs the cloud's answer: refused (code 0) with the reason.</summary>
        public Tuple<int, string, object> BeforeBindToCloudUser(string userId, object identify, string cloudUserId)
        {
            return Tuple.Create(0, "The collaboration cloud can't be reached.", (object)null);
        }
    }
}
