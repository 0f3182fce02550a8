// Stand-in for Ufida.T.EAP.Domains.IDesktopManager, the desktop's app market: the market is an outside service that can't
// be reached here, so it offers no app types and lists no apps.
using System.Collections.Generic;

namespace Ufida.T.EAP.Domains
{
    public class IDesktopManager
    {
        public static IDesktopManager Instance { get; } = new IDesktopManager();

        /// <summary>The market's app types, by key: none.</summary>
        public Dictionary<string, EnumItem> GetAppTypeEnums()
        {
            return new Dictionary<string, EnumItem>();
        }

        /// <summary>One page of the apps of the type that meet the condition: none.</summary>
        public IList<IDesktopAppItemDTO> GetAppItems(string appType, int pageIndex, int pageSize, string condition)
        {
            return new List<IDesktopAppItemDTO>();
        }

        /// <summary>How many apps meet the condition: none.</summary>
        public int GetAppItemCount(string condition)
        {
            return 0;
        }
    }
}
