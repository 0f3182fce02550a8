// Stand-in for the platform's system option service (ISystemOptionService): keeps the options in memory, starting from
// the application's appSettings.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Ufida.T.SM.Interface
{
    public class SystemOptionService : ISystemOptionService
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public SystemOptionService()
        {
            foreach (string name in ConfigurationManager.AppSettings.AllKeys)
            {
                values[name] = ConfigurationManager.AppSettings[name];
            }
        }

        /// <summary>The option's value, or null where none was set.</summary>
        public string GetValue(string name)
        {
            string value;
            lock (values)
            {
                return values.TryGetValue(name, out value) ? value : null;
            }
        }

        public IDictionary<string, string> GetValues(List<string> names)
        {
            return names.ToDictionary(n => n, GetValue);
        }

        public void Update(string name, string value)
        {
            lock (values)
            {
                values[name] = value;
            }
        }
    }
}
