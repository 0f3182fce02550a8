// Stand-in for the session values of Ufida.T.EAP.DataStruct.Context.TPContext: named values kept for one browser session.
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class TPSession
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                object value;
                values.TryGetValue(name, out value);
                return value;
            }
            set { values[name] = value; }
        }

        public ICollection<string> Keys
        {
            get { return values.Keys; }
        }

        public int Timeout { get; set; } = 20;

        public void Add(string name, object value)
        {
            values[name] = value;
        }

        public void Remove(string name)
        {
            values.Remove(name);
        }
    }
}
