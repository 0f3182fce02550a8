// Stand-in for Lanmeria.TP.EAP.Cloud.DTO.CloudUserDTO: a cloud user, with the fields that the cloud gives by name.
using System.Collections.Generic;

namespace Lanmeria.TP.EAP.Cloud.DTO
{
    public class CloudUserDTO
    {
        public Dictionary<string, object> DynamicFields { get; } = new Dictionary<string, object>();

        public object GetDynamicFieldValue(string name)
        {
            object value;
            return DynamicFields.TryGetValue(name, out value) ? value : null;
        }

        public string Mobile { get; set; }
        public string Email { get; set; }
        public Dictionary<string, string> JoinedOrgIdDic { get; set; }
    }
}
