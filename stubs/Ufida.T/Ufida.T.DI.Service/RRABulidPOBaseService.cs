// Stand-in for the replenishment's purchase order generation service (IRRABulidPOBaseService): the generation rule that
// each user saved, kept in memory.
using System;
using System.Collections.Generic;
using Ufida.T.DI.Interface;

namespace Ufida.T.DI.Service
{
    public class RRABulidPOBaseService : IRRABulidPOBaseService
    {
        private readonly Dictionary<string, Ufida.T.EAP.Domains.DTO> rules = new Dictionary<string, Ufida.T.EAP.Domains.DTO>();

        private static string User()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            return user == null ? string.Empty : user.UserID;
        }

        /// <summary>The rule of the kind given (p0, a new rule) that the signed-in user saved last; the one given where none.</summary>
        public Ufida.T.EAP.Domains.DTO FindRule(object p0)
        {
            lock (rules)
            {
                Ufida.T.EAP.Domains.DTO rule;
                return rules.TryGetValue(User() + "|" + p0.GetType().Name, out rule) ? rule : (Ufida.T.EAP.Domains.DTO)p0;
            }
        }

        /// <summary>Keeps the rule as the signed-in user's rule of its kind.</summary>
        public void SaveRule(object p0)
        {
            lock (rules)
            {
                rules[User() + "|" + p0.GetType().Name] = (Ufida.T.EAP.Domains.DTO)p0;
            }
        }
    }
}
