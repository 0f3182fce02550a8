// Stand-in for Ufida.T.EAP.Domains.DTO: the base of the platform's entity DTOs, with their ID.
namespace Ufida.T.EAP.Domains
{
    public class DTO
    {
        public dynamic ID { get; set; }

        public dynamic AliName { get; set; }
        public dynamic Code { get; set; }
        public dynamic Name { get; set; }
        public bool Disabled { get; set; }

        public object GetDynamicFieldValue(string p0)
        {
            throw new System.NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<string>> returnResult)
        {
            throw new System.NotImplementedException();
        }

        public object GetFieldValue(string p0)
        {
            throw new System.NotImplementedException();
        }

        public object Clone()
        {
            throw new System.NotImplementedException();
        }

        public void SetFieldValue(string p0, string p1)
        {
            throw new System.NotImplementedException();
        }

        public void SetFieldValue(string p0, object isAutoNewCode)
        {
            throw new System.NotImplementedException();
        }

        public dynamic Status { get; set; }
        public dynamic ChangedProperty { get; set; }

        public void SetDynamicFieldValue(string p0, object p1)
        {
            throw new System.NotImplementedException();
        }
    }
}
