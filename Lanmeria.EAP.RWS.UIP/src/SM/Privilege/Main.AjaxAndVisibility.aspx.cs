/*
 * Serves the AJAX calls and the section visibility rules of the privilege page. SaveArchieve turns
 * a client-encoded list of row-level permission entries into ArchivesDTO objects and saves them
 * through the row-auth service. It then logs the save, pushes changed entries to CC when that app
 * is open, and refreshes the privilege cache. The visibility routines share page state: userInfo
 * is set by ControlVisibilityByVersion or GetVersion, while FunctionEnable, allFunctionEnableList
 * and the member and store flags are filled by ControlVisibilityByFE. Routines that read this
 * state only give correct results after it has been filled. Each routine hides or shows div, td or
 * tab controls according to the product version, the enabled modules and the row-auth
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AjaxPro;
using Lanmeria.EAP.RWS.SM.Privilege.Data;
using Lanmeria.EAP.RWS.UIP.SM.Data;
using Lanmeria.EAP.RWS.UIP.Tools;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo.Web.UI;
using Ufida.T.EAP.Excel.Dao;
using Ufida.T.EAP.FileHandle.Interface;
using Ufida.T.EAP.Lock.Interface;
using Ufida.T.EAP.MessageCenter.Business;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.OSS.OSSPubBucketHelper.Utils;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Data;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Query;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.RWS.App_Code;
using Ufida.T.EAP.RWS.BAP.Data;
using Ufida.T.EAP.RWS.SA.Data;
using Ufida.T.EAP.RWS.UIP;
using Ufida.T.EAP.RWS.WF.Data;
using Ufida.T.EAP.Utilities;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.FI.Web.DocType;
using Ufida.T.ST.Interface;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.UIP.Common;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Interface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CI.UIP;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.DTO;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.Interface;
using Ufida.T.SM.Login.UIP;
using Ufida.T.SM.ParamSet.Interface;
using Ufida.T.SM.UIP.User;
using Ufida.T.SM.UIP.VoucherSet;
using Ufida.T.SM.VoucherSetting.Interface;
using Lanmeria.EAP.RWS.UIP.SM.Data;
using Ufida.T.EAP.RWS.BAP.Data.DTO;
using Lanmeria.EAP.TSystem.Tools;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    public partial class Main : Lanmeria.EAP.RWS.UIP.App_Code.PrivilegePageBase
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Ori"></param>
        /// <returns></returns>
        [AjaxMethod()]
        public bool SaveArchieve(string Ori)
        {
            string[] strarray = Ori.Replace("\",\"", "%").Split('%');
            ArchivesDTO[] privilegeArchives = new ArchivesDTO[strarray.Length];
            for (int i = 0; i < strarray.Length; i++)
            {
                // Inside an entry the fields are separated by underscores, in this order: selected
                // flag, row id, group flag, user id, auth object id, class type, then optional
                // extras. Every entry needs at least six fields, or the indexing below throws
                // ArgumentOutOfRangeException.
                List<string> keyValueStr = strarray[i].Split('_').ToList();
                // TrimStart removes every leading quote or bracket character, and TrimEnd on the
                // next line does the same at the end. This strips the array delimiters left on the
                // outer entries.
                keyValueStr[0] = keyValueStr[0].TrimStart('"', '[');
                keyValueStr[keyValueStr.Count - 1] = keyValueStr[keyValueStr.Count - 1].TrimEnd('"', ']');
                privilegeArchives[i] = new ArchivesDTO();
                // Only the exact text "1" marks a row as selected; any other value counts as
                // unselected.
                privilegeArchives[i].IsSelected = keyValueStr[0] == "1";
                privilegeArchives[i].RowId = keyValueStr[1];
                // The flag is inverted compared with the selected flag: "0" means the entry
                // belongs to a user group, and anything else means a single user.
                privilegeArchives[i].IsUserGroup = keyValueStr[2] == "0";
                privilegeArchives[i].UserId = keyValueStr[3];
                privilegeArchives[i].AuthObjectId = keyValueStr[4];
                privilegeArchives[i].ClassType = keyValueStr[5];
                // The seventh field means something different for each object. For auth object 224
                // it is kept as a text Tag. For every other object it must be an integer, because
                // Convert.ToInt32 throws a FormatException on non-numeric text.
                if (keyValueStr.Count > 6)
                {
                    if (String.Equals(keyValueStr[4], "224", StringComparison.OrdinalIgnoreCase))
                    {
                        privilegeArchives[i].Tag = keyValueStr[6];
                    }
                    else
                    {
                        var value = keyValueStr[6];
                        privilegeArchives[i].ConditionDetailsRelation = Convert.ToInt32(value);
                    }
                        
                }
                // Object 551 reads fields 7 to 10 without checking the count, so its entries need
                // eleven fields. Example: 1_10_0_5_551_2_0_1_1_0_0 gives ConditionDetailsRelation
                // 0, IsControlVoucher 1, IsControlDoc 1, IsControlAuditVoucher 0 and
                // IsControlAuditDoc 0.
                if (String.Equals(keyValueStr[4], "551", StringComparison.OrdinalIgnoreCase))
                {
                    privilegeArchives[i].IsControlVoucher = Convert.ToInt16(keyValueStr[7]);
                    privilegeArchives[i].IsControlDoc = Convert.ToInt16(keyValueStr[8]);
                    privilegeArchives[i].IsControlAuditVoucher = Convert.ToInt16(keyValueStr[9]);
                    privilegeArchives[i].IsControlAuditDoc = Convert.ToInt16(keyValueStr[10]);
                }
                // Object 233 needs an eighth field, the document-control flag, which is also read
                // without checking the count.
                if (String.Equals(keyValueStr[4], "233", StringComparison.OrdinalIgnoreCase))
                {
                    privilegeArchives[i].IsControlDoc = Convert.ToInt16(keyValueStr[7]);
                }
                // Only object 78 guards its eighth field with a count check. A 78 entry with seven
                // fields therefore keeps WareHouseRight unset and does not fail.
                if (keyValueStr.Count > 7 && String.Equals(keyValueStr[4], "78", StringComparison.OrdinalIgnoreCase))
                {
                    privilegeArchives[i].WareHouseRight = keyValueStr[7];
                }
            }
            IHoldRowAuthService holdDacs = ServiceFactory.getService() as IHoldRowAuthService;
            ISyncDataCommonService syncservice = ServiceFactory.getService() as ISyncDataCommonService;
            // The change set is requested before UpdateRowAuth runs. Only this change set, not the
            // full list, decides which entries are synced to CC below.
            ArchivesDTO[] arrarCahgeArchives = holdDacs.GetChangedArchives(privilegeArchives);

            bool result = holdDacs.UpdateRowAuth(privilegeArchives);
            // The operation log is written whatever UpdateRowAuth returned, and the raw client
            // string is included in the message.
            oprtLog.AddLog(BringType.Disposable, "SYS",
                    "SYS05", ResourceHelper.GetResourceValue("Privilege", "DataAuth"), Status.Success, String.Empty,
                    String.Format("保存用户权限:{0}", Ori));

            //如果开启CC，因为行级权限会影响到CC数据的查询，在TP修改了行级权限后要同步更新下
            ISMRetailService sm = ServiceFactory.getService() as ISMRetailService;
            // The CC sync is wrapped in its own try block. A failure there is logged, and the save
            // result is still returned.
            if (sm.IsOpenCCApp(string.Empty))
            {
                try
                {
                    //更新数据权限变更表eap_syncuserauth
                    Dictionary<string, string> authObjects = new Dictionary<string, string>();
                    // Maps the auth object ids that affect CC queries to the entity names used for
                    // the table sync. Changed entries for any other id are not synced.
                    authObjects.Add("241", "RowAuthInventoryDTO");
                    authObjects.Add("240", "RowAuthDepartmentDTO");
                    authObjects.Add("96", "RowAuthPersonDTO");
                    authObjects.Add("78", "RowAuthWarehouseDTO");
                    authObjects.Add("94", "RowAuthBankAccountDTO");
                    authObjects.Add("607", "RowAuthMemberDTO");
                    authObjects.Add("601", "RowAuthStoreDTO");
                    authObjects.Add("75", "RowAuthPartnerDTO");
                    authObjects.Add("515", "RowAuthMarketingOrganDTO");
                    foreach (var item in arrarCahgeArchives)
                    {
                        if (authObjects.ContainsKey(item.AuthObjectId))
                        {
                            // Each matching changed entry records the user and auth object in the
                            // sync-change table and then starts a sync of the whole entity table.
                            // If several entries share an entity, that table is synced several
                            // times. A non-numeric UserId or AuthObjectId throws here.
                            sm.AddOrUpdateSyncUserAuthData(Convert.ToInt32(item.UserId), new List<int>() { Convert.ToInt32(item.AuthObjectId) });
                            log.Warn("将数据权限更新值eap_syncuserauth表中");

                            string entityName = authObjects[item.AuthObjectId];
                            syncservice.NewSingleArchiveSyncTableAllSolution(entityName);
                            log.Warn("同步用户权限变更数据至CC成功");
                        }
                    }  
                }
                catch (Exception ex)
                {
                    // Because the catch surrounds the whole loop, the first exception stops
                    // syncing of all remaining changed entries.
                    log.Error("同步用户权限变更数据至CC异常，error:" + ex.Message + ", stack:" + ex.StackTrace);
                }
            }

            //更新缓存
            (ServiceFactory.getService() as IPrivilegeCacheService).SynCache();
            // The caller gets only the outcome of UpdateRowAuth. The CC sync and the cache refresh
            // do not affect the returned value.
            return result;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetTitleCheckBoxID()
        {
            // The as-cast yields null both when no user is present and when the user is not a
            // UserInfo. In both cases the same "session null" sentinel is returned that
            // CheckSessionTimeout uses.
            if( TPContext.Current.User as UserInfo == null)
            {
                return "session null";
            }
            return CheckBoxID;
        }

        /// <summary>
        /// Not exposed to AJAX. It returns the ID of the first group that jm.FindGroupObjects finds
        /// for the id, and it also stores that ID in groupid. When there is no group it returns an
        /// empty string and leaves groupid unchanged.
        /// </summary>
        public string GetUser(string id)
        {
            string user = string.Empty;
            List<UserDTO> groups = jm.FindGroupObjects(id);
            if (groups.Count > 0)
            {
                user = Convert.ToString(groups[0].ID);
                groupid = user;
            }
            return user;
        }

        /// <summary>
        /// 检查Session（用于解决页面无法访问的问题）
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string CheckSessionTimeout()
        {
            // Reports the login state as one of two fixed strings, which the client compares
            // literally.
            if (!new LoginManager().CheckUserOnline())
            {
                return "session null";
            }
            else
            {
                return "session not null";
            }
        }

        /// <summary>
        /// 依据用户控件返回的树形结构的顶级列表的ID和
        /// 档案类型获取当前选中的节点及其子节点
        /// </summary>
        /// <param name="levelId">UserControl passed value levelId</param>
        /// <param name="classType">档案类型 
        /// 档案类型值：
        /// 部门档案－0；
        /// 项目档案－1；
        /// 客户档案－2；
        /// 供应商档案－3
        /// </param>
        /// <returns></returns>
        [AjaxMethod]
        public string GetAllLevel(string levelId, int classType)
        {
            // classType selects the archive kind: 0 is department, 1 project, 2 client and 3
            // supplier. Any other value skips the lookup and returns levelId alone. Example:
            // levelId "12" with sub-levels "13,14" returns "12,13,14".
            string user = levelId;
            string userAllLevel = string.Empty;

            if (classType == 0)
            {
                userAllLevel = dacs.GetSubLevelId(levelId, ArchieveLevel.Department);
            }
            else if (classType == 1)
            {
                userAllLevel = dacs.GetSubLevelId(levelId, ArchieveLevel.Project);
            }
            else if (classType == 2)
            {
                userAllLevel = dacs.GetSubLevelId(levelId, ArchieveLevel.Client);
            }
            else if (classType == 3)
            {
                userAllLevel = dacs.GetSubLevelId(levelId, ArchieveLevel.Supplier);
            }
            if (userAllLevel == "")
            {
                return user;
            }
            else
            {
                return user + "," + userAllLevel;
            }
        }

        /// <summary>
        /// 依据版本控制TAB的可视性
        /// </summary>
        private void ControlVisibilityByVersion()
        {
            // Sets the shared userInfo field, which ControlCWTPopVisibility and
            // ControlCGTAndYWTProVisibility read. Those routines need this assignment to have
            // happened first.
            userInfo = (UserInfo)TPContext.Current.User;
            AccInformationDTO navigation = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountOptionService).GetAccountInfo("StdIERP");
            // The warehouse section is hidden only when both conditions hold: the user is on the
            // Professional3 version and the StdIERP account option is "0".
            if (userInfo.VersionType == VersionTypeEnum.Professional3 && navigation.Value == "0")
            {
                divWarehouse.Visible = false;
            }

            //仓储宝、业务宝 隐藏掉多余的设置项
            ControlCWTPopVisibility();
        }

        /// <summary>
        /// 仓储宝不要项目、存货、仓库
        /// </summary>
        private void ControlCWTPopVisibility()
        {
            // Only the WC version is affected, and it loses the warehouse, project and inventory
            // sections.
            if (userInfo.VersionType == VersionTypeEnum.WC)
            {
                divWarehouse.Visible = false;
                divProject.Visible = false;
                divInventory.Visible = false;
            }
        }

        /// <summary>
        /// Needs userInfo to be set already. For the CGT and YWT versions it hides the
        /// finance-related sections, their table cells and the tab at index 2, which is the third
        /// tab.
        /// </summary>
        private void ControlCGTAndYWTProVisibility()
        {
            if (userInfo.VersionType == VersionTypeEnum.CGT || userInfo.VersionType == VersionTypeEnum.YWT)
            {
                divMakerDoc.Visible = false;
                divDocType.Visible = false;
                divAccount.Visible = false;
                tdAccount.Visible = false;
                tdDocType.Visible = false;
                tabS1.Tabs[2].Visible = false;
            }
        }


        /// <summary>
        /// 依据模块启用设置控制TAB的显示
        /// </summary>
        private void ControlVisibilityByFE()
        {
            // Every module name goes into allFunctionEnableList, enabled or not. Only modules
            // whose value is "1" get a FunctionEnable key. The helpers test for that key, so a
            // module with any other value counts as disabled.
            IList<AccInformationDTO> functionEnabledList = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IFunctionEnable).FindListNoValidator();
            foreach (AccInformationDTO objFE in functionEnabledList)
            {
                allFunctionEnableList.Add(objFE.Name);
                if (objFE.Value == "1") //FE启用
                {
                    FunctionEnable[objFE.Name] = "1";

                    if (objFE.Name == "Member")
                    {
                        isEnabledMember = true;
                    }
                    if (objFE.Name == "Retail")
                    {
                        isEnabledStore = true;
                    }
                }
            }
            // The helpers are called after the loop because they read FunctionEnable.
            // ControlFromDBConfig also reads isEnabledStore and isEnabledMember, which are set
            // only in that loop.
            ControlWageClass();
            ControlCPMCopartner();
            ControlMarketingOrgan();
            ControlProcess();
            ControlVoucherMaker();
            ControlFromDBConfig();
        }

        /// <summary>
        /// 依据特殊功能设置控制TAB的显示
        /// </summary>
        private void ControlVisibilityBySpecial()
        {
            // The maker-audit section is shown exactly when vouchers of type GL0101 need auditing.
            bool isNeedAudit = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IVoucherTypeService).IsNeedAudit("GL0101");
            divMakerAuditDoc.Visible = isNeedAudit;
        }

        /// <summary>
        /// 依据数据库配置表控制TAB显示
        /// 当数据库配置为IsSystem 时, 不显示
        /// 当配置查询为分公司时,不显示
        /// </summary>
        private void ControlFromDBConfig()
        {
            #region 公共档案
            // Common archives are looked up under product "UA". The rule for each archive: hide it
            // when its row-auth record is a system record, or when headquarters data is filtered
            // and the record has Category 1. When no record is found the section keeps its current
            // visibility.
            string productId = "UA";
            RowAuthDTO dto = rowAuth.FindByName("DepartmentDTO", productId);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divDepartment.Visible = false;
                }

            }
            dto = rowAuth.FindByName("PersonDTO", productId);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divPerson.Visible = false;
                }

            }

            dto = rowAuth.FindByName("WarehouseDTO", productId);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divWarehouse.Visible = false;
                }
            }

            dto = rowAuth.FindByName("UserDTO", productId);
            // Applies the same hiding rule as the other archives, with the null check folded into
            // one condition.
            if (dto != null && (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1)))
            {
                divMaker.Visible = false;

            }

            dto = rowAuth.FindByName("BankAccountDTO", productId);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divBankAccount.Visible = false;
                }
            }

            dto = rowAuth.FindByName("ProjectDTO", productId);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divProject.Visible = false;
                }
            }

            dto = rowAuth.FindByName("PartnerDTO", productId);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divPartner.Visible = false;
                }
            }

            dto = rowAuth.FindByName("InventoryDTO", productId);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divInventory.Visible = false;
                }
            }
            //移动端零售屏蔽
            dto = rowAuth.FindByName("StoreDTO", productId);
            // In the Mobile_Retail edition the store check is skipped entirely. In other editions
            // the store section is hidden whenever the Retail module is off, even when no row-auth
            // record exists.
            if (ServerConstants.GetEditionType() != SpecialEditionType.Mobile_Retail)
            {
                if (!isEnabledStore || (dto != null && dto.IsSystem) || (dto != null && isFilterHeadQuartersData && dto.Category == 1))
                {
                    divStore.Visible = false;
                }
            }

            dto = rowAuth.FindByName("MemberDTO", productId);
            // Member follows the store pattern without the edition check. It is hidden whenever
            // the Member module is off, whether or not a record exists.
            if (!isEnabledMember || (dto != null && dto.IsSystem) || (dto != null && isFilterHeadQuartersData && dto.Category == 1))
            {
                divMember.Visible = false;

            }
            #endregion

            #region 财务
            // Finance archives are looked up under product "FI". Hiding a finance archive hides
            // both its div and its matching td.
            string productId2 = "FI";
            dto = rowAuth.FindByName("DocTypeDTO", productId2);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divDocType.Visible = false;
                    tdDocType.Visible = false;
                }
            }

            dto = rowAuth.FindByName("AccountDTO", productId2);
            if (dto != null)
            {
                if (dto.IsSystem || (isFilterHeadQuartersData && dto.Category == 1))
                {
                    divAccount.Visible = false;
                    tdAccount.Visible = false;
                }
            }
            #endregion
        }

        /// <summary>
        /// Shows the department, person, maker and partner sections when at least one module is
        /// enabled other than DocPrint, TaxAccrual and IncomeTaxSettlement. Example: if only
        /// DocPrint is enabled, all four are hidden. The method sets Visible in both directions, so
        /// calling it after ControlFromDBConfig would undo any hiding done there.
        /// </summary>
        private void ControlLastVersion()
        {
            // Works on a copy so that the Remove calls do not shrink the shared
            // allFunctionEnableList.
            IList<string> funcionEnableList = CloneList(allFunctionEnableList);
            funcionEnableList.Remove("DocPrint");
            funcionEnableList.Remove("TaxAccrual");
            funcionEnableList.Remove("IncomeTaxSettlement");
            bool isEnable = false;
            foreach (string fe in funcionEnableList)
            {
                if (FunctionEnable.ContainsKey(fe))
                {//所有模块同时禁用，隐藏
                    isEnable = true;
                    break;
                }
            }
            divDepartment.Visible = isEnable;
            divPerson.Visible = isEnable;
            divMaker.Visible = isEnable;
            divPartner.Visible = isEnable;
        }

        /// <summary>
        /// 依据数据库配置表控制TAB显示
        /// 如果没有启用薪资,隐藏此tab
        /// </summary>
        private void ControlWageClass()
        {
            // The wage-class section is visible only when the Wages module is enabled.
            bool isEnable = false;
            if (FunctionEnable.ContainsKey("Wages"))
            {
                isEnable = true;
            }
            divWageClass.Visible = isEnable;
        }

        /// <summary>
        /// 依据数据库配置表控制TAB显示
        /// 如果没有启用协作执行,隐藏此tab
        /// </summary>
        private void ControlCPMCopartner()
        {
            // The collaboration-partner section is visible only when the Copartner module is
            // enabled.
            bool isEnable = false;
            if (FunctionEnable.ContainsKey("Copartner"))
            {
                isEnable = true;
            }
            divCPMCopartner.Visible = isEnable;
        }
        /// <summary>
        /// 依据数据库配置表控制TAB显示
        /// 如果没有启用营销组织
        /// </summary>
        private void ControlMarketingOrgan()
        {
            // isEnabledMarketingOrgan is not set in ControlVisibilityByFE, so it must already have
            // its value before this runs. When it is true, the organ reference is read-only only
            // under headquarters filtering, while the per-archive organ references are always
            // read-only.
            if (isEnabledMarketingOrgan)
            {
                divMarketingOrgan.Visible = true;
                if (isFilterHeadQuartersData)
                    refMarketingOrgan.ReadOnly = true;
                refDepartmentMarketingOrgan.ReadOnly = true;
                refBankAccountMarketingOrgan.ReadOnly = true;
                refWarehouseMarketingOrgan.ReadOnly = true;
                refDepartmentMarketingOrgan.ReadOnly = true;
                refEmployeeMarketingOrgan.ReadOnly = true;
                refBillerMarketingOrgan.ReadOnly = true;
                refProjectMarketingOrgan.ReadOnly = true;
                refPartnerMarketingOrgan.ReadOnly = true;
                refStoreMarketingOrgan.ReadOnly = true;

            }
            else
            {
                divMarketingOrgan.Visible = false;
            }
        }

        /// <summary>
        /// 依据数据库配置表控制TAB显示
        /// 如果没有启用计件工资,隐藏此TAB,然后还有
        /// 如果没有启用生产加工过程、计件工资,产品线隐藏
        /// 如果没有启用生产加工过程、计件工资,设备资源隐藏
        /// 如果没有启用生产加工过程、计件工资，班组、工作中心、工序 隐藏
        /// </summary>
        private void ControlProcess()
        {
            // Visibility depends on the modules like this: Process shows all four sections;
            // PieceWage shows process, team and equipment; QM shows only the team section.
            // Example: with only QM enabled, just divProcessTeam stays visible.
            bool isEnableProcess = false;
            if (FunctionEnable.ContainsKey("Process") || FunctionEnable.ContainsKey("PieceWage"))
            {
                isEnableProcess = true;
            }
            divProcess.Visible = isEnableProcess;

            bool isEnableProcessTeam = false;
            if (FunctionEnable.ContainsKey("Process") || FunctionEnable.ContainsKey("PieceWage") || FunctionEnable.ContainsKey("QM"))
            {
                isEnableProcessTeam = true;
            }
            divProcessTeam.Visible = isEnableProcessTeam;

            bool isEnableEquipment = false;
            if (FunctionEnable.ContainsKey("Process") || FunctionEnable.ContainsKey("PieceWage"))
            {
                isEnableEquipment = true;
            }
            divEquipment.Visible = isEnableEquipment;

            bool isEnableWorkCenter = false;
            if (FunctionEnable.ContainsKey("Process"))
            {
                isEnableWorkCenter = true;
            }
            divWorkCenter.Visible = isEnableWorkCenter;
        }

        private void ControlVoucherMaker()
        {
            bool isEnableVoucherMaker = true;
            // The maker-voucher section is hidden only when exactly one module is enabled and that
            // module is StdAccount or Ledger. Example: {Ledger} hides it, while {Ledger, Stock} or
            // no modules at all leave it visible.
            if (FunctionEnable.Count == 1)
            {
                if (FunctionEnable.ContainsKey("StdAccount") || FunctionEnable.ContainsKey("Ledger"))
                {
                    isEnableVoucherMaker = false;
                }
            }
            divMakerVoucher.Visible = isEnableVoucherMaker;
        }

        /// <summary>
        /// 依据数据库配置表控制TAB显示
        /// 如果没有启用总账,核算 ,隐藏以下节点
        /// 制单人单据权限,单据分类,科目
        /// </summary>
        private void ControlFI()
        {
            // Turns on the maker-document, document-type and account sections, their cells and the
            // tab at index 2 when StdAccount or Ledger is enabled. When neither is enabled, it
            // turns them off.
            bool isEnableFI = false;
            if (FunctionEnable.ContainsKey("StdAccount") || FunctionEnable.ContainsKey("Ledger"))
            {
                isEnableFI = true;
            }
            divMakerDoc.Visible = isEnableFI;
            divDocType.Visible = isEnableFI;
            divAccount.Visible = isEnableFI;
            tdDocType.Visible = isEnableFI;
            tdAccount.Visible = isEnableFI;
            tabS1.Tabs[2].Visible = isEnableFI;
        }

        private void ControlInventoryAndWarehouse()
        {
            // Inventory and warehouse are shown when at least one module outside the five excluded
            // names is enabled. The copy leaves allFunctionEnableList untouched.
            IList<string> funcionEnableList = CloneList(allFunctionEnableList);
            funcionEnableList.Remove("StdAccount");
            funcionEnableList.Remove("CS");
            funcionEnableList.Remove("DocPrint");
            funcionEnableList.Remove("TaxAccrual");
            funcionEnableList.Remove("IncomeTaxSettlement");
            bool isEnable = false;
            foreach (string fe in funcionEnableList)
            {
                if (FunctionEnable.ContainsKey(fe))
                {
                    isEnable = true;
                    break;
                }
            }
            divInventory.Visible = isEnable;
            divWarehouse.Visible = isEnable;
        }

        /// <summary>
        /// 依据数据库配置表控制TAB显示
        /// 如果没有启用工资、总账和核算 ,隐藏以下节点
        /// 银行账号
        /// </summary>
        private void ControlBankAccount()
        {
            // Bank accounts are shown when at least one of PS, StdAccount, Ledger or CS is
            // enabled.
            List<string> funcionEnableList = new List<string>();
            funcionEnableList.Add("PS");
            funcionEnableList.Add("StdAccount");
            funcionEnableList.Add("Ledger");
            funcionEnableList.Add("CS");
            bool isEnable = false;
            foreach (string fe in funcionEnableList)
            {
                if (FunctionEnable.ContainsKey(fe))
                {
                    isEnable = true;
                    break;
                }
            }
            divBankAccount.Visible = isEnable;
        }

        /// <summary>
        /// 依据数据库配置表控制TAB显示
        /// 如果没有启用库存生产、总账和核算 ,隐藏以下节点
        /// 项目档案
        /// </summary>
        private void ControlProject()
        {
            // The project section is shown when at least one listed module is enabled. The loop
            // has no break, but the result is the same either way.
            List<string> funcionEnableList = new List<string>();
            funcionEnableList.Add("Stock");
            funcionEnableList.Add("PS");
            funcionEnableList.Add("Manufacture");
            funcionEnableList.Add("ConsignManufacture");
            funcionEnableList.Add("Ledger");

            bool isEnable = false;
            foreach (string fe in funcionEnableList)
            {
                if (FunctionEnable.ContainsKey(fe))
                {
                    isEnable = true;
                }
            }
            divProject.Visible = isEnable;
        }

        [AjaxMethod]
        public string GetVersion()
        {
            // Also refreshes the shared userInfo field. The call needs a current user of type
            // UserInfo, because the direct cast and the property access fail otherwise.
            userInfo = (UserInfo)TPContext.Current.User;
            return userInfo.VersionType.ToString();
        }

        /// <summary>
        /// 复制产品是否启用列表,目前未定义T系统中所有模块产品Id的Class
        /// </summary>
        /// <param name="oriList"></param>
        /// <returns></returns>
        private IList<string> CloneList(IList<string> oriList)
        {
            // Returns a new list with the same names, so callers can remove entries without
            // changing the source list.
            IList<string> cloneList = new List<string>();
            if (oriList.Count > 0)
            {
                foreach (string prod in oriList)
                {
                    cloneList.Add(prod);
                }
            }
            return cloneList;
        }

        /// <summary>
        /// 获取营销组织ID
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public string GetMarketingOrganId()
        {
           // Falls back to "1" when there is no current user. Otherwise it returns the ID of the
           // user's current marketing organization as text.
           string marketOrgId = "1";
           if(TPContext.Current.User != null)
              marketOrgId=(TPContext.Current.User as UserInfo).CurrentMarketOrg.ID.ToString();
           return marketOrgId;
        }

    }
}
