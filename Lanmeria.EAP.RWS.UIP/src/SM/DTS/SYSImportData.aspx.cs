/*
 * Runs the data-import dialog. It builds the page controls, lists the template groups the user may
 * import as radio buttons, binds the templates of the chosen group to a grid and, through AjaxPro
 * methods, runs the import on a thread-pool delegate. Page_Load registers the SYS9102 function
 * lock, saves any posted files, resolves the group and rebuilds groupurl. LoadData and
 * LoadGroupRadio then filter the templates by account options and Add or AddAndUpdate privileges.
 * ButtOk_Click copies the client options into the control fields, registers per-template task
 * locks and starts ExecUpload. SetUploadResult writes the finished script under the importData
 * cache key and releases those locks, and the client polls GetUploadResult for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Newtonsoft.Json;
using Ufida.T.AA.DTO.UserDefineArticle;
using Ufida.T.AA.Interface;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.AA.Interface.UserDefineArticle;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.DTS.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Utils;
using Ufida.T.EAP.Utils.FileHelper;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.WebController;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;
using File = System.IO.File;
using FileInfo = System.IO.FileInfo;
using BaseIOData = Ufida.T.EAP.UIP.Base.BaseIOData;

namespace Lanmeria.EAP.RWS.UIP.SM.DTS
{
 /// <summary>
 /// AjaxPro exposes every [AjaxMethod] member under the client namespace SYSImportData; InitAjax
 /// registers this type again on each Page_Load.
 /// </summary>
 [AjaxNamespace("SYSImportData")]
 public class SYSImportData : DialogPageBase
 {
  /// <summary>
  /// Placed on the page by Page_PreLoad; LoadData hides it for the EnumRecord group and shows it
  /// for every other group it handles.
  /// </summary>
  private readonly HtmlTable tableIMport = new HtmlTable
  {
   ID = "tableIMport",
   CellSpacing = 0,
   CellPadding = 0
  };
  /// <summary>
  /// Starts unchecked and posts back when clicked; it shares the Import group name with the two
  /// radios below, so only one of the three can be selected.
  /// </summary>
  private readonly RadioButton RButtEnum = new RadioButton
  {
   ID = "RButtEnum",
   Text = "导入枚举档案",
   GroupName = "Import",
   Checked = false,
   AutoPostBack = true,
   Width = new Unit("92px")
  };

  private readonly RadioButton RButtOriginal = new RadioButton
  {
   ID = "RButtOriginal",
   AutoPostBack = true,
   GroupName = "Import",
   Width = new Unit("92px")
  };

  private readonly RadioButton RButtPriceText = new RadioButton
  {
   ID = "RButtPriceText",
   AutoPostBack = true,
   GroupName = "Import",
   Width = new Unit("105px")
  };

  /// <summary>
  /// Its Checked value reaches the import calls as importStopped; LoadData shows it only for
  /// BaseRecord and EnumRecord.
  /// </summary>
  private readonly CheckBox CheckBoxStop = new CheckBox
  {
   ID = "CheckBoxStop",
   Width = new Unit("125px")
  };

  private readonly HtmlGenericControl divDataGrid = new HtmlGenericControl("div")
  {
   ID = "divDataGrid"
  };
  /// <summary>
  /// LoadData sets the data source: the filtered template list, or the print-template table
  /// serialized to JSON for PrintTemp. Page_LoadComplete adds the grid to the page results.
  /// </summary>
  private readonly GridViewResult ImportDataGrid = new GridViewResult { Id = "ImportDataGrid" };

  /// <summary>
  /// Disabled and hidden with display:none; it carries the form field name file and the CSS class
  /// fileInput.
  /// </summary>
  private readonly HtmlInputCheckBox fileInput = new HtmlInputCheckBox
  {
   ID = "fileInput",
   Disabled = true,
   Name = "file"
  };

  private readonly HtmlInputText uploadFiles = new HtmlInputText
  {
   ID = "uploadFiles"
  };

  /// <summary>
  /// In the VoucherImport group; ButtOk_Click copies the client value of rbtnNewCode into its
  /// partner, and that value becomes IsAutoNewCode on each business-voucher DTO.
  /// </summary>
  private readonly RadioButton rbtnDataCode = new RadioButton
  {
   ID = "rbtnDataCode",
   GroupName = "VoucherImport",
   Checked = true
  };
  private readonly RadioButton rbtnNewCode = new RadioButton
  {
   ID = "rbtnNewCode",
   GroupName = "VoucherImport"
  };
  /// <summary>
  /// When checked, the first DTO of a DocImportExport import gets IsNewInsert = true.
  /// </summary>
  private readonly RadioButton rbtnNewImport = new RadioButton
  {
   ID = "rbtnNewImport",
   GroupName = "docImport"
  };
  private readonly RadioButton rbtnNotImport = new RadioButton
  {
   ID = "rbtnNotImport",
   GroupName = "docImport",
   Checked = true
  };

  /// <summary>
  /// Passed as the clear flag to ImportData, ImportDataWithOverRecords and TransferExcelToDTOS;
  /// RButtNotInport is its alternative in the Stop group.
  /// </summary>
  private readonly RadioButton RButtClear = new RadioButton
  {
   ID = "RButtClear",
   GroupName = "Stop",
   Checked = true
  };

  private readonly RadioButton RButtNotInport = new RadioButton
  {
   ID = "RButtNotInport",
   GroupName = "Stop"
  };


  /// <summary>
  /// Becomes IsClear on every business-voucher DTO; btnVouNotImport is its alternative in the
  /// VouImport group.
  /// </summary>
  private readonly RadioButton btnVouClear = new RadioButton
  {
   ID = "btnVouClear",
   GroupName = "VouImport",
   Checked = true
  };
  private readonly RadioButton btnVouNotImport = new RadioButton
  {
   ID = "btnVouNotImport",
   GroupName = "VouImport"
  };

  /// <summary>
  /// Read by AnalyseUploadFile for the two layout-one price names and by InsertData for the Price
  /// group; in both it selects the overwriting import call.
  /// </summary>
  private readonly CheckBox chkOverrideImport = new CheckBox
  {
   ID = "chkOverrideImport"
  };

  /// <summary>
  /// Becomes IsSendMsg on each business-voucher DTO.
  /// </summary>
  private readonly CheckBox chkImportMsg = new CheckBox
  {
   ID = "chkImportMsg"
  };

  /// <summary>
  /// The TempImport pair appears only for PrintTemp; the client sends its choice to ButtOk_Click as
  /// isTempNew, which reaches ImportPrintTemplates.
  /// </summary>
  private readonly RadioButton rbtnTempNew = new RadioButton
  {
   ID = "rbtnTempNew",
   GroupName = "TempImport"
  };
  private readonly RadioButton rbtnTempNot = new RadioButton
  {
   ID = "rbtnTempNot",
   GroupName = "TempImport",
   Checked = true
  };

  /// <summary>
  /// The client-side Check() must return true before the click goes ahead.
  /// </summary>
  private readonly Button ButtOk = new Button
  {
   ID = "ButtOk",
   CssClass = "btn_normal big",
   AccessKey = "o",
   OnClientClick = "return Check();"
  };
  private readonly Button ButtCancel = new Button
  {
   ID = "ButtCancel",
   OnClientClick = "CancelWin();return false;",
   CssClass = "btn_normal big",
   AccessKey = "c"
  };

  /// <summary>
  /// Each option row below is switched on or off by LoadData through its display style, depending
  /// on the group.
  /// </summary>
  private readonly HtmlTableRow trOverrideImport = new HtmlTableRow
  {
   ID = "trOverrideImport"
  };

  private readonly HtmlTableRow trNewImport = new HtmlTableRow
  {
   ID = "trNewImport"
  };

  private readonly HtmlTableRow trVoucherImport = new HtmlTableRow
  {
   ID = "trVoucherImport"
  };

  private readonly HtmlTableRow trDocImport = new HtmlTableRow
  {
   ID = "trDocImport"
  };

  private readonly HtmlTableRow trVouImport = new HtmlTableRow
  {
   ID = "trVouImport"
  };

  private readonly HtmlTableRow trTempImport = new HtmlTableRow
  {
   ID = "trTempImport"
  };

  private readonly HtmlTableRow trImportMsg = new HtmlTableRow
  {
   ID = "trImportMsg"
  };


  /// <summary>
  /// Services are fetched once when the page object is built and used by every request handled by
  /// this instance, including the background import.
  /// </summary>
  private IDTS dts = ServiceFactory.getService() as IDTS;
  private IVoucherService voucherInfoService = ServiceFactory.getService() as IVoucherService;
  private ILog logSrv = LogManager.GetLogger("SYSImportData");
  private IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();
  private AccountInfo aInfo = (AccountInfo)ServiceFactory.getService();
  private IAccountOptionService accountOptionService = ServiceFactory.getService() as IAccountOptionService;
  /// <summary>
  /// Replaced in Page_Load by the groups from dts.GetTemplateGroup; LoadGroupRadio iterates it.
  /// </summary>
  private List<TemplateGroupDTO> listGroup = new List<TemplateGroupDTO>();
  /// <summary>
  /// Page_Load fills it with the stored path of each file posted with a timestamp query value.
  /// </summary>
  private List<string> inputFiles = new List<string>();
  /// <summary>
  /// Folder Templates under the site root. Page_Load and ButtOk_Click set it, and ExecUpload,
  /// AnalyseUploadFile and CheckUploadFile build temporary, error and zip file names inside it.
  /// </summary>
  private string path;
  /// <summary>
  /// The importlogs key holds the OperateLogs list and the result file name that the import-log
  /// dialog is opened for.
  /// </summary>
  private const string cacheNameKey = "importlogs";
  /// <summary>
  /// The importData key holds either the text loading... or the final client script of a run;
  /// GetUploadResult reads it.
  /// </summary>
  private const string _cacheDataKey = "importData";
  /// <summary>
  /// The importMutex key holds the biz-code table that RegisterMutex locked, so that
  /// SetUploadResult can release the same codes.
  /// </summary>
  private const string cacheNameMutexKey = "importMutex";
  /// <summary>
  /// Request path plus every query value except group; Page_LoadComplete writes it into the page
  /// after RWSURLToAxpUrl.
  /// </summary>
  public string groupurl = string.Empty;
  /// <summary>
  /// Chooses the LoadData branch and the radio marked checked. InsertData also reads this field,
  /// and the group parameter of ButtOk_Click shadows it without assigning it.
  /// </summary>
  public string group = "BaseRecord";
  private string cbAllId = string.Empty;
  /// <summary>
  /// Sets localized captions and styles and registers each control and option row with AddControls;
  /// the rows start without a display style until LoadData sets one.
  /// </summary>
  protected override void Page_PreLoad()
  {
   tableIMport.AddStyle("height: 30px;margin-left:10px;");
   AddControls(tableIMport);
   AddControls(RButtEnum);
   RButtOriginal.Text = GetGlobalResourceObject("Account", "Account1169");
   AddControls(RButtOriginal);
   RButtPriceText.Text = GetGlobalResourceObject("Account", "Account1169PriceText");
   AddControls(RButtPriceText);
   CheckBoxStop.Text = GetGlobalResourceObject("Account", "Account1172");
   CheckBoxStop.AddStyle("margin:4px 16px 0");
   AddControls(CheckBoxStop);
   divDataGrid.AddStyle("height:370px; overflow-y:auto;overflow-x:auto");
   AddControls(divDataGrid);
   fileInput.Attributes["class"] = "fileInput";
   fileInput.AddStyle("display:none;");
   AddControls(fileInput);
   uploadFiles.AddStyle("display:none;");
   AddControls(uploadFiles);
   rbtnDataCode.Text = GetGlobalResourceObject("Account", "VoucherImportDataCode");
   AddControls(rbtnDataCode);
   rbtnNewCode.Text = GetGlobalResourceObject("Account", "VoucherImportNewCode");
   AddControls(rbtnNewCode);
   rbtnNewImport.Text = GetGlobalResourceObject("Account", "Account1478");
   AddControls(rbtnNewImport);
   rbtnNotImport.Text = GetGlobalResourceObject("Account", "Account1175");
   AddControls(rbtnNotImport);
   RButtClear.Text = GetGlobalResourceObject("Account", "Account1174");
   AddControls(RButtClear);
   RButtNotInport.Text = GetGlobalResourceObject("Account", "Account1175");
   AddControls(RButtNotInport);
   btnVouClear.Text = GetGlobalResourceObject("Account", "VoucherImportClear");
   AddControls(btnVouClear);
   btnVouNotImport.Text = GetGlobalResourceObject("Account", "Account1175");
   AddControls(btnVouNotImport);
   chkOverrideImport.Text = GetGlobalResourceObject("Account", "DataImportOverride");
   AddControls(chkOverrideImport);
   chkImportMsg.Text = GetGlobalResourceObject("Account", "DataImportMsg");
   AddControls(chkImportMsg);
   rbtnTempNew.Text = GetGlobalResourceObject("Account", "DataImportOverride");
   AddControls(rbtnTempNew);
   rbtnTempNot.Text = GetGlobalResourceObject("Account", "Account1175");
   AddControls(rbtnTempNot);
   ButtOk.Text = GetGlobalResourceObject("Common", "CommonOK");
   ButtOk.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
   AddControls(ButtOk);
   ButtCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
   ButtCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
   AddControls(ButtCancel);

   AddControls(trOverrideImport);
   AddControls(trNewImport);
   AddControls(trVoucherImport);
   AddControls(trDocImport);
   AddControls(trTempImport);
   AddControls(trVouImport);
   AddControls(trImportMsg);
   
  }

  /// <summary>
  /// Fills the markup placeholders named by each Id with resource text, client IDs, groupurl and
  /// the group radio HTML, then adds the grid and calls the base.
  /// </summary>
  protected override void Page_LoadComplete(PageLoadContext context)
  {
   context.AddResults(new ReplaceTextResult
   {
    Id = "Resources.Account.Account1141",
    Text = GetGlobalResourceObject("Account", "Account1141")
   });
   context.AddResults(new ReplaceTextResult { Id = "groupurl", Text = groupurl.RWSURLToAxpUrl() });
   context.AddResults(new ReplaceTextResult
   {
    Id = "rbtnNewImport.ClientID",
    Text = rbtnNewImport.ClientID
   });
   context.AddResults(new ReplaceTextResult
   {
    Id = "rbtnNotImport.ClientID",
    Text = rbtnNotImport.ClientID
   });
   context.AddResults(new ReplaceTextResult
   {
    Id = "Resources.Account.Account1167",
    Text = GetGlobalResourceObject("Account", "Account1167")
   });
   // LoadGroupRadio runs here, after Page_Load has replaced listGroup and set group.
   context.AddResults(new ReplaceTextResult
   {
    Id = "LoadGroupRadio()",
    Text = LoadGroupRadio()
   });
   context.AddResults(new ReplaceTextResult
   {
    Id = "Resources:Account,Account1168",
    Text = GetGlobalResourceObject("Account", "Account1168")
   });
   context.AddResults(new ReplaceTextResult
   {
    Id = "Resources:Account,Account1156",
    Text = GetGlobalResourceObject("Account", "Account1156")
   });
   context.AddResults(new ReplaceTextResult
   {
    Id = "Resources:Account,PrintTempImportModule",
    Text = GetGlobalResourceObject("Account", "PrintTempImportModule")
   });
   context.AddResults(new ReplaceTextResult
   {
     Id = "Resources:Account,Account1170",
     Text = GetGlobalResourceObject("Account", "Account1170")
   });
   context.AddResults(new ReplaceTextResult
   {
     Id = "Resources:Account,Account1171",
     Text = GetGlobalResourceObject("Account", "Account1171")
   });
   context.AddResults(new ReplaceTextResult
   {
     Id = "Resources.Account.VoucherImportAutoCode",
     Text = GetGlobalResourceObject("Account", "VoucherImportAutoCode")
   });
   context.AddResults(new ReplaceTextResult
   {
     Id = "Resources.Account.Account1477",
     Text = GetGlobalResourceObject("Account", "Account1477")
   });
   context.AddResults(new ReplaceTextResult
   {
     Id = "Resources.Account.Account1173",
     Text = GetGlobalResourceObject("Account", "Account1173")
   });

   context.AddResults(new ReplaceTextResult
   {
     Id = "Resources.Account.VoucherNoArchives",
     Text = GetGlobalResourceObject("Account", "VoucherNoArchives")
   });


   context.AddResults(new ReplaceTextResult
   {
     Id = "Resources.Account.PrintTemplateImport",
     Text = GetGlobalResourceObject("Account", "PrintTemplateImport")
   });
   context.AddResults(ImportDataGrid);
   base.Page_LoadComplete(context);

  }
  /// <summary>
  /// Returns one radio label per group, skipping each group the edition or the user's privileges
  /// rule out.
  /// </summary>
  protected string LoadGroupRadio()
  {
   //判断标准版应用、标准版分销
   var IsPS = accountOptionService.GetAccountInfo("PS").Value.Equals("1");
   var IsStdDist = accountOptionService.GetAccountInfo("StdIERP").Value.Equals("1");
   var IsStdAccount = accountOptionService.GetAccountInfo("StdAccount").Value.Equals("1");
   var IsLedger = accountOptionService.GetAccountInfo("Ledger").Value.Equals("1");

   var user = (ServiceFactory.getService() as IUserService).GetCurrentUser();
   bool isSM = false;
   // The user counts as SM only when IdMarketingOrgan prints as "1".
   if (user.IdMarketingOrgan.ToString().ToLower().Equals("1"))
   {
    isSM = true;
   }
   var strSB = new StringBuilder();
   foreach (var group in listGroup)
   {
    // The radio of the group currently in the field group is rendered checked, compared without
    // case.
    var isChecked = this.group.Equals(group.GroupName,
      StringComparison.CurrentCultureIgnoreCase);
    // Price is shown only when PS or StdIERP is on and the user is SM; for example PS = "1",
    // StdIERP = "0" and an organ id other than 1 skip it.
    if (group.GroupName.Equals("Price", StringComparison.OrdinalIgnoreCase)
      && (!(IsPS || IsStdDist) || !isSM))
    {
     continue;
    }
    // Each check below builds a fresh template list, filters it with the matching privilege method
    // and skips the group when the count left is 0.
    if (group.GroupName.Equals("Voucher", StringComparison.OrdinalIgnoreCase))
    {
     //校验数据导入档案-业务单据权限
     var templates = dts.GetTemplateDtosByGroupName("Voucher", DTSTypeEnum.Input);
     var imNum = ImportVoucherFunctionAuth(templates);
     if (imNum == 0)
      continue;
    }

    //打印模板权限
    if (group.GroupName.Equals("PrintTemp", StringComparison.OrdinalIgnoreCase))
    {
     var tempImport = dts.GetAllPrintTemplate();
     var imNum = this.ImportTempFunctionAuth(tempImport, "PrintTemplateSetting");
     if (imNum == 0)
      continue;
    }

    //新增期初余额用的模板名
    if (group.GroupName.Equals("Beginning", StringComparison.OrdinalIgnoreCase))
    {
     var templates = dts.GetTemplateDtosByGroupName("Beginning", DTSTypeEnum.Input);
     var imNum = this.ImportBeginningFunctionAuth(templates);
     if (imNum == 0)
      continue;
    }

    //加载基础档案模板
    if (group.GroupName.Equals("BaseRecord", StringComparison.OrdinalIgnoreCase))
    {
     var templates = dts.GetTemplateDtosByGroupName("BaseRecord", DTSTypeEnum.Input);
     var imNum = ImportBaseRecordFunctionAuth(templates);
     if (imNum == 0)
      continue;
    }

    //加载价格本模板
    if (group.GroupName.Equals("Price", StringComparison.OrdinalIgnoreCase))
    {

     var templates = dts.GetTemplateDtosByGroupName("Price", DTSTypeEnum.Input);
     var imNum = ImportPriceFunctionAuth(templates);
     if (imNum == 0)
      continue;
    }

    // {0} is the title, {1} the group name (used in the id rbtn{1} and in ClickRadio), {2} the
    // optional checked attribute; double clicks are cancelled.
    strSB.AppendFormat(
     "<label style='margin-right:10px;'><input id=\"rbtn{1}\" type=\"radio\" name=\"Import\" value=\"rbtn{1}\" onfocus=\"ClickRadio(this, '{1}')\" ondblclick=\"return false;\" {2}/>{0}</label>",
     group.GroupTitle, group.GroupName, isChecked ? " checked='checked'" : "");
   }
   return strSB.ToString();
  }


  /// <summary>
  /// True only when the franchise option read with an empty category is "1"; it decides whether
  /// Store stays in the BaseRecord list.
  /// </summary>
  private bool IsDisplayStore()
  {
   if (accountOptionService.GetAccountInfo("", "APP_Lanmeria_Franchise").Value == "1")
   {
    return true;
   }
   return false;
  }
  /// <summary>
  /// Chooses the templates and the visible options for the current group, filters them and binds
  /// them to the grid; an unknown group binds an empty list.
  /// </summary>
  private void LoadData()
  {
   var user = (ServiceFactory.getService() as IUserService).GetCurrentUser();
   bool isSM = false;
   if (user.IdMarketingOrgan.ToString().ToLower().Equals("1"))
   {
    isSM = true;
   }
   // Hidden by default and shown only by the Price branch.
   trOverrideImport.Style["display"] = "none";
   IList<TemplateDTO> templates = new List<TemplateDTO>();
   if (group.Equals("BaseRecord", StringComparison.CurrentCultureIgnoreCase))
   {
    templates = dts.GetTemplateDtosByGroupName("BaseRecord", DTSTypeEnum.Input);
    if (!isSM)
    {
     // Templates that a non-SM user may not import are removed by name before the user-defined
     // articles are appended.
     var templateDel = new HashSet<string>
     {
      "AssetProp","AssetClassTemplate", "PositionDTO","BizUsageDTO", "IncDecWay", "HandleReason", "Account", "DocType", "DocImportExport",
      "CommonSummaryClass", "CommonSummary", "CashFlowItemClass","CashFlowItem", "ProcessTeam",
      "Process", "Routing", "Equipment", "WorkCenterClass", "WorkCenter", "UnqualifiedReason",
     };
     if (!IsDisplayStore())
     {
      templateDel.Add("Store");
     }
     // The loop runs backwards so that removing an item does not shift the items still to be
     // checked.
     for (var i = templates.Count - 1; i >= 0; i--)
     {
      if (templateDel.Contains(templates[i].Name))
      {
       templates.Remove(templates[i]);
      }
     }
    }
    // Article templates are appended after the name filter, so only the MarketingOrganDTO and
    // privilege filters below apply to them.
    AddArticleDict(ref templates);
    tableIMport.Visible = true;
    CheckBoxStop.Visible = true;
    if (!isSM)
    {
     for (var i = templates.Count - 1; i >= 0; i--)
     {
      if (templates[i].Name.Equals("MarketingOrganDTO"))
      {
       templates.Remove(templates[i]);
      }

     }
    }
    // The count it returns is ignored; what matters is that it removes the templates the user
    // lacks Add rights for from the same list.
    ImportBaseRecordFunctionAuth(templates);

   }
   else if (group.Equals("EnumRecord", StringComparison.CurrentCultureIgnoreCase))
   {
    // Enum templates get no privilege filter; AddEnum appends extra entries and prefixes every
    // name.
    templates = dts.GetTemplateDtosByGroupName("EnumRecord", DTSTypeEnum.Input);
    AddEnum(ref templates);
    tableIMport.Visible = false;
    CheckBoxStop.Visible = true;
   }
   //期初余额模板
   else if (group.Equals("Beginning", StringComparison.CurrentCultureIgnoreCase))
   {
    // Filtering by privilege happens before the non-SM removal of AMAssetBeginningVoucher;
    // HandleQueryVersion then marks read-only rows.
    templates = dts.GetTemplateDtosByGroupName("Beginning", DTSTypeEnum.Input);
    ImportBeginningFunctionAuth(templates);
    tableIMport.Visible = true;
    CheckBoxStop.Visible = false;
    if (!isSM)
    {
     var templateDel = new HashSet<string>
     {
      "AMAssetBeginningVoucher"
     };
     for (var i = templates.Count - 1; i >= 0; i--)
     {
      if (templateDel.Contains(templates[i].Name))
      {
       templates.Remove(templates[i]);
      }
     }
    }
    HandleQueryVersion(templates);
   }
   //价格本模板
   else if (group.Equals("Price", StringComparison.CurrentCultureIgnoreCase))
   {
    templates = dts.GetTemplateDtosByGroupName("Price", DTSTypeEnum.Input);
    tableIMport.Visible = true;
    CheckBoxStop.Visible = false;
    trOverrideImport.Style["display"] = "block";
    ImportPriceFunctionAuth(templates);
   }
   //业务单据模板
   else if (group.Equals("Voucher", StringComparison.CurrentCultureIgnoreCase))
   {
    templates = dts.GetTemplateDtosByGroupName("Voucher", DTSTypeEnum.Input);
    tableIMport.Visible = true;
    CheckBoxStop.Visible = false;
    // Voucher shows the new-insert, code, clear and message rows and hides the document-import
    // row.
    trNewImport.Style["display"] = "block";
    trVoucherImport.Style["display"] = "block";
    trDocImport.Style["display"] = "none";
    trVouImport.Style["display"] = "block";
    trImportMsg.Style["display"] = "block";
    ImportVoucherFunctionAuth(templates);
    HandleQueryVersion(templates);
   }
   //加载打印模板
   else if (group.Equals("PrintTemp", StringComparison.CurrentCultureIgnoreCase))
   {
    // Print templates come as a DataTable; the privilege filter removes its rows in place before
    // it is serialized for the grid.
    var tempImport = dts.GetAllPrintTemplate();
    this.ImportTempFunctionAuth(tempImport, "PrintTemplateSetting");
    tableIMport.Visible = true;
    CheckBoxStop.Visible = false;
    trDocImport.Style["display"] = "none";
    trTempImport.Style["display"] = "block";
    divDataGrid.Style["height"] = "400px";
    ImportDataGrid.DataSource = JsonConvert.SerializeObject(tempImport);
    ImportDataGrid.DataBind();
   }
   // Every non-print group binds its (possibly empty) template list here.
   if (!group.Equals("PrintTemp", StringComparison.CurrentCultureIgnoreCase))
   {
    ImportDataGrid.DataSource = templates;
    ImportDataGrid.DataBind();
   }

  }

  /// <summary>
  /// Sets IsReadOnly on each template whose menu code resolves, using IsQueryVersion for the user's
  /// data source.
  /// </summary>
  private void HandleQueryVersion(IList<TemplateDTO> templates)
  {
   // Case-insensitive map for the three opening-balance templates, whose codes are supplied here
   // instead of being looked up from voucher types.
   var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
   //如果是起始库存、应收应付期初余额、出纳和账户期初余额，虽然没有VoucherTypeDTO里匹配的数据，但是存在业务代码，所以加在这里
   dict.Add("PeriodStartOfStock", "SYS0911");
   dict.Add("ArapOriginalAmount", "SYS0912");
   dict.Add("cashAccountPeriodBeginning", "SYS0913");
   var voucherService = ServiceFactory.getService() as IVoucherTypeService;
   var queryService = ServiceFactory.getService() as IFindDataService;
   var userInfo = TPContext.Current.User as UserInfo;
   foreach (var template in templates)
   {
    var menuCode = string.Empty;
    //如果字典中存在，则直接读取
    if (dict.ContainsKey(template.Name))
    {
     menuCode = dict[template.Name];
    }
    else
    {
     // Names absent from the map are looked up by voucher name; a blank result leaves IsReadOnly
     // unchanged.
     menuCode = voucherService.GetBizCodeByVoucherName(template.Name);
    }
    if (!string.IsNullOrWhiteSpace(menuCode))
    {
     template.IsReadOnly = queryService.IsQueryVersion(userInfo.DataSource, menuCode);
    }

   }
  }

  /// <summary>
  /// 导入业务单据功能权限
  /// </summary>
  /// <param name="templates"></param>
  /// <returns></returns>
  private int ImportVoucherFunctionAuth(IList<TemplateDTO> templates)
  {
   // Removes each template the user lacks Add rights for and returns how many remain; the loop
   // runs backwards so that removals do not skip items.
   var funcAut = ServiceFactory.getService() as IHoldFunctionAuthService;
   var currentUser = (ServiceFactory.getService() as IUserService).GetCurrentUser();
   for (var i = templates.Count - 1; i >= 0; i--)
   {
    var have = false;
    //出入库单
    if (templates[i].Name.Equals("DocImportExport"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "GL0101", "Add");
    }
    //固定资产清理单、固定资产折旧单、固定资产减少单、固定资产变更单
    else if (templates[i].Name.Equals("AMAssetVoucherDepr") || templates[i].Name.Equals("AMAssetVoucherAmor")
     || templates[i].Name.Equals("AMAssetVoucherMC") || templates[i].Name.Equals("AMAssetVoucherSim"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "AM1020",
      "Add");
    }
    //其它业务单据
    else
    {
     // Other names use the voucher type code. SA04 passes with Add on either SA04 or SA17, and a
     // name with no voucher type is kept.
     var voucherType = GetVoucherTypeByVoucherName(templates[i].Name);
     if (!string.IsNullOrEmpty(voucherType))
     {
      if (voucherType.ToLower() == "SA04".ToLower())
       have = funcAut.IsHasAuth(currentUser.ID.ToString(), "SA04", "Add") ||
              funcAut.IsHasAuth(currentUser.ID.ToString(), "SA17", "Add");
      else have = funcAut.IsHasAuth(currentUser.ID.ToString(), voucherType, "Add");
     }
     else
      have = true;
    }
    if (!have)
     templates.Remove(templates[i]);
   };
   return templates.Count;
  }

  /// <summary>
  /// 导入基础档案模板功能权限
  /// </summary>
  /// <param name="templates"></param>
  /// <returns></returns>
  private int ImportBaseRecordFunctionAuth(IList<TemplateDTO> templates)
  {
   // A template with a blank MenuCode is always kept; any other needs Add on its own MenuCode.
   var funcAut = ServiceFactory.getService() as IHoldFunctionAuthService;
   var currentUser = (ServiceFactory.getService() as IUserService).GetCurrentUser();
   for (var i = templates.Count - 1; i >= 0; i--)
   {
    var have = false;
    if (!string.IsNullOrWhiteSpace(templates[i].MenuCode))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), templates[i].MenuCode, "Add");
     if (!have) templates.Remove(templates[i]);
    }
   };
   return templates.Count;
  }

  /// <summary>
  /// 导入价格本模板功能权限
  /// </summary>
  /// <param name="templates"></param>
  /// <returns></returns>
  private int ImportPriceFunctionAuth(IList<TemplateDTO> templates)
  {
   // Same rule as the base-record filter: blank MenuCode kept, otherwise Add on MenuCode required.
   var funcAut = ServiceFactory.getService() as IHoldFunctionAuthService;
   var currentUser = (ServiceFactory.getService() as IUserService).GetCurrentUser();
   for (var i = templates.Count - 1; i >= 0; i--)
   {
    var have = false;
    if (!string.IsNullOrWhiteSpace(templates[i].MenuCode))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), templates[i].MenuCode, "Add");
     if (!have) templates.Remove(templates[i]);
    }
   };
   return templates.Count;
  }

  /// <summary>
  /// 导入期初余额模板功能权限
  /// </summary>
  /// <param name="templates"></param>
  /// <returns></returns>
  private int ImportBeginningFunctionAuth(IList<TemplateDTO> templates)
  {
   // Opening-balance templates need AddAndUpdate, except the four fixed-asset names, which need
   // Add on AM1020.
   var funcAut = ServiceFactory.getService() as IHoldFunctionAuthService;
   var currentUser = (ServiceFactory.getService() as IUserService).GetCurrentUser();
   for (var i = templates.Count - 1; i >= 0; i--)
   {
    var have = false;
    //固定资产清理单、固定资产折旧单、固定资产减少单、固定资产变更单
    if (templates[i].Name.Equals("AMAssetBeginningVoucherDepr") || templates[i].Name.Equals("AMAssetBeginningVoucherAmor")
     || templates[i].Name.Equals("AMAssetBeginningVoucherMC") || templates[i].Name.Equals("AMAssetBeginningVoucherSim"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "AM1020",
      "Add");
    }
    //科目期初余额
    else if (templates[i].Name.Equals("AccountAuxPeriodBeginDetail")
     || templates[i].Name.Equals("AccountAuxPeriodBegin")
     || templates[i].Name.Equals("AccountPeriodBegin"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "SYS09102", "AddAndUpdate");
    }
    //期初在途单据
    else if (templates[i].Name.Equals("PeriodBeginNoArrival"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "SYS0914", "AddAndUpdate");
    }
    //期初应收应付余额
    else if (templates[i].Name.Equals("ArapOriginalAmount"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "SYS0912", "AddAndUpdate");
    }
    //现金流量期初余额
    else if (templates[i].Name.Equals("CashFlowPeriodBegin"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "SYS09104", "AddAndUpdate");
    }
    //出纳和账户期初余额
    else if (templates[i].Name.Equals("cashAccountPeriodBeginning"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "SYS0913", "AddAndUpdate");
    }
    //起始库存
    else if (templates[i].Name.Equals("PeriodStartOfStock"))
    {
     have = funcAut.IsHasAuth(currentUser.ID.ToString(), "SYS0911", "AddAndUpdate");
    }
    else
    {
     // Any other name uses its voucher type code, and a name without one is kept.
     var voucherType = GetVoucherTypeByVoucherName(templates[i].Name);
     if (!string.IsNullOrEmpty(voucherType))
      have = funcAut.IsHasAuth(currentUser.ID.ToString(), voucherType, "AddAndUpdate");
     else have = true;
    }
    if (!have)
     templates.Remove(templates[i]);
   };
   return templates.Count;
  }

  /// <summary>
  /// 导入打印模板功能权限
  /// </summary>
  /// <param name="tempImport"></param>
  /// <param name="privilegeName"></param>
  /// <returns></returns>
  private int ImportTempFunctionAuth(DataTable tempImport, string privilegeName)
  {
   // Fetches the privilege rows for all print-template menu codes in one call, then removes every
   // row the user cannot use.
   var funcAut = ServiceFactory.getService() as IHoldFunctionAuthService;
   var currentUser = (ServiceFactory.getService() as IUserService).GetCurrentUser();
   IList<string> menuCodes = new List<string>();
   foreach (DataRow row in tempImport.Rows)
   {
    var code = row["code"].ToString().ToUpper();
    // The four AM1020xx disposal codes are checked as AM1020; for example AM102030 requests
    // AM1020.
    if (code.ToString().ToUpper() == "AM102010" || code.ToString().ToUpper() == "AM102020" || code.ToString().ToUpper() == "AM102030" || code.ToString().ToUpper() == "AM102040")
    {
     code = "AM1020";
    }
    menuCodes.Add(code);
   }
   //取出所有相关菜单编码及打印模板下的权限功能数据
   var funcAutTab = funcAut.GetFunctionAuthInfo(currentUser.ID.ToString(), menuCodes);
   // Rows are visited from the end so that RemoveAt does not shift the rows not yet checked.
   for (var i = tempImport.Rows.Count - 1; i >= 0; i--)
   {
    //校验User是否拥有菜单编码下的指定权限进行校验
    var authMenuCode = string.Empty;
    //固定资产处置单，转换成固定资产单据查权限
    if (tempImport.Rows[i]["code"].ToString() == "AM102010" || tempImport.Rows[i]["code"].ToString() == "AM102020" || tempImport.Rows[i]["code"].ToString() == "AM102030" || tempImport.Rows[i]["code"].ToString() == "AM102040")
    {
     authMenuCode = "AM1020";
    }
    else
    {
     authMenuCode = tempImport.Rows[i]["code"].ToString();
    }
    //先查是否有打印模板的功能权限
    var authorities = funcAutTab.DataTable.Select(" menucode='" + authMenuCode + "' and privilegeName='PrintTemplateSetting'");
    //如果过滤不到权限功能编码，代表此模板没有给菜单赋予对应的打印模板功能权限;则此时校验是否授予了读取权限;若没授予，则无法查看
    if (authorities.Length == 0)
    {
     //再查没有授予打印模板权限，但授予了读取权限
     if (funcAutTab.DataTable.Select(" menucode='" + authMenuCode + "' and privilegeName='read' and AuthState=1 ").Length == 0)
     {
      tempImport.Rows.RemoveAt(i);
     }
    }
    else
    {
     //如果权限不等于1，则代表没有读取权限
     if (authorities[0]["AuthState"] != null && authorities[0]["AuthState"].ToString() != "1")
      tempImport.Rows.RemoveAt(i);
    }
   };
   return tempImport.Rows.Count;
  }

  /// <summary>
  ///根据VoucherTypeDTO获取业务类型
  /// </summary>
  private string GetVoucherTypeByVoucherName(string voucherName)
  {
   // Returns the Code of the first VoucherTypeDTO with that VoucherName, or an empty string when
   // there is none.
   var service = ServiceFactory.getService() as IVoucherTypeService;
   int count = 0;
   // Null becomes an empty name and each single quote is doubled inside the filter literal; for
   // example O'Neil becomes 'O''Neil'.
   var dto = service.FindFirst(out count, new VoucherTypeDTO(), " VoucherName='" + (voucherName ?? string.Empty).Replace("'", "''") + "'", 0) as VoucherTypeDTO;
   if (dto != null && dto.Code != null)
   {
    return dto.Code;
   }
   return string.Empty;
  }

  /// <summary>
  /// Appends one template per user-defined article from GetNewArticleDict, with DisposalType 6 and
  /// the article ID as VoucherInfoID.
  /// </summary>
  private void AddArticleDict(ref IList<TemplateDTO> templates)
  {
   var iIOService = ServiceFactory.getService() as IUserDefineArticleIOService;
   var newAticleDicts = iIOService.GetNewArticleDict();
   if (newAticleDicts != null && newAticleDicts.Count > 0)
   {
    foreach (var dto in newAticleDicts)
    {
     var template = new TemplateDTO();
     template.VoucherInfoID = dto.ID.ToString();
     template.Name = dto.Name;
     template.Title = dto.Title;
     template.DisposalType = 6;
     templates.Add(template);
    }
   }
  }

  /// <summary>
  /// Appends the user-added enums and the free-item enums as templates with DisposalType 4.
  /// </summary>
  private void AddEnum(ref IList<TemplateDTO> templates)
  {
   //枚举档案导入，启动不在小集团的添加枚举，也不在小集团的自由项枚举导入模板中
   //1、启动不在小集团的添加枚举
   var enumService = ServiceFactory.getService() as IEnumService;
   var addDt = enumService.GetUserAddEnumList();
   if (addDt != null && addDt.Rows.Count > 0)
   {
    foreach (DataRow row in addDt.Rows)
    {
     var dto = new TemplateDTO();
     dto.VoucherInfoID = row["ID"].ToString();
     dto.Name = row["Name"].ToString();
     dto.Title = row["Title"].ToString();
     dto.DisposalType = 4;
     templates.Add(dto);
    }
   }
   //2、小集团自由项枚举
   var freeItemDt = enumService.GetFreeItemEnumList();
   if (freeItemDt != null && freeItemDt.Rows.Count > 0)
   {
    foreach (DataRow row in freeItemDt.Rows)
    {
     var dto = new TemplateDTO();
     dto.VoucherInfoID = row["ID"].ToString();
     dto.Name = row["Name"].ToString();
     dto.Title = row["Title"].ToString();
     dto.DisposalType = 4;
     templates.Add(dto);
    }
   }

   //3、为避免枚举档案的Voucher实体与业务单据类型重复名，在前台缓存的类型名前加字符串“EnumRecord_”做前缀处理。
   for (var i = 0; i < templates.Count; i++)
   {
    templates[i].Name = "EnumRecord_" + templates[i].Name;
   }
  }

  /// <summary>
  /// Sets up each request. It takes the function lock, saves posted files, works out group and
  /// groupurl, checks the session and then either loads the grid or resets the result cache.
  /// </summary>
  protected void Page_Load(object sender, EventArgs e)
  {
   PerformanceTracing.StartTracing(HttpContext.Current);
   InitAjax();
   var mutex = ServiceFactory.getService() as IMutex;
   try
   {
    // Logging out first clears any earlier SYS9102 registration for this URL, so the registration
    // that follows can take its place.
    mutex.LogoutFunction(Request.RawUrl, "SYS9102");
    mutex.RegisterFunction(Request.RawUrl, "SYS9102");
    path = Request.MapPath("~") + @"\Templates";
    // Posted files are stored only when a timestamp query value is present, each under the name
    // timestamp_filename.
    if (Context.Request.Files.Count > 0)
    {
     var files = Context.Request.Files;
     var timestamp = HttpGetter.GetString("timestamp");
     if (!string.IsNullOrWhiteSpace(timestamp))
     {
      for (var i = 0; i < files.Count; i++)
      {
       var file = files[i];
       var fileName = file.FileName;
       var str = TPlusFileHelper.Upload(UploadParam.BuildUploadParam(timestamp + "_" + fileName, file.InputStream,
        UploadPosition.UserTempUrl, UniquePathType.BillCode));
       inputFiles.Add(str);
      }
     }
    }

    // A missing or empty group falls back to BaseRecord.
    group = HttpGetter.GetString("group");
    if (String.IsNullOrEmpty(group))
    {
     group = "BaseRecord";
    }

    groupurl = Request.Path;

    // Every query key except group is appended with ? before the first and & before the others, so
    // the radios can navigate to a different group; a null key is appended too.
    foreach (var key in Request.QueryString.AllKeys)
    {
     if (key is null || !key.Equals("group", StringComparison.CurrentCultureIgnoreCase))
     {
      if (groupurl.IndexOf("?") == -1)
      {
       groupurl += "?";
      }
      else
      {
       groupurl += "&";
      }
      groupurl += key + "=" + HttpGetter.GetString(key);
     }
    }
    // The session check runs after this setup, and a SessionException it throws is handled by the
    // general catch below.
    listGroup = dts.GetTemplateGroup() as List<TemplateGroupDTO>;
    Response.Expires = -1;
    if (
     !(TPContext.Current.User as UserInfo).IsLogin)
     throw new SessionException();

    // The first request clears the previous import logs and result file name and loads the grid. A
    // postback resets the result cache to loading... and sets hasUploadFile=1 on the client.
    if (!IsPostBack)
    {
     RemoveCache(cacheNameKey, "OperateLogs", false);
     RemoveCache(cacheNameKey, "FileName", false);
     ButtCancel.Attributes["onclick"] = "CancelWin();return false;window.close();return false;";
     LoadData();
    }
    else
    {
     RemoveCache(_cacheDataKey, false);
     SetCache(_cacheDataKey, _cacheDataKey, @"loading...", false);
     ClientScript.RegisterStartupScript(GetType(), "UploadStatus", "hasUploadFile=1;", true);
    }

    MenuCode = "SYS9102";
    RequestUrl = Request.RawUrl;

    var script = @"if(document.getElementById('dataload').style.display == 'block')document.getElementById('dataload').style.display = 'none';";
    ClientScript.RegisterStartupScript(GetType(), "dataload", script, true);
   }
   catch (MutexException me)
   {
    var msg = me.MutexMessage;
    ClientScript.RegisterStartupScript(GetType(), "MutexError_js",
     "if(document.getElementById('dataload').style.display == 'block')document.getElementById('dataload').style.display = 'none';" +
     "Talert('" + msg + "');clickok = function (){ frameElement.modalDialog.modal('hide');}", true);

   }
   catch (Exception ex)
   {
    ClientScript.RegisterStartupScript(GetType(), "MutexError_js",
     "if(document.getElementById('dataload').style.display == 'block')document.getElementById('dataload').style.display = 'none';", true);
    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page);
   }
  }

  private void InitAjax()
  {
   try
   {
    Utility_RWS.RegisterTypeForAjax(typeof(SYSImportData));
   }
   catch (Exception e)
   {
    ExceptionHandlerFactory.GetExceptionHandler(e).Handle(Page);
   }
  }
  /// <summary>
  /// Releases the SYS9102 registration for the current request URL; any failure is ignored.
  /// </summary>
  [AjaxMethod]
  public void ClearMutex(string url)
  {
   try
   {
    var mutex = ServiceFactory.getService() as IMutex;
    mutex.LogoutFunction(Request.RawUrl, "SYS9102");
   }
   catch (Exception)
   { }
  }
  /// <summary>
  /// 获取要上传的信息
  /// </summary>
  /// <param name="items"></param>
  /// <returns></returns>
  private UpLoadCollection GetUpLoadInbfo(List<ImportDataGridItem> items)
  {
   // Pairs items[i] with Request.Files[i] by position, so the client must post one file per grid
   // item, in the same order.
   UpLoadCollection upLoadData = new UpLoadCollection();
   for (int i = 0; i < items.Count; i++)
   {
    HttpPostedFile file = Request.Files[i];
    string voucherName = items[i].Name;
    int disposalType = 1;
    string title = string.Empty;
    try
    {
     // If DisposalType cannot be converted, the page exception handler gets the error and the item
     // goes on with disposal type 1 and an empty title.
     disposalType = Convert.ToInt32(items[i].DisposalType);
     title = items[i].Title;
    }
    catch (Exception ex)
    {
     ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page); ;
    }
    UpLoadInfo upload = new UpLoadInfo(voucherName, disposalType, title);
    if (upload != null)
    {
     upload.FileName = file.FileName;
     upload.FUploadStream = file.InputStream;
    }
    upLoadData.Add(upload);
   }
   return upLoadData;
  }
  /// <summary>
  /// Starts from four ST codes and appends PU03 when the purchase-workflow option is "1", and SA04
  /// when the sales-workflow option is "1".
  /// </summary>
  private string GetRestartCostStr()
  {
   string voucherStrs = "ST1001,ST1002,ST1021,ST1022";
   IAccountOptionService aoSrv = ServiceFactory.getService() as IAccountOptionService;
   AccInformationDTO PUAcc = aoSrv.GetAccountInfo("PU", "PUWorkflow");
   AccInformationDTO SAAcc = aoSrv.GetAccountInfo("SA", "SAWorkflow");
   if (PUAcc != null && PUAcc.Value != null && PUAcc.Value == "1")
   {
    voucherStrs = voucherStrs + "PU03" + ",";
   }
   if (SAAcc != null && SAAcc.Value != null && SAAcc.Value == "1")
   {
    voucherStrs = voucherStrs + "SA04" + ",";
   }
   return voucherStrs;
  }
  /// <summary>
  /// 获取打印模板的信息
  /// </summary>
  /// <param name="items"></param>
  /// <returns></returns>
  private UpLoadCollection GetPrintUploadInfo(List<ImportDataGridItem> items)
  {
   // Only items with a non-blank UploadFilesValue are kept; that '|'-separated list of file names
   // is copied to Upfiles for ExecUpload.
   UpLoadCollection upLoadData = new UpLoadCollection();
   for (int i = 0; i < items.Count; i++)
   {
    string files = items[i].UploadFilesValue;
    if (string.IsNullOrWhiteSpace(files)) continue;
    string code = items[i].Name;
    int disposalType = 1;
    string title = string.Empty;
    try
    {
     disposalType = Convert.ToInt32(items[i].DisposalType);
     title = items[i].Title;
    }
    catch (Exception ex)
    {
     ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page); ;
    }

    UpLoadInfo upload = new UpLoadInfo(code, disposalType, title);
    upload.Upfiles = files;
    upLoadData.Add(upload);
   }
   return upLoadData;
  }
  /// <summary>
  /// 获取上传信息
  /// </summary>
  /// <returns></returns>
  [AjaxMethod]
  public string GetUploadResult()
  {
   // Polled by the client. It returns the final script once and then clears it, so later polls get
   // an empty string; loading... comes back unchanged.
   try
   {
    try
    {
     var currUser = TPContext.Current.User as UserInfo;
     var mutex = ServiceFactory.getService() as IMutex;
     // Refreshing the task time keeps the user's lock alive during a long run; a failure here does
     // not stop the poll.
     mutex.RefreshTaskTime(currUser.AccountNum, currUser.UserID, currUser.VersionType);
    }
    catch (Exception)
    {

    }
    var res = GetCache(_cacheDataKey, _cacheDataKey, false);
    if (res != null && res.ToString().ToLower() != "loading...")
    {
     RemoveCache(_cacheDataKey, false);
     return res.ToString();
    }
    return (res == null) ? string.Empty : res.ToString();
   }
   catch (Exception ex)
   {
    return ex.Message;
   }
  }

  /// <summary>
  /// 界面确定事件
  /// </summary>
  /// <param name="group">模板类型</param>
  /// <param name="items">Excel导入相关信息</param>
  /// <param name="RButtClear">导入错误停止处理|停止</param>
  /// <param name="btnVouClear">业务单据导入错误停止处理|停止</param>
  /// <param name="rbtnNewImport">业务单据新增导入</param>
  /// <param name="rbtnNewCode">生成新的业务编码</param>
  /// <param name="chkOverrideImport">价格本强制导入</param>
  /// <param name="CheckBoxStop">导入错误停止处理|停止</param>
  /// <returns></returns>
  [AjaxMethod]
  public PageEventContext ButtOk_Click(bool isTempNew, string group, List<ImportDataGridItem> items, bool RButtClear, bool btnVouClear, bool rbtnNewImport, bool rbtnNewCode
   , bool chkOverrideImport, bool CheckBoxStop, bool chkImportMsg)
  {
   // Code 0 means the run started, 998 means there was nothing to import (Data holds the message)
   // and 999 means an exception (Message holds its text).
   PageEventContext response = new PageEventContext();
   response.Code = "0";
   try
   {
    if (String.IsNullOrEmpty(group))
    {
     group = "BaseRecord";
    }

    // The background run reads these options from the controls, not from the arguments, so they
    // must be copied before it starts.
    this.RButtClear.Checked = RButtClear;
    this.btnVouClear.Checked = btnVouClear;
    this.rbtnNewImport.Checked = rbtnNewImport;
    this.rbtnNewCode.Checked = rbtnNewCode;
    this.chkOverrideImport.Checked = chkOverrideImport;
    this.CheckBoxStop.Checked = CheckBoxStop;
    this.chkImportMsg.Checked = chkImportMsg;

    var sessionID = TPContext.Current.User.SessionID;
    var context = HttpContext.Current;
    // ExecUpload restores the session ID, the HTTP context and the template mode from this array
    // on the worker thread.
    object[] args = new object[] { sessionID, context, isTempNew };
    var upLoadInfo = new UpLoadCollection();
    bool isPrint = false;
    if (group.Equals("PrintTemp", StringComparison.CurrentCultureIgnoreCase))
    {
     upLoadInfo = GetPrintUploadInfo(items);
     isPrint = true;
    }
    else
    {
     upLoadInfo = GetUpLoadInbfo(items);
     isPrint = false;
    }
    path = Request.MapPath("~") + @"\Templates";
    if (!Directory.Exists(path))
    {
     Directory.CreateDirectory(path);
    }
    if (upLoadInfo != null && upLoadInfo.Count > 0)
    {
     List<string> dict = new List<string>();
     UploadType uplodatype;
     // Only Excel imports are written to disk here; print templates keep an empty file list and
     // their names travel in Upfiles.
     if (isPrint == false)
     {
      dict = this.GenerateFile(upLoadInfo);
      uplodatype = UploadType.VoucherAndDOC;
     }
     else
     {
      uplodatype = UploadType.PrintTemplate;
     }

     // Locks are taken before the run starts, so a conflict surfaces as code 999 and nothing is
     // imported.
     RegisterMutex(upLoadInfo);
     // BeginInvoke runs ExecUpload on a thread-pool thread and returns at once; SetUploadResult
     // stores its result for GetUploadResult.
     new ExecUploadHandler(ExecUpload).BeginInvoke(dict, upLoadInfo, uplodatype, args, SetUploadResult, null);
    }
    else
    {
     response.Data = ResourceHelper.GetResourceValue("Account", "Account1177");
     response.Code = "998";
    }
   }
   catch (Exception ex)
   {
    response.Code = "999";
    response.Message = ex.Message;
   }
   return response;
  }
  /// <summary>
  /// 注册文件锁，记录已经加锁的文件bizCode
  /// </summary>
  /// <param name="upLoadInfo"></param>
  private void RegisterMutex(UpLoadCollection upLoadInfo)
  {
   try
   {
    // Collects the distinct biz codes of the uploaded titles into a table keyed by biz code with
    // the title as value, caches it and registers a task lock for each.
    var menuCodeBizCodeDict = (ServiceFactory.getService() as IDTS).GetMenuCodeNameFromTemplate();
    var bizCodeTb = new Hashtable();
    foreach (UpLoadInfo it in upLoadInfo)
    {
     if (menuCodeBizCodeDict.ContainsKey(it.Title) && !bizCodeTb.ContainsKey(menuCodeBizCodeDict[it.Title]))
      bizCodeTb.Add(menuCodeBizCodeDict[it.Title], it.Title);
    }

    base.SetCache(cacheNameMutexKey, "bizCodeTb", bizCodeTb, false);
    var mutex = ServiceFactory.getService() as IMutex;
    foreach (string key in bizCodeTb.Keys)
    {
     // The task key is the biz code followed by 01; for example X becomes X01, the same format
     // ClearMutexByBizCode releases.
     mutex.RegisterFunctionByTask(string.Empty, string.Format("{0}{1}", key, "01"), bizCodeTb[key] as string);
    }
   }
   catch (MutexException mex)
   {
    // The mutex message is rethrown as a plain exception, which ButtOk_Click reports with code
    // 999.
    throw new Exception(mex.MutexMessage);
   }
  }
  /// <summary>
  /// 根据指定的bizCode清除缓存中的任务锁
  /// </summary>
  /// <param name="bizCodeTb"></param>
  private void ClearMutexByBizCode(Hashtable bizCodeTb)
  {
   // Releases each cached biz-code lock using the same code-plus-01 key; a null or empty table
   // does nothing.
   if (bizCodeTb == null || bizCodeTb.Count == 0) return;
   var mutex = ServiceFactory.getService() as IMutex;
   foreach (string key in bizCodeTb.Keys)
   {
    mutex.ClearMutex(bizCodeTb[key] as string, string.Format("{0}{1}", key, "01"));
   }
  }
  /// <summary>
  /// 执行账户上传的代理
  /// </summary>
  /// <param name="fileList"></param>
  /// <param name="upLoads"></param>
  /// <param name="uploadType"></param>
  /// <param name="args"></param>
  /// <returns></returns>
  private delegate string ExecUploadHandler(List<string> fileList, UpLoadCollection upLoads, UploadType uploadType, object[] args);

  /// <summary>
  /// Worker-thread body of an import. It returns the client script that SetUploadResult caches, and
  /// any exception in the body becomes an alert script with its message.
  /// </summary>
  private string ExecUpload(List<string> fileList, UpLoadCollection upLoads, UploadType uploadType, object[] args)
  {
   var flags = new List<bool>();  // 是否导入失败
   var files = new ArrayList();      //返回的文件名
   var list = new List<OperateLogs>();  //显示的导入日志
   var isNewTemp = false;
   // Without the copied call-context value and HttpContext, the services and the cache would not
   // reach the user's session on this thread.
   if (args.Length == 3)
   {
    System.Runtime.Remoting.Messaging.CallContext.SetData("c_u_i_d", args[0].ToString());
    HttpContext.Current = args[1] as HttpContext;
    isNewTemp = Convert.ToBoolean(args[2]);
   }
   var script = "top.window.Talert('导入成功！',5);clickok={};";
   try
   {
    // Marks the run as in progress so that polls see loading... until SetUploadResult writes the
    // final script.
    base.SetCache(_cacheDataKey, _cacheDataKey, @"loading...", false);
    if (uploadType == UploadType.VoucherAndDOC)
    {
     // A non-empty script from AnalyseUploadFile means a single upload failed and is returned as
     // it is; otherwise CheckUploadFile decides.
     script = AnalyseUploadFile(fileList, upLoads, ref flags, ref files, ref list);
     if (string.IsNullOrEmpty(script))
     {
      script = CheckUploadFile(flags, files, list);
     }
    }
    else
    {
     List<string> tempFiles = new List<string>();
     foreach (UpLoadInfo upload in upLoads)
     {
      // Each non-blank name is looked up in the Templates folder; a missing file counts as a
      // failure, and an existing one is imported and then deleted.
      string[] strs = upload.Upfiles.Split(new char[] { '|' });
      int oldcnt = 0;
      int delCnt = 0;
      // This branch never sets a flag to true, so with any upload finish ends false and the log
      // dialog is shown.
      flags.Add(false);
      for (int i = 0; i < strs.Length; i++)
      {
       var str = strs[i].ToString();
       if (!string.IsNullOrWhiteSpace(str))
       {
        var fileName = path + @"\" + Path.GetFileName(str);
        string msg = string.Empty;
        if (File.Exists(fileName))
        {
         if (this.dts.ImportPrintTemplates(isNewTemp, str, upload.VoucherName, fileName, ref msg))
         {
          oldcnt++;
         }
         else
         {
          delCnt++;
          // The failure line is title, name after the first underscore, message; for example
          // 638_a.xml gives a.xml.
          tempFiles.Add(upload.Title + "," + str.Substring(str.IndexOf("_") + 1) + "," + msg);
         }
         if (File.Exists(fileName))
         {
          File.Delete(fileName);
         }
        }
        else
        {
         delCnt++;
        }
       }
      }
      var log = new OperateLogs();
      log.Title = "打印模板导入";
      log.SucceedCount = oldcnt;
      log.FailCount = delCnt;
      list.Add(log);
     }
     var finish = true;

     foreach (var flagResult in flags)
     {
      if (!flagResult)
      {
       finish = flagResult;
      }
     }

     if (files.Count > 0 || !finish)
     {
      if (tempFiles.Count > 0)
      {
       // Failures go to an Excel list named with the current ticks, whose name is cached for the
       // log dialog.
       string tempName = DateTime.Now.Ticks.ToString() + "_导入失败清单.xlsx";
       var tempPath = path + @"\" + tempName;
       dts.GenerateErrExcel(tempPath, tempFiles);
       SetCache(cacheNameKey, "FileName", tempName, false);
      }

      SetCache(cacheNameKey, "OperateLogs", list, false);
      script = "try{if(top.window.befload)top.window.befload.style.display='none';window.showModalDialog('SM/DTS/ImportOperateLog.aspx',self,'dialogWidth:540px; dialogHeight:410px;status:no;help:no;center:yes ',function (val) { if (val) { }});}catch(e){top.window.Talert('" +
       ResourceHelper.GetResourceValue("Account", "Account1453") + "',5);}";
      // Reloads the grid and records a successful business operation log entry for SYS9102.
      LoadData();
      oprtLog.AddLog(BringType.Business, "SYS", "SYS9102", ResourceHelper.GetResourceValue("Account", "Account1139"), Status.Success, "", "");
     }
     else
     {
      script = "if(top.window.befload)top.window.befload.style.display='none';";
     }
    }
   }
   catch (Exception ex)
   {
    script = "top.window.Talert('" + ex.Message + "',5);clickok={};";
   }
   return script;
  }
  /// <summary>
  /// 生成文件
  /// </summary>
  /// <param name="upLoads"></param>
  /// <returns></returns>
  private List<string> GenerateFile(UpLoadCollection upLoads)
  {
   // Saves each upload's stream with a time-stamped name and returns the saved paths in upload
   // order, which AnalyseUploadFile relies on.
   var files = new List<string>();
   foreach (UpLoadInfo upload in upLoads)
   {
    var fileName = upload.FileName;
    try
    {
     // If the name is rejected, an alert script is registered and an empty list is returned,
     // dropping any paths already collected.
     fileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(fileName);
    }
    catch (Exception ex)
    {

     ClientScript.RegisterStartupScript(GetType(), "filetypeerror_js",
      "if(document.getElementById('dataload').style.display == 'block')document.getElementById('dataload').style.display = 'none';Talert('" +
      ex.Message + "');clickok = function (){ frameElement.modalDialog.modal('hide');}", true);
     return new List<string>();
    }

    if (!String.IsNullOrEmpty(fileName))
    {
     var path = string.Empty;
     // Tries the upload up to 10 times, sleeping 1 s after each attempt whose returned path does
     // not exist; after 10 misses the last path is added anyway.
     for (var j = 10; j > 0; j--)
     {
      path =
        Ufida.T.EAP.Utils.FileHelper.TPlusFileHelper.Upload(
          UploadParam.BuildUploadParamWithTimeSpan(fileName, upload.FUploadStream, UploadPosition.UserTempUrl));
      if (File.Exists(path))
      {
       break;
      }
      //等待1秒
      System.Threading.Thread.Sleep(1000);
     }
     files.Add(path);
    }
   }
   return files;
  }
  /// <summary>
  /// 分析上传文件
  /// </summary>
  /// <param name="fileList"></param>
  /// <param name="upLoads"></param>
  /// <param name="flags"></param>
  /// <param name="files"></param>
  /// <param name="list"></param>
  private string AnalyseUploadFile(List<string> fileList, UpLoadCollection upLoads, ref List<bool> flags, ref ArrayList files, ref List<OperateLogs> list)
  {
   // Imports each upload in turn, adding one flag, its logs and any failure file per upload; it
   // returns a script only when a single upload fails.
   int i = 0;
   foreach (UpLoadInfo upload in upLoads)
   {
    var fileName = upload.FileName;
    var voucherName = upload.VoucherName;
    var uPath = path + "\\" + DateTime.Now.Ticks.ToString() + "_" + fileName;
    // The file used is the one GenerateFile saved at the same position as this upload.
    uPath = fileList[i];
    i++;
    // These values were copied from the client by ButtOk_Click.
    bool RButtClear = this.RButtClear.Checked;
    bool btnVouClear = this.btnVouClear.Checked;
    bool rbtnNewImport = this.rbtnNewImport.Checked;
    bool rbtnNewCode = this.rbtnNewCode.Checked;
    // The flag stays false unless this is the only upload and it fails.
    flags.Add(false);
    string title = string.Empty;
    try
    {
     ImportExportService srv = new ImportExportService();
     // recordType comes from the voucher name and type from DisposalType; the two branches below
     // depend on different ones.
     VoucherType recordType = srv.GetRecordType(voucherName);
     VoucherType type = TypeTransfer.GetTypebyNum(upload.DisposalType);
     DateTime dt = DateTime.Now;

     //布局一
     if (voucherName == "Inventory" || voucherName == "Partner" || voucherName == "CustomerInventoryPrice" || voucherName == "InventoryPrice")
     {
      bool overridePriceImport = false;
      if (voucherName == "CustomerInventoryPrice" || voucherName == "InventoryPrice")
      {
       overridePriceImport = this.chkOverrideImport.Checked;
      }
      var eIService = ImportExportFactory.GetImportExportService(recordType, voucherName);
      var voucher = srv.GetDetaMeta(voucherName, recordType);
      if (voucher != null)
      {
       var titleValue = voucher.GetFieldValue("Title");
       if (titleValue != null)
        title = titleValue.ToString();
      }
      Dictionary<string, Dictionary<string, object>> dict = new Dictionary<string, Dictionary<string, object>>();
      Dictionary<string, Dictionary<string, object>> dict2 = new Dictionary<string, Dictionary<string, object>>();
      Dictionary<string, string> tempTableDic = new Dictionary<string, string>();
      Dictionary<string, string> tempTableDic2 = new Dictionary<string, string>();
      Dictionary<string, string> diccCtTt = new Dictionary<string, string>();
      Dictionary<string, string> diccCtTt2 = new Dictionary<string, string>();
      Dictionary<string, List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> sqlBulkCopyColumnMappingsForFirstTableLayer = new Dictionary<string, List<System.Data.SqlClient.SqlBulkCopyColumnMapping>>();
      Dictionary<string, List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> sqlBulkCopyColumnMappingsForSecondTableLayer = new Dictionary<string, List<System.Data.SqlClient.SqlBulkCopyColumnMapping>>();
      OperateLogs operateLogs = null;
      try
      {
       diccCtTt = eIService.CreateTempTable(voucher, uPath, (int)recordType, out dict, out tempTableDic, out sqlBulkCopyColumnMappingsForFirstTableLayer);
       eIService.ExcelToTempTable(voucher, uPath, diccCtTt, sqlBulkCopyColumnMappingsForFirstTableLayer);
       bool importStopped = this.CheckBoxStop.Checked;
       BaseIOData basic = new BaseIOData();
       IImportExport iee = ServiceFactory.getService() as IImportExport;
       operateLogs = basic.GennerateLogsForFirtTableLayer(voucherName, diccCtTt);
       // The second layer and the import run only when the first layer has no failed rows for this
       // voucher; otherwise the failures are written from the first layer.
       if (iee.GetImportFailedCount(diccCtTt[voucherName]) == 0)
       {
        diccCtTt2 = eIService.CreateSecondLayerTempTable(voucher, uPath, (int)recordType, out dict2, out tempTableDic2, out sqlBulkCopyColumnMappingsForSecondTableLayer);
        eIService.TempTableToSecondLayerTempTable(voucher, diccCtTt, diccCtTt2, voucherName, voucherName, sqlBulkCopyColumnMappingsForFirstTableLayer, sqlBulkCopyColumnMappingsForSecondTableLayer);
        // The price import overwrites existing records only when the override box was checked.
        if ((voucherName == "CustomerInventoryPrice" || voucherName == "InventoryPrice") && overridePriceImport == true)
        {
         operateLogs = basic.ImportDataWithOverRecords(voucherName, diccCtTt2, dict2, tempTableDic2, RButtClear, importStopped, false);
        }
        else
        {
         operateLogs = basic.ImportData(voucherName, diccCtTt2, dict2, tempTableDic2, RButtClear, importStopped, false);
        }
        fileName = eIService.GenerateFailLogNew(diccCtTt2, recordType, voucher, operateLogs);
       }
       else
       {
        fileName = eIService.GenerateFailLogForVarcharTempTable(diccCtTt, recordType, voucher, operateLogs);
       }
       if (File.Exists(uPath))
       {
        File.Delete(uPath);
       }
      }
      catch (BusinessException bEx)
      {
       // A business exception carries its OperatingValue as the message.
       throw new Exception(bEx.OperatingValue);
      }
      catch (Exception innerEx)
      {
       // A template-mismatch message gets the voucher title in front; an inner templateerror:
       // becomes the price-template resource message.
       if (innerEx.Message.Contains("模板不正确:"))
        throw new Exception(((voucher as VoucherInfo).Title) + innerEx.Message);
       if (innerEx.InnerException != null && innerEx.InnerException.Message.Contains("templateerror:"))
        throw new Exception(ResourceHelper.GetResourceValue("AA", "AA_CustomerInventoryPrice_TemplateError"));

       // Any other failure is reported with the Account1070 format; the two price names use fixed
       // titles and the rest use the voucher title.
       string title2 = string.Empty;
       if (voucherName == "CustomerInventoryPrice")
       {
        title2 = "客户价格本";
       }
       else if (voucherName == "InventoryPrice")
        title2 = "存货价格本";
       else
        title2 = (voucher as VoucherInfo).Title;

       throw new Exception(string.Format(ResourceHelper.GetResourceValue("Account", "Account1070"), title2));
      }
      finally
      {
       // Temporary tables are dropped whether or not the import succeeded, but only the layers
       // that were created.
       if (diccCtTt.Count != 0) eIService.DropTempTable(diccCtTt);
       if (diccCtTt2.Count != 0) eIService.DropTempTable(diccCtTt2);
      }
      if (operateLogs != null)
      {
       operateLogs.Title = title;
       list.Add(operateLogs);
       // A log with entries means failed rows, so its failure file is added for zipping.
       if (operateLogs.Count > 0)
       {
        files.Add(fileName);
       }
      }
     }
     else
     {
      //Import-Excel中读取Excel数据，并封装至HeadList和SubList中
      var voucher = srv.GetDetaMeta(voucherName, type);
      if (voucher != null)
      {
       var titleValue = voucher.GetFieldValue("Title");
       if (titleValue != null)
        title = titleValue.ToString();
      }
      var eIService = ImportExportFactory.GetImportExportService(type, voucherName);
      // The returned list holds the DTOs and ends with the error log, which is why the
      // business-voucher loop stops one short.
      var value = eIService.TransferExcelToDTOS(voucher, uPath, RButtClear, type);
      logSrv.Warn("导入1");
      if (File.Exists(uPath))
      {
       logSrv.Warn("导入2");
       try
       {
        File.Delete(uPath);
       }
       catch (Exception dtoEx)
       {
        logSrv.Warn(dtoEx.Message + dtoEx.StackTrace);
       }
      }
      logSrv.Warn("导入3");
      //导入停止标示
      bool importStopped = this.CheckBoxStop.Checked;
      //Import-Excel结束

      //Import-TPlus开始
      var errLog = (OperateLogs)value[value.Count - 1];

      //部门存货价格本、供应商存货价格本、客户分类价格本、仓库存货价格本需要特别处理，组装unit_barcode
      if (voucherName == "DepartmentInventoryPrice" || voucherName == "VendorInventoryPrice"
       || voucherName == "PartnerClassPrice" || voucherName == "StoreInventoryPrice" || voucherName == "InventoryCountLevelPrice")
      {
       // These five price names get the inventory unit barcode dictionary on every DTO.
       var invBrcodes = (ServiceFactory.getService() as IPriceStrategyService).GetInventotyUnitBarCodeDic();
       for (int p = 0; p < value.Count; p++)
       {
        if (value[p] is Ufida.T.EAP.Domains.DTO)
         (value[p] as Ufida.T.EAP.Domains.DTO).SetFieldValue("InventotyUnitBarCode", invBrcodes);
       }
      }

      //只有出入库单
      if (value.Count > 1)
      {
       if (value[0] != null && voucherName == "DocImportExport")
       {
        ((Ufida.T.EAP.Domains.DTO)value[0]).SetFieldValue("IsNewInsert", rbtnNewImport);
       }
      }
      //添加“fromwhere":"fromimport"字段
      if (voucherName.ToLower() == "warehouse")
      {
       for (int p = 0; p < value.Count; p++)
       {
        if (value[p] is Ufida.T.EAP.Domains.DTO)
         (value[p] as Ufida.T.EAP.Domains.DTO).SetFieldValue("fromwhere", "fromimport");
       }
      }


      //业务类型
      if (recordType == VoucherType.BizVoucher)
      {
       bool IsSendMsg = this.chkImportMsg.Checked;
       for (var j = 0; j < value.Count - 1; j++)
       {
        //业务单据导入时是否自动生成业务单据编号
        (value[j] as Ufida.T.EAP.Domains.DTO).SetFieldValue("IsAutoNewCode", rbtnNewCode);
        (value[j] as Ufida.T.EAP.Domains.DTO).SetFieldValue("IsClear", btnVouClear);
        (value[j] as Ufida.T.EAP.Domains.DTO).SetFieldValue("IsNewInsert", false);
        (value[j] as Ufida.T.EAP.Domains.DTO).SetFieldValue("IsSendMsg", IsSendMsg);
       }
      }
      //执行数据导入的方法，并获取导入日志
      var operateLogs = InsertData(voucher, voucherName, value, importStopped);
      //单据导入成功后，对固定物料单生效
      if (voucherName == "BOM")
      {
       // BOM versions are updated after the import, and locations are enabled with the time
       // captured before it.
       eIService.UpdateBomForImportedVersion(value);
      }
      //导入成功后设置货位的启用状态和启用时间（设置为当前系统日期）
      if (voucherName == "InvLocation")
      {
       eIService.UpdateInventoryLocation(dt);
      }
      //Import-TPlus结束
      OperateLogs oLogs = new OperateLogs();
      // For Voucher types, ParseOperateLog may spread a whole-voucher failure over its child rows.
      if (type == VoucherType.Voucher)
      {
       var vInfo = voucher as VoucherInfo;
       oLogs = ParseOperateLog(vInfo, operateLogs);
      }
      else
      {
       oLogs = operateLogs;
      }
      if (oLogs != null)
      {
       oLogs.Title = title;
       list.Add(oLogs);
       if (oLogs.Count > 0)
       {
        var name = eIService.GenerateFailLog(oLogs, type, voucher);
        files.Add(name);
       }
      }
     }
     try
     {
      //导入后相关档案应立即更新：基础档案在导入后调用新单表同步接口来立即更新缓存
      var service = ServiceFactory.getService() as ISyncDataCommonService;
      // Enum imports refresh the two enum tables; every other import syncs by voucher name.
      if (type == VoucherType.ArchiveEnum)
      {
       service.NewSingleArchiveSyncTableAllSolution("Eap_EnumDTO");
       service.NewSingleArchiveSyncTableAllSolution("Eap_EnumItemDTO");
      }
      else
      {
       service.SyncDataForImport(voucherName);
      }
     }
     catch (Exception ex)
     {
      throw ex;
     }
    }
    catch (Exception exInUpload)
    {
     var errMsg = exInUpload.Message;
     // Quotes and line breaks are removed so the message can sit inside a JavaScript string
     // literal.
     errMsg = errMsg.Replace("'", "").Replace("\"", "").Replace("\r", "").Replace("\n", "");
     var js = "function AlertMsg(){ Talert('" + errMsg + "',5);clickok=function(){ }} document.getElementById(\"btnMsg\").click();";
     // With one upload, the flag turns true, an empty log is added and the grid reloads, and the
     // alert script is returned, ending the run.
     if (upLoads.Count == 1)
     {
      flags.RemoveAt(flags.Count - 1);
      flags.Add(true);
      OperateLogs log = new OperateLogs();
      log.VoucherName = voucherName;
      log.Title = title;
      list.Add(log);
     }
     else
     {
      //导入出现异常时，也要加入日志和文件中
      var errInfo = exInUpload.Message;
      OperateLogs log = new OperateLogs();
      log.VoucherName = voucherName;
      log.SucceedCount = 0;
      log.Title = title;
      list.Add(log);

      if (File.Exists(uPath))
      {
       File.Delete(uPath);
      }
      var errFile = title + ".txt";
      var errFileFullName = path + "\\" + DateTime.Now.Ticks.ToString() + "_" + errFile;
      using (var sw = new StreamWriter(errFileFullName))
      {
       sw.Write(errInfo);
       files.Add(errFileFullName);
      }
      continue;
     }
     LoadData();
     return js;
    }
   }
   // Reached when every upload has been processed; the empty return lets ExecUpload call
   // CheckUploadFile.
   VoucherHelper.Refresh();
   return string.Empty;
  }
  /// <summary>
  /// 校验上传文件
  /// </summary>
  /// <param name="flags"></param>
  /// <param name="files"></param>
  /// <param name="list"></param>
  private string CheckUploadFile(List<bool> flags, ArrayList files, List<OperateLogs> list)
  {
   // Every upload that reaches the end of AnalyseUploadFile leaves its flag false, so with any
   // upload the dialog branch is taken.
   var finish = true;

   foreach (var flagResult in flags)
   {
    if (!flagResult)
    {
     finish = flagResult;
    }
   }
   //存在失败文件或未完成的导入时，显示导入日志
   if (files.Count > 0 || !finish)
   {
    // Failure files are renamed and zipped into ticks_name.zip; the logs and zip name are cached
    // for the dialog, which calls Reload() when closed.
    string zipName = DateTime.Now.Ticks.ToString() + "_" + ResourceHelper.GetResourceValue("Account", "Account1178") + ".zip";
    var uPath = path + "\\" + zipName;
    BuildFileName(files, path, uPath);
    SetCache(cacheNameKey, "OperateLogs", list, false);
    SetCache(cacheNameKey, "FileName", zipName, false);
    var script = "try{if(top.window.befload)top.window.befload.style.display='none';window.showModalDialog('SM/DTS/ImportOperateLog.aspx',self,'dialogWidth:540px; dialogHeight:410px;status:no;help:no;center:yes ',function (val) {  Reload(); });}catch(e){top.window.Talert('" +
             ResourceHelper.GetResourceValue("Account", "Account1453") + "',5);}";
    LoadData();
    oprtLog.AddLog(BringType.Business, "SYS", "SYS9102", ResourceHelper.GetResourceValue("Account", "Account1139"), Status.Success, "", "");
    return script;
   }
   else
   {
    return @"if(top.window.befload)top.window.befload.style.display='none';";
   }
  }
  /// <summary>
  /// 执行完成后，设置缓存，等待js来取
  /// </summary>
  /// <param name="callBack"></param>
  private void SetUploadResult(IAsyncResult callBack)
  {
   // Callback of the background run. It caches the returned script and releases the biz-code locks
   // even when EndInvoke fails.
   try
   {
    // EndInvoke returns ExecUpload's script and rethrows any exception it let escape; in that case
    // the cached value is left as it was.
    var good = (((AsyncResult)callBack).AsyncDelegate as ExecUploadHandler).EndInvoke(callBack);
    callBack.AsyncWaitHandle.Close();
    base.SetCache(_cacheDataKey, _cacheDataKey, good, false);
    return;
   }
   catch (Exception ex)
   {
    logSrv.Error(ex.Message);
    logSrv.Error(ex.StackTrace);
    try
    {
     callBack.AsyncWaitHandle.Close();
    }
    catch (Exception eex)
    {
     logSrv.Error(eex.Message);
     logSrv.Error(eex.StackTrace);
    }
   }
   finally
   {
    // Lock release and removal of the importMutex entry are attempted in every case, and their
    // errors are ignored.
    try
    {
     var bizCodeTb = base.GetCache(cacheNameMutexKey, "bizCodeTb", false) as Hashtable;
     ClearMutexByBizCode(bizCodeTb);
     base.RemoveCache(cacheNameMutexKey, false);
    }
    catch { }
  }
  }
  /// <summary>
  /// 生成文件名（组成zip文件）
  /// </summary>
  /// <param name="files"></param>
  /// <param name="path"></param>
  /// <param name="fName"></param>
  /// <returns></returns>
  private void BuildFileName(ArrayList files, string path, string fName)
  {
   // Waits for the ImportReName lock, polling every 10 ms, so that only one run at a time renames
   // and zips files in the shared folder.
   var lockSrv = ServiceFactory.getService() as IGranuleLockService;
   var isWait = true;
   while (isWait)
   {
    var lockName = "ImportReName";
    string lockKey = null;
    var isLocked = lockSrv.IsLocked(lockName, ref lockKey);
    if (isLocked)
    {
     System.Threading.Thread.Sleep(10);
    }
    else
    {
     isWait = false;
     lockSrv.AddLock(lockName, lockKey);
     try
     {
      for (var i = 0; i < files.Count; i++)
      {
       var fileName = files[i].ToString();
       var fi = new FileInfo(fileName);
       // The name is cut after the first underscore, dropping the tick prefix; for example
       // 638_Inventory.xls becomes Inventory.xls and replaces any file of that name.
       var newName = path + @"\" + fi.Name.Substring(fi.Name.IndexOf("_") + 1);
       if (File.Exists(newName))
        File.Delete(newName);
       File.Move(fileName, newName);
       files[i] = newName;
      }
      //文件进行压缩
      if (files.Count > 0)
      {
       // The renamed files are zipped into fName and then deleted; the lock is released in the
       // finally block even if this fails.
       var zipUtil = new Zip.Utility.ZIPPER();
       //使用目录参数 FolderToZIP 
       zipUtil.FolderToZIP = path;
       //使用文件名列表形式 FileNamesToZIP 
       zipUtil.FileNamesToZIP = files;
       zipUtil.FileNameZipped = fName;
       zipUtil.ZipFiles();
       foreach (string strFile in files)
        if (File.Exists(strFile))
         File.Delete(strFile);
       zipUtil.Dispose();
      }
     }
     finally
     {
      lockSrv.ReleaseLock(lockName);
     }
    }
   }
  }

  /// <summary>
  /// 解析操作日志
  /// </summary>
  /// <param name="vInfo"></param>
  /// <param name="oLogs"></param>
  private OperateLogs ParseOperateLog(VoucherInfo vInfo, OperateLogs oLogs)
  {
   // One failed entry whose DTO has TableFrist set becomes one entry per child DTO of every table,
   // all with the same message; for example 3 child rows give 3 entries.
   if (oLogs.Count == 1)
   {
    var dto = oLogs[0].Dto;
    var tableFirstValue = dto.GetFieldValue("TableFrist");
    if (tableFirstValue != null && Convert.ToBoolean(tableFirstValue))
    {
     var log = new OperateLogs();
     log.SucceedCount = oLogs.SucceedCount;
     log.VoucherName = oLogs.VoucherName;
     foreach (TableInfo table in vInfo.Tables)
     {
      var dtos = dto.GetChildList(table.ParentFieldName);
      foreach (var d in dtos)
       log.Add(new FailLogDTO(oLogs[0].FailMsg, d));
     }
     return log;
    }
   }
   return oLogs;
  }
  /// <summary>
  /// 根据模板类型导入到数据库中
  /// </summary>
  /// <param name="metaData"></param>
  /// <param name="voucherName"></param>
  /// <param name="dtos"></param>
  /// <param name="isImportStopped"></param>
  private OperateLogs InsertData(Ufida.T.EAP.Domains.DTO metaData, string voucherName,
   IList dtos, bool isImportStopped)
  {
   // Overwriting is requested only when the group field is Price and the override box is checked.
   IDataTransfer iee = ImportExportFactory.GetImportExportService();
   var log = new OperateLogs();
   log.VoucherName = voucherName;
   bool isPriceExtend = false;
   if (group.Equals("Price", StringComparison.CurrentCultureIgnoreCase))
   {
    isPriceExtend = true;
   }
   if (isPriceExtend && chkOverrideImport.Checked)
   {
    log = iee.ImportData(metaData, voucherName, dtos, isImportStopped, true);
   }
   else
   {
    log = iee.ImportData(metaData, voucherName, dtos, isImportStopped);
   }

   return log;
  }

  /// <summary>
  /// ExecUpload runs the Excel path for VoucherAndDOC and the print-template path for any other
  /// value.
  /// </summary>
  protected enum UploadType
  {
   PrintTemplate = 1,
   VoucherAndDOC = 2
  }
 }
}
