// Stand-in for Ufida.T.BAP.Web.Base.Attribute.ClientObjectAttribute, which no part holds: written from its callers.

namespace Ufida.T.BAP.Web.Base.Attribute
{
    public class ClientObjectAttribute : System.Attribute
    {
        public ClientObjectAttribute()
        {
        }

        public ClientObjectAttribute(string clientType)
        {
            ClientType = clientType;
        }

        public string ClientType { get; set; }
    }
}
