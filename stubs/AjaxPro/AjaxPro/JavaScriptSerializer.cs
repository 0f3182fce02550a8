// Stand-in for AjaxPro.JavaScriptSerializer: writes a value as JSON.
using System.Text;
using Newtonsoft.Json;

namespace AjaxPro
{
    public static class JavaScriptSerializer
    {
        public static void Serialize(object o, StringBuilder sb)
        {
            sb.Append(JsonConvert.SerializeObject(o));
        }

        public static string Serialize(object result)
        {
            return JsonConvert.SerializeObject(result);
        }

        public static string SerializeCustomObject(object distributionInfo)
        {
            throw new System.NotImplementedException();
        }
    }
}
