// Stand-in for Ufida.T.MB.DTO.MBContexDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MB.DTO
{
    public class MBContexDTO
    {
        public Ufida.T.EAP.Domains.DTO VoucherDto { get; set; }
        public bool IsAuth { get; set; }
        public bool IsEdit { get; set; }
        public bool IsDelete { get; set; }
        public bool IsToOrder { get; set; }
        public bool AttachmentEdit { get; set; }
        public bool AttachmentRead { get; set; }
        public bool IsTip { get; set; }
        public bool IsCopy { get; set; }

        /// <summary>The context as the mobile client reads it: each of its properties by name.</summary>
        public Dictionary<string, object> GetDictory()
        {
            var values = new Dictionary<string, object>();
            foreach (System.Reflection.PropertyInfo property in GetType().GetProperties())
            {
                values[property.Name] = property.GetValue(this, null);
            }
            return values;
        }
    }
}
