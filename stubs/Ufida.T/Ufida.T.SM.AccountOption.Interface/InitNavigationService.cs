// Stand-in for the account set's start-up navigation service (IInitNavigation): its steps ship as data
// (Appserver/config/InitNavigation.xml); whether each step is finished is kept in memory as it is marked. The rights
// checks ask the user service (administrators) and the function right service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ufida.T.EAP.Portal.DTO;

namespace Ufida.T.SM.AccountOption.Interface
{
    public class InitNavigationService : IInitNavigation
    {
        private readonly XElement data = XDocument.Load(Ufida.T.EAP.Aop.AppserverConfig.Path("InitNavigation.xml")).Root;

        // The codes of the steps marked finished.
        private readonly HashSet<string> finished = new HashSet<string>();

        /// <summary>Every step, each a new copy (the pages change the copies they are given).</summary>
        public IList<InitNavigation> GetInitNavigationInfoList()
        {
            return data.Elements("Step").Select(Step).ToList();
        }

        private InitNavigation Step(XElement step)
        {
            Func<string, string> text = name => (string)step.Attribute(name) ?? string.Empty;
            Func<string, bool> flag = name => (bool?)step.Attribute(name) ?? false;
            lock (finished)
            {
                return new InitNavigation
                {
                    Code = text("Code"), ParentCode = text("ParentCode"), Title = text("Title"), Description = text("Description"),
                    RightCode = text("RightCode"), Rights = text("Rights"), Visible = flag("Visible"), IsImport = flag("IsImport"),
                    ImportVoucherName = text("ImportVoucherName"), IsFinish = finished.Contains(text("Code")),
                    IsFreeItem = flag("IsFreeItem"), FreeItemRightCode = text("FreeItemRightCode"),
                };
            }
        }

        public IList<InitNavigation> GetInitNavigationInfoListByParentCode(string parentCode)
        {
            // The parent codes come as a SQL list: 'BaseArch','PeriodData'.
            var codes = (parentCode ?? "").Split(',').Select(c => c.Trim().Trim('\'')).ToList();
            return GetInitNavigationInfoList().Where(i => codes.Contains(Convert.ToString(i.ParentCode))).ToList();
        }

        /// <summary>Marks the step of the code finished, or not.</summary>
        public void UpdateIsFinishByCode(string code, bool isFinish)
        {
            lock (finished)
            {
                if (isFinish)
                {
                    finished.Add(code);
                }
                else
                {
                    finished.Remove(code);
                }
            }
        }

        /// <summary>The values of the account options that the pop's settings show (the data's PopOption names), by name;
        /// an option that isn't set is left out.</summary>
        public Dictionary<string, string> GetPopOptionDic()
        {
            string names = string.Join(",", data.Elements("PopOption").Select(o => "'" + (string)o.Attribute("Name") + "'"));
            return Ufida.T.EAP.Aop.ServiceFactory.getService<IAccountOptionService>().GetAccountInfoList("Name in (" + names + ")")
                .ToDictionary(o => o.Name, o => o.Value);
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

        /// <summary>Whether the user may download import templates: the right on their function (SYS9101, DownLoadTemplate's).</summary>
        public bool? IsHasDownloadTemplateAuth(string userID)
        {
            return IsHasAuth(userID, "SYS9101", "Operation");
        }

        /// <summary>Whether the user may import data: the right on its function (SYS9102, SYSImportData's).</summary>
        public bool? IsHasDataImportAuth(string userID)
        {
            return IsHasAuth(userID, "SYS9102", "Operation");
        }
    }
}
