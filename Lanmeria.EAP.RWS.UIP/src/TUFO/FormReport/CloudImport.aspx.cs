/*
 * Imports report templates into the form-report system, either from a cloud catalogue or from a
 * client-supplied Base64 payload, and serves stored template or report data back to client script.
 * On page setup the catalogue JSON is fetched into arrJson. BindIndustryType turns it into one
 * dropdown entry per industry type, and the selection method fills the grid with the matching
 * templates. Page_LoadComplete pushes script paths and page state into the markup. The Ajax
 * methods then download, unpack and persist a chosen package through the template and keyword
 * services, returning "1&" or "0&" followed by the new template id.
 */
namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
  using AjaxPro;
  using Lanmeria.EAP.RWS.Base;
  using Lanmeria.EAP.RWS.Base.Contexts;
  using Lanmeria.EAP.RWS.Base.Results;
  using Lanmeria.EAP.TSystem.Web.UI.WebControls;
  using Lanmeria.TP.EAP.Cloud.Interface;
  using Newtonsoft.Json;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Data;
  using System.Drawing;
  using System.IO;
  using System.Xml;
  using Ufida.T.EAP.Aop;
  using Ufida.T.EAP.DataStruct.Context;
  using Ufida.T.EAP.OSS.Interface;
  using Ufida.T.EAP.Print.Utils;
  using Ufida.T.EAP.Rest;
  using Ufida.T.EAP.UFWeb.UI;
  using Ufida.T.EAP.WebControls.Grid;
  using Ufida.T.SM.DBServerOperator.Util;
  using Ufida.T.SM.Interface;
  using Ufida.T.TUFO.FormReport.DTO;
  using Ufida.T.TUFO.FormReport.Interface;
  using Ufida.T.TUFO.FormReport.UIP;
  using Ufida.T.UIP.Base.ExceptionHandler;

  /// <summary>
  /// The AjaxNamespace attribute exposes every AjaxMethod of this class to client script under
  /// CloudImport, once InitAjax has registered the type.
  /// </summary>
  [AjaxNamespace("CloudImport")]
  public class CloudImport : FormReportControlerBase
  {
    /// <summary>
    /// Grid that lists the cloud templates of the selected industry; CurrentRowIndex -1 starts it
    /// with no current row, and ShowRowCheckBox lets the user tick rows to import.
    /// </summary>
    private readonly TongGrid templateList = new TongGrid
    { RowHeaderWidth = new Unit("35"), ID = "templateList", Width = new Unit("685px"), Height = new Unit("300px"), ActiveCellColor = ColorTranslator.FromHtml("LightSteelBlue"), RowHeaderVisible = false, CurrentRowIndex = -1, FillMargins = false, FrozenAlternatingCellStyleName = "frozenCellStyle", FrozenAlternatingRowStyleName = "frozenRowStyle", FrozenCellStyleName = "frozenCellStyle", FrozenRowStyleName = "frozenRowStyle", FrozenTotalCellStyleName = "frozenCellStyle", FrozenTotalRowStyleName = "frozenRowStyle", ShowRowCheckBox = true, BorderWidth = new Unit("0"), ReadOnly = false, StatusBarVisible = false };

    /// <summary>
    /// Red status label; the bind, selection and download steps write their failure or "no
    /// templates" messages here.
    /// </summary>
    private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblMsg
      = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblMsg", Text = "", ForeColor = ColorTranslator.FromHtml("Red") };
    
    /// <summary>
    /// Each service is resolved through ServiceFactory.getService() with an "as" cast, so a
    /// provider that does not implement the interface leaves the field null.
    /// </summary>
    private ITemplateInterface templateService = ServiceFactory.getService() as ITemplateInterface;

    private IToCommunityService tocommunityService = ServiceFactory.getService() as IToCommunityService;

    private IBuildInfo ibuildInfo = ServiceFactory.getService() as IBuildInfo;

    private IKeyWords keyWordsService = ServiceFactory.getService() as IKeyWords;

    /// <summary>
    /// These protected strings are written into page placeholders by Page_LoadComplete;
    /// templateTypeId comes from the TypeId query value in InitForm.
    /// </summary>
    protected string templateTypeId = string.Empty;
    protected string pageTitle = string.Empty;
    protected string opFlag = string.Empty;
    protected string cellName = PageCommon.GetCellName();
    protected string UpdateId = "0";

    /// <summary>
    /// Catalogue entries deserialized from the cloud JSON by BindIndustryType; the selection method
    /// reads the same list, so it must be filled first and stays empty when the fetch is skipped or
    /// fails.
    /// </summary>
    private ArrayList arrJson = new ArrayList();

    //js文件

    protected string importJsPath = string.Empty;

    protected string pageCommonJsPath = string.Empty;
    protected string windowbaseJsPath = string.Empty;
    protected string cloudImportJsPath = string.Empty;
    protected string billOneJsPath = string.Empty;
    protected string billOneHelperJsPath = string.Empty;
    protected string onload = string.Empty;

    /// <summary>
    /// Being static, it is shared by all instances and requests; HandleZip and IsInsideFolder use
    /// whatever value the most recent Page_Load stored.
    /// </summary>
    protected static string templeFileRoot = string.Empty;

    /// <summary>
    /// AutoPostBack makes a change of industry post the page back, which reruns Page_PreLoad and
    /// rebuilds the list and grid data.
    /// </summary>
    private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList drpIndustryType = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList { ID = "drpIndustryType", AutoPostBack = true };

    /// <summary>
    /// Order matters: BindIndustryType fills arrJson and selects the first industry before the
    /// selection method filters arrJson by that value and binds the grid.
    /// </summary>
    protected override void Page_PreLoad()
    {
      this.drpIndustryType.AddStyle("width: 200px;height:22px");
      this.BindIndustryType();
      this.AddControls(this.drpIndustryType);
      this.drpIndustryType_SelectedIndexChanged();
      base.AddControls(this.templateList);
      this.AddControls(this.lblMsg);
    }

    /// <summary>
    /// Each result replaces the page element with the given Id by the text computed during load;
    /// two Ids are literal expression strings that the markup uses as placeholder names.
    /// </summary>
    protected override void Page_LoadComplete(PageLoadContext context)
    {
      context.AddResults(new[] { new ReplaceTextResult { Id = "cellName", Text = this.cellName } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "onload", Text = this.onload } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "billOneJsPath", Text = this.billOneJsPath } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "billOneHelperJsPath", Text = this.billOneHelperJsPath } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "OperateTypeParaName", Text = this.OperateTypeParaName } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "base.CurrentOperatorType.ToString()", Text = base.CurrentOperatorType.ToString() } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "base.CurrentSubSys.ToString()", Text = base.CurrentSubSys.ToString() } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "windowbaseJsPath", Text = this.windowbaseJsPath } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "pageCommonJsPath", Text = this.pageCommonJsPath } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "importJsPath", Text = this.importJsPath } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "opFlag", Text = this.opFlag } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "templateTypeId", Text = this.templateTypeId } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "UpdateId", Text = this.UpdateId } });
      context.AddResults(new[] { new ReplaceTextResult { Id = "cloudImportJsPath", Text = this.cloudImportJsPath } });
      base.Page_LoadComplete(context);
    }

    /// <summary>
    /// Script paths, Ajax registration and the TypeId query value are set on every request, while
    /// grid columns are defined only on the first, non-postback load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      this.InitRelyJs();
      this.InitAjax();
      this.InitForm();
      this.lblMsg.Text = string.Empty;
      // Sets the shared templates folder to the Templates directory under the application root,
      // the folder where HandleZip writes and unpacks packages.
      templeFileRoot = this.Request.MapPath("~") + "\\Templates";
      if (!this.Page.IsPostBack)
      {
        // Columns are added only on the first load; a postback reuses them and only receives new
        // data.
        this.InitGrid();
      }
    }

    /// <summary>
    /// Picks script locations by browser kind; in the TUFOPrintHelper.IsTplusBrowser branch
    /// billOneJsPath, billOneHelperJsPath and onload keep their empty defaults, so their
    /// placeholders render empty.
    /// </summary>
    private void InitRelyJs()
    {
      if (TUFOPrintHelper.IsTplusBrowser())
      {
        this.importJsPath = "js/Import.js";
        this.pageCommonJsPath = "js/PageCommon.js";
        this.windowbaseJsPath = "js/windowbase.js";
        this.cloudImportJsPath = "js/migrateJs/CloudImport/CloudImport_New.js";
      }
      else
      {
        this.importJsPath = "FormReport_New/Import.js";
        this.pageCommonJsPath = "FormReport_New/PageCommon.js";
        this.windowbaseJsPath = "FormReport_New/windowbase.js";
        this.cloudImportJsPath = "FormReport_New/migrateJs/CloudImport/CloudImport_New.js";
        this.billOneJsPath = "js/BillOneHelper/BillOne.js";
        this.billOneHelperJsPath = "js/BillOneHelper/BillOneHelper.js";
        this.onload="FormReport_New/onloadJs/onload.js";
      }
    }

      /// <summary>
      /// Reads the target template type from the TypeId query parameter; HandleZip and
      /// ImportTemplate receive their own templateTypeId argument instead of this field.
      /// </summary>
      protected override void InitForm()
    {
      this.templateTypeId = HttpGetter.GetString("TypeId");
    }

      /// <summary>
      /// Registers this type with AjaxPro so the client can call its AjaxMethod members; a
      /// registration failure is passed to the platform exception handler for this page.
      /// </summary>
      private void InitAjax()
    {
      try
      {
        AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(CloudImport));
      }
      catch (Exception e)
      {
        ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this.Page);
      }
    }

    /// <summary>
    /// Builds the industry dropdown: fetches the catalogue JSON, deserializes it into arrJson, and
    /// adds one name/code row per distinct IndustryType, always selecting the first entry.
    /// </summary>
    private void BindIndustryType()
    {
      DataTable dt = new DataTable();
      DataColumn dc1 = new DataColumn("name", typeof(string));
      dt.Columns.Add(dc1);
      DataColumn dc2 = new DataColumn("code", typeof(string));
      dt.Columns.Add(dc2);

      var version = this.ibuildInfo.GetProductBuildInfo().ProductVersion;
      
      // The catalogue is fetched only when the product version string is longer than six
      // characters; otherwise arrJson stays empty and the dropdown and grid get no rows.
      if (!string.IsNullOrEmpty(version) && version.Length > 6)
      {
        version = version.Substring(0, 6);
        try
        {
          var OssBase = ServiceFactory.getService() as IOssBase;
          Stream stream = OssBase.GetObjByUri("https://cloud-templates.example/CWT/TUFO/TUFO_Files.json");
          StreamReader sr = new StreamReader(stream);
          String content = sr.ReadToEnd();
          // Each element of arrJson is later turned back into a string and deserialized again as
          // an IndustryTypeToTemplate, both here and in the selection method.
          this.arrJson = Newtonsoft.Json.JsonConvert.DeserializeObject<ArrayList>(content);
        }
        catch (Exception)
        {
          // Any failure in fetching or parsing the catalogue is reported only through the label,
          // and arrJson keeps its previous, normally empty, contents.
          this.lblMsg.Text = "您可能还未绑定云平台账号，请先登录或注册绑定！";
        }
      }
      var indutryTypes = new ArrayList();
      for (int i = 0; i < this.arrJson.Count; i++)
      {
        var row = dt.NewRow();
        var indutryType2Template = (IndustryTypeToTemplate)RestSerializerFactory.GetDefaultRestSerializer().DeSerialize(this.arrJson[i].ToString(), typeof(IndustryTypeToTemplate));
        // De-duplicates by IndustryType with a linear IndexOf, so the first entry's IndustryName
        // wins. For example, entries with types A, B, A give two rows: A with the first entry's
        // name, then B.
        if (indutryTypes.IndexOf(indutryType2Template.IndustryType) == -1)
        {
          indutryTypes.Add(indutryType2Template.IndustryType);
          row["code"] = indutryType2Template.IndustryType;
          row["name"] = indutryType2Template.IndustryName;
          dt.Rows.Add(row);
        }
      }

      var lsDataSource = new List<object>();
      foreach (DataRow dr in dt.Rows)
      {
        // Rows become al<string, object> items from code and name, matching the DataValueField
        // "code" and DataTextField "name" set below.
        lsDataSource.Add(new al<string, object>(dr["code"].ToString(), dr["name"]));
      }

      this.drpIndustryType.DataSource = lsDataSource;
      this.drpIndustryType.DataTextField = "name";
      this.drpIndustryType.DataValueField = "code";
      this.drpIndustryType.DataBind();
      this.drpIndustryType.SelectedIndex = 0;
    }

    /// <summary>
    /// Fills the grid's data source with the catalogue entries whose IndustryType equals the
    /// dropdown's selected value, and sets "no templates" on the label when none match.
    /// </summary>
    private void drpIndustryType_SelectedIndexChanged()
    {
      this.lblMsg.Text = string.Empty;
      DataTable dt = this.CreateTemplateTable();
      var code = this.drpIndustryType.SelectedValue;
      var version = this.ibuildInfo.GetProductBuildInfo().ProductVersion;

      for (int i = 0; i < this.arrJson.Count; i++)
      {
        var row = dt.NewRow();
        var indutryType2Template = (IndustryTypeToTemplate)RestSerializerFactory.GetDefaultRestSerializer().DeSerialize(this.arrJson[i].ToString(), typeof(IndustryTypeToTemplate));

        // Code is the selected dropdown value, so only templates of the chosen industry become
        // rows.
        if (code == indutryType2Template.IndustryType)
        {
          // DataId is the 1-based position in the whole arrJson list, not in the filtered rows;
          // matches at positions 0 and 3 get DataId "1" and "4".
          row["DataId"] = (i + 1).ToString();
          row["IndustryType"] = indutryType2Template.IndustryType;
          row["Code"] = indutryType2Template.Code;
          row["TemplateTypeCode"] = indutryType2Template.TemplateTypeCode;
          row["templateName"] = indutryType2Template.Name;
          row["module"] = indutryType2Template.Module;
          row["describe"] = indutryType2Template.Describe;
          // Joins MinVersion entries, each followed by a full-width comma; the cell starts as
          // DBNull, whose ToString() is empty, so ["a","b"] yields "a，b，".
          foreach (var version1 in indutryType2Template.MinVersion)
          {
            row["version"] = row["version"]?.ToString() + version1 + "，";
          }
          row["author"] = indutryType2Template.Author;
          row["Date"] = indutryType2Template.Date;
          row["fileName"] = indutryType2Template.FileName;
          dt.Rows.Add(row);
        }
      }
      // Reached with zero rows both when the catalogue is empty and when no entry matches the
      // selected industry.
      if (dt.Rows.Count == 0)
      {
        this.lblMsg.Text = "云端无模板！";
      }
      this.templateList.DataSource = dt;
    }

    /// <summary>
    /// Defines the grid columns; their Name values must equal the DataTable column names from
    /// CreateTemplateTable for the bound data to appear.
    /// </summary>
    private void InitGrid()
    {
      this.InitGrid(this.templateList);
    }

    private void InitGrid(TongGrid grid)
    {
      grid.Clear();
      grid.ShowRowCheckBox = true;
      grid.AllowPaging = false;
      grid.ColumnSizeable = true;
      grid.AllowCustomPaging = true;
      grid.RowHeaderVisible = true;
      grid.Height = 500;

      // Hidden check-box column bound to DataId, which links a ticked row back to its catalogue
      // position.
      var dataIdCol = new CheckBoxColumn("DataId", "DataId");
      dataIdCol.Title = "";
      dataIdCol.Width = new Unit(20);
      dataIdCol.Visible = false;
      grid.AddColumn(dataIdCol);

      var industryTypeCol = new TextBoxColumn { Title = "行业性质", Name = "IndustryType", Width = new Unit(20), Visible = false };
      grid.AddColumn(industryTypeCol);

      var codeCol = new TextBoxColumn { Title = "系统的报表编码", Name = "Code", Width = new Unit(20), Visible = false };
      grid.AddColumn(codeCol);
      var templateTypeCodeCol = new TextBoxColumn { Title = "报表编码", Name = "TemplateTypeCode", Width = new Unit(70), AllowEdit = false };
      templateTypeCodeCol.ReadOnly = true;
      grid.AddColumn(templateTypeCodeCol);

      var templateNameCol = new TextBoxColumn { Title = "报表名称", Name = "templateName", Width = new Unit(220), AllowEdit = false };
      templateNameCol.ReadOnly = true;
      grid.AddColumn(templateNameCol);

      var moduleCol = new TextBoxColumn { Title = "所属模块", Name = "module", Width = new Unit(70), AllowEdit = false };
      moduleCol.ReadOnly = true;
      grid.AddColumn(moduleCol);

      var describeCol = new TextBoxColumn { Title = "备注", Name = "describe", Width = new Unit(400), AllowEdit = false };
      describeCol.ReadOnly = true;
      grid.AddColumn(describeCol);

      var versionCol = new TextBoxColumn { Title = "适用版本", Name = "version", Width = new Unit(70), AllowEdit = false };
      versionCol.ReadOnly = true;
      versionCol.Visible = false;
      grid.AddColumn(versionCol);

      var authorCol = new TextBoxColumn { Title = "发布人", Name = "author", Width = new Unit(50), AllowEdit = false };
      authorCol.ReadOnly = true;
      authorCol.Visible = false;
      grid.AddColumn(authorCol);

      var dateCol = new TextBoxColumn { Title = "发布日期", Name = "Date", Width = new Unit(120), AllowEdit = false };
      dateCol.ReadOnly = true;
      dateCol.Visible = false;
      grid.AddColumn(dateCol);

      var fileNameCol = new TextBoxColumn { Title = "文件名称", Name = "fileName", Width = new Unit(150), AllowEdit = false };
      fileNameCol.ReadOnly = true;
      fileNameCol.Visible = false;
      grid.AddColumn(fileNameCol);
    }


    /// <summary>
    /// Builds the empty string-typed table that backs the grid, with one column per grid column
    /// defined in InitGrid(TongGrid).
    /// </summary>
    private DataTable CreateTemplateTable()
    {
      DataTable dtStructure = new DataTable();
      DataColumn dc1 = new DataColumn("DataId", typeof(string));
      dtStructure.Columns.Add(dc1);

      DataColumn dc2 = new DataColumn("IndustryType", typeof(string));
      dtStructure.Columns.Add(dc2);

      DataColumn dc3 = new DataColumn("Code", typeof(string));
      dtStructure.Columns.Add(dc3);

      DataColumn dc4 = new DataColumn("TemplateTypeCode", typeof(string));
      dtStructure.Columns.Add(dc4);
      DataColumn dc5 = new DataColumn("templateName", typeof(string));
      dtStructure.Columns.Add(dc5);
      DataColumn dc6 = new DataColumn("module", typeof(string));
      dtStructure.Columns.Add(dc6);
      DataColumn dc7 = new DataColumn("describe", typeof(string));
      dtStructure.Columns.Add(dc7);
      DataColumn dc8 = new DataColumn("version", typeof(string));
      dtStructure.Columns.Add(dc8);
      DataColumn dc9 = new DataColumn("author", typeof(string));
      dtStructure.Columns.Add(dc9);
      DataColumn dc10 = new DataColumn("Date", typeof(string));
      dtStructure.Columns.Add(dc10);
      DataColumn dc11 = new DataColumn("fileName", typeof(string));
      dtStructure.Columns.Add(dc11);

      return dtStructure;
    }

    /// <summary>
    /// Downloads the cloud package ZipFile for IndustryType, saves it under templeFileRoot, unpacks
    /// it, reads KeyWords.xml for the data file name and key items, then imports the data file as a
    /// one-sheet template plus formulas and keywords. Returns "1&amp;id" on success and "0&amp;id"
    /// otherwise, or "0&amp;" with no id when the package name resolves outside the folder.
    /// </summary>
    [AjaxMethod]
    public string HandleZip(string ZipFile, string templateTypeId,string IndustryType,string describe)
    {
      // Rejects a ZipFile name whose resolved path leaves the templates folder, such as one
      // containing "..", before any download or write takes place.
      var ZipPath = templeFileRoot + "\\" + ZipFile;
      if (!IsInsideFolder(ZipPath, templeFileRoot))
      {
        return "0&";
      }
      // The remote location is built from IndustryType and the original ZipFile name; ZipFile is
      // then reused to hold the full remote URI.
      var Path2 = "CWT/TUFO/" + IndustryType + "/" + ZipFile;
      ZipFile = "https://cloud-templates.example/" + Path2;
      var OssBase = ServiceFactory.getService() as IOssBase;
      Stream stream = OssBase.GetObjByUri(ZipFile);
      // The download is copied into memory first; StreamToMemoryStream leaves the position at the
      // end, which is why it is rewound before writing.
      var stream1=StreamToMemoryStream(stream);
      if (!Directory.Exists(templeFileRoot))
      {
        try
        {
          Directory.CreateDirectory(templeFileRoot);
        }
        catch (Exception ex)
        {
          this.lblMsg.Text = "创建文件夹失败：" + ex.Message;
        }
      }
      try
      {
        using (FileStream fs = new FileStream(ZipPath, FileMode.Create, FileAccess.Write))
        {
          // Without this rewind CopyTo would start at the end of the buffer and write an empty
          // file.
          stream1.Seek(0, SeekOrigin.Begin);
          stream1.CopyTo(fs);
          stream1.Close();
          fs.Close();
        }
      }
      catch (Exception ex)
      {
        this.lblMsg.Text = string.Format("写入文件出错：消息={0},堆栈={1}", ex.Message, ex.StackTrace);
      }
      int sheetCount = 0;
      // Packages are unpacked straight into the templates folder, so KeyWords.xml and the data
      // file appear beside the downloaded archive.
      string zipExtractPath = templeFileRoot + "\\";
      string xmlDocFileName = string.Empty;
      bool isSuccess = false;
      XmlDocument xmlDoc = new XmlDocument();
      // With no resolver, XmlDocument.Load does not fetch external DTDs or entities referenced by
      // KeyWords.xml.
      xmlDoc.XmlResolver = null;
      try
      {
        // isSuccess is overwritten to true whenever KeyWords.xml exists after unpacking, even if
        // DecompressionWithoutDel returned false, since a file left from earlier also counts.
        isSuccess = new DataFileHelper().DecompressionWithoutDel(ZipPath, zipExtractPath, "");
        if (File.Exists(zipExtractPath + "KeyWords.xml"))
        {
          stream = new FileStream(zipExtractPath + "KeyWords.xml", FileMode.Open);
          isSuccess = true;
        }
      }
      catch (IOException)
      {
        if (stream != null)
        {
          stream.Close();
        }
        if (File.Exists(ZipPath))
        {
          File.Delete(ZipPath);
        }
        isSuccess = false;
      }
      var templateService = ServiceFactory.getService() as ITemplateInterface;
      // A template id is reserved before the outcome is known, so failure results after this point
      // still carry it.
      string templateId = templateService.GetTemplateId().ToString();
      if (isSuccess)
      {
        try
        {
          xmlDoc.Load(stream);
          XmlElement root = xmlDoc.DocumentElement;
          // KeyWords.xml must have a DataFile element with a FileName attribute; a missing node or
          // attribute raises NullReferenceException, which this method does not catch.
          xmlDocFileName = root.SelectSingleNode("DataFile").Attributes["FileName"].Value;
          root.SelectSingleNode("ProductVersion");
          if (stream != null)
          {
            stream.Close();
            stream.Dispose();
          }
          // The keyword file is closed and removed before the data file is used, so it does not
          // stay in the shared folder.
          File.Delete(zipExtractPath + "KeyWords.xml");
          // The DataFile name comes from the package, so it is checked against the folder just
          // like the archive name; on rejection the archive is deleted and "0&id" returned.
          if (!IsInsideFolder(zipExtractPath + xmlDocFileName, templeFileRoot))
          {
            File.Delete(ZipPath);
            return "0&" + templateId;
          }
          // Every KeyItem element becomes a CellName keyword tied to the new template id; see
          // GetKeyWords for which nodes are kept.
          var keyWordsXmlNodeList = root.SelectNodes("KeyItem");
          var listAddReportKeyWord = this.GetKeyWords(keyWordsXmlNodeList, templateId, ReportKeyWordsDataTypeDTO.CellName);
          byte[] bt = File.ReadAllBytes(zipExtractPath + xmlDocFileName);
          // The template bytes are read before the archive and the data file are deleted, so
          // nothing from the package stays on disk on this path.
          File.Delete(ZipPath);
          File.Delete(zipExtractPath + xmlDocFileName);
          List<ReportTemplateModelDTO> reportTemplateModelDtos = new List<ReportTemplateModelDTO>();
          List<ReportTemplateFormulasDTO> reportTemplateFormulasDtos = new List<ReportTemplateFormulasDTO>();
          var templateService1 = ServiceFactory.getService() as ITemplateInterface;
          // Strips the last extension for the template name; "report.v1.xml" becomes "report.v1",
          // while a name whose only dot is the first character is kept whole.
          int index = xmlDocFileName.LastIndexOf('.');
          if (index > 0)
          {
            xmlDocFileName = xmlDocFileName.Substring(0, index);
          }
          // Every import creates exactly one sheet, laid out as 50 rows by 30 columns with an
          // empty style and empty formula text.
          sheetCount = 1;
          var reportTemplateBasicInfo = new ReportTemplateBasicDTO();
          var reportTemplateModelDto = new ReportTemplateModelDTO();
          var reportTemplateFormulasDto = new ReportTemplateFormulasDTO();
          var reportTemplateFormatDto = new ReportTemplateFormatDTO();
          string templateStyle = string.Empty;
          string formulaText = string.Empty;
          reportTemplateBasicInfo.CopyFrom = string.Empty;
          reportTemplateBasicInfo.CreateTime = CurrentUser.LoginDate;
          reportTemplateBasicInfo.Creator = CurrentUser.PersonName;
          reportTemplateBasicInfo.InSubSys = 1;
          reportTemplateBasicInfo.TemplateFlag = TemplateFlagDTO.TemplateFlag;
          reportTemplateBasicInfo.TemplateID = templateId;
          reportTemplateBasicInfo.Name = xmlDocFileName;
          reportTemplateBasicInfo.TypeID = templateTypeId;
          // UpdateDate is set to DateTime.MaxValue, and UpdateID reuses the template id;
          // ImportBofData sets both the same way.
          reportTemplateBasicInfo.UpdateDate = DateTime.MaxValue;
          reportTemplateBasicInfo.Updater = string.Empty;
          reportTemplateBasicInfo.UpdateID = templateId;
          reportTemplateBasicInfo.SubSysId = this.CurrentSubSys.ToString();
          reportTemplateBasicInfo.Memo = describe;
          for (int se = 0; se < sheetCount; se++)
          {
            reportTemplateModelDto = new ReportTemplateModelDTO();
            reportTemplateModelDto.TemplateID = templateId;
            reportTemplateModelDto.Rows = 50;
            reportTemplateModelDto.Cols = 30;
            reportTemplateModelDto.Sheet = se;
            reportTemplateModelDto.TemplateStyle = templateStyle;
            reportTemplateModelDto.UpdateID = templateId;
            reportTemplateModelDto.SheetName = string.Empty;
            reportTemplateModelDtos.Add(reportTemplateModelDto);
            reportTemplateFormulasDto.Sheet = se;
            reportTemplateFormulasDto.SheetName = string.Empty;
            reportTemplateFormulasDto.TemplateID = templateId;
            reportTemplateFormulasDto.UpdateID = templateId;
            reportTemplateFormulasDto.FormulaText = formulaText;
            reportTemplateFormulasDtos.Add(reportTemplateFormulasDto);
          }
          reportTemplateFormatDto.TemplateID = templateId;
          reportTemplateFormatDto.TemplateData = bt;
          reportTemplateFormatDto.TemplateBilloneData = bt;
          reportTemplateFormatDto.UpdateID = templateId;
          // The same bytes are stored as both TemplateData and TemplateBilloneData; Download reads
          // TemplateBilloneData first.
          isSuccess = templateService1.ImportTemplate(reportTemplateBasicInfo, reportTemplateModelDtos, reportTemplateFormatDto, TemplateFlagDTO.TemplateFlag);
          if (isSuccess)
          {
            // Formulas are created only after the template import succeeds, and keywords only when
            // any were found; the last call's result decides isSuccess.
            isSuccess = templateService1.CreateTemplateFormulas(reportTemplateFormulasDtos);
            if (listAddReportKeyWord.Count > 0)
            {
              isSuccess = this.keyWordsService.CreateTemplateKeyWords(listAddReportKeyWord);
            }
          }
        }
        catch (XmlException)
        {
          // A malformed KeyWords.xml ends the import as a failure; the already reserved template
          // id is still returned.
          isSuccess = false;
        }
      }

      if (isSuccess)
      {
        return "1&" + templateId;
      }
      else
      {
        return "0&" + templateId;
      }
    }

    /// <summary>
    /// Resolves both paths and requires path to lie strictly below folder. For folder
    /// "C:\site\Templates", "C:\site\Templates\a.zip" passes; "C:\site\Templates\..\x.zip",
    /// "C:\site\TemplatesX\a.zip" and the folder itself fail.
    /// </summary>
    private static bool IsInsideFolder(string path, string folder)
    {
      string root = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
      string full = Path.GetFullPath(path);
      // The length test rejects a path equal to the folder, and the trailing separator on root
      // keeps sibling folders with the same prefix from matching.
      return full.Length > root.Length && full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Copies the input in 4096-byte chunks until Read returns 0, returning the filled MemoryStream
    /// positioned at its end; the input stream is not closed here.
    /// </summary>
    private MemoryStream StreamToMemoryStream(Stream instream)
    {
      MemoryStream outstream = new MemoryStream();
      const int bufferLen = 4096;
      byte[] buffer = new byte[bufferLen];
      int count = 0;
      while ((count = instream.Read(buffer, 0, bufferLen)) > 0)
      {
        outstream.Write(buffer, 0, count);
      }
      return outstream;
    }

    /// <summary>
    /// Imports a template from Base64 data sent by the client. Returns "1&amp;id" on success and
    /// "0&amp;id" otherwise, where id is always a freshly reserved template id.
    /// </summary>
    [AjaxMethod]
    public string ImportTemplate(string templateName, string BillData, string templateTypeId)
    {
      var templateService = ServiceFactory.getService() as ITemplateInterface;
      string templateId = templateService.GetTemplateId().ToString();
      var result = false;
      byte[] bt = Convert.FromBase64String(BillData);
      // A payload of one byte or less is treated as empty, matching the one-byte placeholder that
      // Download returns when nothing is found.
      if (bt.Length > 1)
      {
        try
        {
          // Exceptions from the import are discarded, so any failure shows up only as a "0&"
          // result.
          result = this.ImportBofData(templateId, templateName, templateTypeId, bt);
        }
        catch (Exception)
        {
        }
      }
     
     
      if (result)
      {
        return "1&" + templateId;
      }
      else
      {
        return "0&" + templateId;
      }
    }

    /// <summary>
    /// Stores bt as a new one-sheet template named after fileName without its extension, then
    /// creates its formula row only if the template import succeeded; returns the last service
    /// result.
    /// </summary>
    private bool ImportBofData(string templateId, string fileName, string templateTypeId, byte[] bt)
    {
      List<ReportTemplateModelDTO> reportTemplateModelDtos = new List<ReportTemplateModelDTO>();
      List<ReportTemplateFormulasDTO> reportTemplateFormulasDtos = new List<ReportTemplateFormulasDTO>();
      var templateService = ServiceFactory.getService() as ITemplateInterface;

      // Removes the last extension; "a.b.c" becomes "a.b", and a name with no dot, or with only a
      // leading dot, is left unchanged.
      int index = fileName.LastIndexOf('.');
      if (index > 0)
      {
        fileName = fileName.Substring(0, index);
      }

      int sheetCount = 1;

      ReportTemplateBasicDTO reportTemplateBasicInfo = new ReportTemplateBasicDTO();
      ReportTemplateModelDTO reportTemplateModelDto = new ReportTemplateModelDTO();
      ReportTemplateFormulasDTO reportTemplateFormulasDto = new ReportTemplateFormulasDTO();
      ReportTemplateFormatDTO reportTemplateFormatDto = new ReportTemplateFormatDTO();
      string templateStyle = string.Empty;
      string formulaText = string.Empty;
      reportTemplateBasicInfo.CopyFrom = string.Empty;
      reportTemplateBasicInfo.CreateTime = this.CurrentUser.LoginDate;
      reportTemplateBasicInfo.Creator = this.CurrentUser.PersonName;
      reportTemplateBasicInfo.InSubSys = 1;
      reportTemplateBasicInfo.TemplateFlag = TemplateFlagDTO.TemplateFlag;
      reportTemplateBasicInfo.TemplateID = templateId;
      reportTemplateBasicInfo.Name = fileName;
      reportTemplateBasicInfo.TypeID = templateTypeId;
      reportTemplateBasicInfo.UpdateDate = DateTime.MaxValue;
      reportTemplateBasicInfo.Updater = string.Empty;
      reportTemplateBasicInfo.UpdateID = templateId;
      // Unlike HandleZip, the subsystem is fixed to "GL" here and no Memo is set.
      reportTemplateBasicInfo.SubSysId = "GL";
      for (int se = 0; se < sheetCount; se++)
      {
        reportTemplateModelDto = new ReportTemplateModelDTO();
        reportTemplateModelDto.TemplateID = templateId;
        reportTemplateModelDto.Rows = 50;
        reportTemplateModelDto.Cols = 30;
        reportTemplateModelDto.Sheet = se;
        reportTemplateModelDto.TemplateStyle = templateStyle;
        reportTemplateModelDto.UpdateID = templateId;
        reportTemplateModelDto.SheetName = string.Empty;
        reportTemplateModelDtos.Add(reportTemplateModelDto);
        reportTemplateFormulasDto.Sheet = se;
        reportTemplateFormulasDto.SheetName = string.Empty;
        reportTemplateFormulasDto.TemplateID = templateId;
        reportTemplateFormulasDto.UpdateID = templateId;
        reportTemplateFormulasDto.FormulaText = formulaText;
        reportTemplateFormulasDtos.Add(reportTemplateFormulasDto);
      }
      reportTemplateFormatDto.TemplateID = templateId;
      reportTemplateFormatDto.TemplateData = bt;
      reportTemplateFormatDto.TemplateBilloneData = bt;
      reportTemplateFormatDto.UpdateID = templateId;
      var result = templateService.ImportTemplate(reportTemplateBasicInfo, reportTemplateModelDtos, reportTemplateFormatDto, TemplateFlagDTO.TemplateFlag);
      if (result)
      {
        result = templateService.CreateTemplateFormulas(reportTemplateFormulasDtos);
      }
      return result;
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    [AjaxMethod]
    public bool UpdateAll(string templateId, object result, int Cols, int Rows, int CurSheet, string theUpdateId)
    {
      // Delegates the whole update to FormReportCommon.UpdateAll with the same arguments and
      // returns its result.
      FormReportCommon fc = new FormReportCommon();
      return fc.UpdateAll(templateId, result, Cols, Rows, CurSheet, theUpdateId);
    }

    /// <summary>
    /// 根据报表模板ID或单据套打主键获取套打主键或着凭证打印主键ID对应的报表模板
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    [AjaxMethod]
    public string Download(string ID, string OperatorType)
    {
      // A one-byte array is the "no data" result, so when nothing is found the method returns the
      // Base64 of a single zero byte, "AA==".
      byte[] data = new byte[1];
      if (string.Compare(OperatorType, "ReportData", StringComparison.OrdinalIgnoreCase) == 0)
      { //获取报表打印格式
        if (ID.Length > 0)
        {
          try
          {
            ReportFormatDTO reportFormatDto = (ServiceFactory.getService() as IReportInterface).GetReportFormatByID(ID);
            // When the service has no report format for ID, a DTO stored in the session under this
            // key is used as a fallback.
            if (reportFormatDto == null && TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] != null)
            {
              reportFormatDto = TPContext.Current.Session["_saveTUFOData_d_ReportFormatDTO_ForCllFile"] as ReportFormatDTO;
              // The session DTO is used only when its ReportID equals ID, ignoring case.
              if (reportFormatDto != null && !String.Equals(reportFormatDto.ReportID, ID, StringComparison.CurrentCultureIgnoreCase))
              {
                reportFormatDto = null;
              }
              // The session entry is removed whenever it was consulted, whether or not it matched,
              // so it serves at most one lookup.
              TPContext.Current.Session.Remove("_saveTUFOData_d_ReportFormatDTO_ForCllFile");
            }
            if (reportFormatDto != null)
            {
              data = reportFormatDto.FormatData;
            }
          }
          catch (Exception)
          {
          }
        }
      }
      else
      {
        if (ID.Length > 0)
        {
          try
          {
            ReportTemplateFormatDTO reportTemplateFormatDto = (ServiceFactory.getService() as ITemplateInterface).GetTemplateFormatByID(ID);
            if (reportTemplateFormatDto != null)
            {
              // A null or one-byte TemplateBilloneData counts as absent, and the method falls back
              // to TemplateData.
              if (reportTemplateFormatDto.TemplateBilloneData == null || reportTemplateFormatDto.TemplateBilloneData.Length == 1)
              {
                data = reportTemplateFormatDto.TemplateData;
              }
              else
              {
                data = reportTemplateFormatDto.TemplateBilloneData;
              }
            }
          }
          catch (Exception)
          {
          }
        }
      }
      // All lookup exceptions are swallowed above, so failures also return the Base64 of the
      // placeholder or of the data found so far.
      return Convert.ToBase64String(data);
    }

    /// <summary>
    /// 获取关键字
    /// </summary>
    /// <param name="nodeList"></param>
    /// <param name="templateId"></param>
    /// <returns></returns>
    private List<ReportKeyWordsDataDTO> GetKeyWords(XmlNodeList nodeList, string templateId, ReportKeyWordsDataTypeDTO type)
    {
      ReportKeyWordsDataDTO reportKeyWordsDataDto = new ReportKeyWordsDataDTO();
      List<ReportKeyWordsDataDTO> reportKeywordDtos = new List<ReportKeyWordsDataDTO>();
      int j = 1;
      foreach (XmlNode node in nodeList)
      {
        reportKeyWordsDataDto = new ReportKeyWordsDataDTO();
        // Nodes without a Name attribute are skipped and do not consume a sort number, so kept
        // nodes get SortId 1, 2, 3 in document order.
        if (node.Attributes["Name"] != null)
        {
          reportKeyWordsDataDto.KeyName = node.Attributes["Name"].Value.Trim();
          // KeyValue is filled from the node text only for the Printer type; HandleZip passes
          // CellName, so its keywords carry only names.
          if (type == ReportKeyWordsDataTypeDTO.Printer)
          {
            reportKeyWordsDataDto.KeyValue = node.InnerText;
          }
          reportKeyWordsDataDto.KeyDataType = type;
          reportKeyWordsDataDto.ID = templateId;
          reportKeyWordsDataDto.SortId = j;
          j += 1;
          reportKeywordDtos.Add(reportKeyWordsDataDto);
        }
      }

      return reportKeywordDtos;
    }
  }
}
