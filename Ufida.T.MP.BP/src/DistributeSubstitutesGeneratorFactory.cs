/*
 * Picks the substitution generator for one main item. It compares the main item's strategy, as a
 * string, with the ids of the whole-batch and partial enum items fetched from the enum service.
 * Any other strategy gives null.
 */
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Query.Interface;
using Ufida.T.MP.BE;
using System.Collections.Generic;

namespace Ufida.T.MP.BP
{
    public class DistributeSubstitutesGeneratorFactory
    {
        public static Dictionary<string, IDistributeSubstitutesGenerator> dic = new Dictionary<string, IDistributeSubstitutesGenerator>();

        /// <summary>
        /// 按替代策略创建替代生成器
        /// </summary>
        /// <returns>替代生成器实例</returns>
        public static IDistributeSubstitutesGenerator GetInstance(OpeationSku osku, List<OpeationSku> substitutes)
        {
            IDistributeSubstitutesGenerator distributeSubstituteByAll = null;

            // Both enum ids are looked up again on every call, and a new generator is built each
            // time.
            var commonService = ServiceFactory.getService() as IEnumService;
            string allSubstitution = commonService.GetEnumItembyCode("SubstitutionStrategy", "AllSubstitution").Id;
            string partSubstitution = commonService.GetEnumItembyCode("SubstitutionStrategy", "PartSubstitution").Id;

            if (   allSubstitution.Equals(Convert.ToString(osku.MainSubstitutionStrategy)) )
            {
                distributeSubstituteByAll = new DistributeSubstitutesByAllSubstitution(osku, substitutes);
            }
            else if( partSubstitution.Equals(Convert.ToString(osku.MainSubstitutionStrategy)) )
            {
                distributeSubstituteByAll = new DistributeSubstitutesByPartSubstitution(osku, substitutes);
            }
            return distributeSubstituteByAll;
        }
    }
}
