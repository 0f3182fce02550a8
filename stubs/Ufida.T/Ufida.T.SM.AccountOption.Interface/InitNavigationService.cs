// Stand-in for the account set's start-up navigation service (IInitNavigation): its items, and whether each step is
// finished, kept in memory; the product's table of items is not in this repository, so the list starts empty. The
// rights checks ask the user service (administrators) and the function right service.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Portal.DTO;

namespace Ufida.T.SM.AccountOption.Interface
{
    public class InitNavigationService : IInitNavigation
    {
        private readonly List<InitNavigation> items = new List<InitNavigation>();
        private readonly Dictionary<string, string> popOptions = new Dictionary<string, string>();

        public IList<InitNavigation> GetInitNavigationInfoList()
        {
            lock (items)
            {
                return items.ToList();
            }
        }

        public IList<InitNavigation> GetInitNavigationInfoListByParentCode(string parentCode)
        {
            // The parent codes come as a SQL list: 'BaseArch','PeriodData'.
            var codes = (parentCode ?? "").Split(',').Select(c => c.Trim().Trim('\'')).ToList();
            lock (items)
            {
                return items.Where(i => codes.Contains(Convert.ToString(i.ParentCode))).ToList();
            }
        }

        public void UpdateIsFinishByCode(string code, bool isFinish)
        {
            lock (items)
            {
                foreach (InitNavigation item in items.Where(i => i.Code == code))
                {
                    item.IsFinish = isFinish;
                }
            }
        }

        public Dictionary<string, string> GetPopOptionDic()
        {
            lock (items)
            {
                return new Dictionary<string, string>(popOptions);
            }
        }

        /// <summary>Whether the user may edit the account options (menu SYS0404, whose function the pop's save registers): an
        /// administrator may; another user where the function right service grants it the user or the user's group.</summary>
        public bool IsHasOptionSettingEditAuth(string userID)
        {
            var users = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IUserService>();
            if (users.FindList("Id='" + (userID ?? string.Empty).Replace("'", "''") + "'").Any(u => u.IsAdmin) || users.IsAccountManager(userID))
            {
                return true;
            }
            return new[] { userID }.Concat(users.FindGroupObjects(userID).Select(g => g.ID)).Any(actor => IsHasAuth(actor, "SYS0404", "Edit"));
        }

        /// <summary>Whether the user holds the function right: the function right service's answer.</summary>
        public bool IsHasAuth(string userID, string p1, string p2)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService>().IsHasAuth(userID, p1, p2);
        }

        public bool? IsHasDownloadTemplateAuth(string userID)
        {
            throw new NotImplementedException();
        }

        public bool? IsHasDataImportAuth(string userID)
        {
            throw new NotImplementedException();
        }
    }
}
