/*
 * Static helpers that each get a service from ServiceFactory and forward one call: finding a
 * voucher type by id, or loading users with their person info by a SQL filter. No state is kept
 * between calls.
 */
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.DTO;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Service;
using Ufida.T.EAP.Util;
using Ufida.T.SM.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.Privilege.Service;
using Ufida.T.SM.VoucherSetting.Interface;

namespace Lanmeria.EAP.RWS.UIP.UA.VoucherTypeSetting
{
    /// <summary>
    /// WF.第一版实现类中调用的通用静态方法
    /// </summary>
    internal static class WFRelativeStaticService
    {
        /// <summary>
        /// 获取单据设置记录
        /// </summary>
        /// <param name="id">单据设置的ID</param>
        /// <returns></returns>
        public static VoucherTypeDTO GetVoucherTypeDTO(string id)
        {
            return (ServiceFactory.getService() as IVoucherTypeService).FindById(id);
        }

        /// <summary>
        /// whereSql is passed on unchanged; GetNoEmailUserNames supplies an id in (...) filter of
        /// quoted ids.
        /// </summary>
        public static IList<UserDTO> FindUserDTOList(string whereSql)
        {
            return (ServiceFactory.getService() as IUserService).FindListWithPersonInfo(whereSql);
        }
    }
}
