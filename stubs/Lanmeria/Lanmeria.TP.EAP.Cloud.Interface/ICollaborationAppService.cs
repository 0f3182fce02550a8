// Stand-in for Lanmeria.TP.EAP.Cloud.Interface.ICollaborationAppService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public interface ICollaborationAppService
    {
        bool IsCurUserAccManagerAuth();

        global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserAppDTO GetCurCloudUserAppDTO();

        List<dynamic> GetDTOsByAllTUserId();

        dynamic GetDTOsByAllPersonId();

        void SyncBindStateAndIdentifys(string dataSource, List<dynamic> appUsers, int p2);
            object GetCurCloudUserAuthCode();

        Dictionary<string, dynamic> GetIdentifysByCloudUserIds(List<string> p0);

        void DeleteCloudUserAppDTOByTUserId(string userId);

        Tuple<int, string, object> BeforeBindToCloudUser(string userId, object identify, string cloudUserId);
    }
}
