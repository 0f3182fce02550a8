// Stand-in for Lanmeria.TP.EAP.Cloud.Interface.IToMBService, which no part holds: written from its callers.
using System;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public interface IToMBService
    {
        dynamic GetCloudInfoByUserID(string userID);
    }
}
