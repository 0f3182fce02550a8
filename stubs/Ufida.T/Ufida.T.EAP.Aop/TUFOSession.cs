// Stand-in for Ufida.T.EAP.Aop.TUFOSession, which no part holds: the form reports' values kept for one session, by name
// (none where nothing was kept under the name).
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class TUFOSession
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                object value;
                lock (values)
                {
                    return values.TryGetValue(name, out value) ? value : null;
                }
            }
            set
            {
                lock (values)
                {
                    values[name] = value;
                }
            }
        }

        public void Remove(string p0)
        {
            lock (values)
            {
                values.Remove(p0);
            }
        }
    }
}
