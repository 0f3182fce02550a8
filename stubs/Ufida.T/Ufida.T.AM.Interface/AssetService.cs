// Stand-in for the asset module's IAssetService, which no part holds: keeps the unique-code settings in memory and
// makes each card's unique code from the chosen fields, in their order.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AM.DTO;

namespace Ufida.T.AM.Interface
{
    public class AssetService : IAssetService
    {
        private readonly object sync = new object();
        private List<AssetUniqueCodeSettingDTO> settings = new List<AssetUniqueCodeSettingDTO>();
        private readonly Dictionary<string, string> uniqueCodes = new Dictionary<string, string>();

        public void UpdateSettingAndGenUCAndARCode(string cardIDs, List<AssetUniqueCodeSettingDTO> rowValues)
        {
            lock (sync)
            {
                settings = (rowValues ?? new List<AssetUniqueCodeSettingDTO>()).OrderBy(s => s.Order).ToList();
                string code = string.Join("-", settings.Where(s => s.IsSelected).Select(s => s.Name));
                foreach (string cardId in (cardIDs ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    uniqueCodes[cardId.Trim()] = code;
                }
            }
        }

        /// <summary>The settings, each as the page reads it: Order, Name, Caption and IsSelected.</summary>
        public ArrayList GetAssetUCSettings()
        {
            lock (sync)
            {
                var list = new ArrayList();
                foreach (AssetUniqueCodeSettingDTO s in settings)
                {
                    list.Add(new Dictionary<string, object> { { "Order", s.Order }, { "Name", s.Name }, { "Caption", s.Caption }, { "IsSelected", s.IsSelected } });
                }
                return list;
            }
        }

        /// <summary>The unique code made for a card by the last update that named it.</summary>
        public string GetUniqueCode(string cardId)
        {
            lock (sync)
            {
                string code;
                return uniqueCodes.TryGetValue(cardId, out code) ? code : null;
            }
        }
    }
}
