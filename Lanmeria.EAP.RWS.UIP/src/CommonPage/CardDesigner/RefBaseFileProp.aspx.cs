/*
 * Builds a dialog page where the user first picks a base DTO that one of a voucher's reference
 * fields points to, and then picks one of that DTO's properties. Page_Load reads the query string
 * into the shared fields dtoName, isDetail, strVoucherName and UrlType, and loads voucherInfo. On
 * the first request only, it binds rcbBaseFiles from either the voucher header labels or one
 * detail grid's columns. The first base file added becomes the selection and immediately fills
 * rcbBaseProps. Property lists are filtered by UrlType: "1" keeps text-like types, and any other
 * value keeps int and decimal. Every list item carries an ItemAttributes object serialized to JSON
 * in its Code, and GetrcbBasePropsEnumItems rebuilds a property list on request from the client.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.UIP.App_Code;

using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.RWS.Base.Controls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.WebController;


namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// AjaxPro exposes this class's [AjaxMethod] members to client script under the namespace
    /// "RefBaseFileProp"; Page_Load registers the type on every request.
    /// </summary>
    [AjaxPro.AjaxNamespace("RefBaseFileProp")]
    public class RefBaseFileProp : BasePage
    {
        /// <summary>
        /// The four services are resolved as field initializers, so they exist before any page
        /// event runs.
        /// </summary>
        public IVoucherService vouService = (IVoucherService)ServiceFactory.getService();
        public IDTODictService dtoDictService = (IDTODictService)ServiceFactory.getService();
        public IUserDefineService userDefineService = (IUserDefineService)ServiceFactory.getService();
        public IRefBaseFilePropService refBaseFilePropService = (IRefBaseFilePropService)ServiceFactory.getService();
        /// <summary>
        /// Used when the query string has no non-empty VoucherName.
        /// </summary>
        public string strVoucherName = "BOM";
        /// <summary>
        /// "1" selects string, date, enum and DTO-like properties; every other value, including
        /// empty, selects int and decimal properties. GetrcbBasePropsEnumItems takes its own
        /// UrlType argument instead of reading this field.
        /// </summary>
        public string UrlType = string.Empty;
        /// <summary>
        /// Raw query-string value parsed by GetExistValue; it is overwritten on every call.
        /// </summary>
        public string ExistValue = string.Empty;
        /// <summary>
        /// Name of the detail DTO from the query string; in detail mode it selects which voucher
        /// table is scanned.
        /// </summary>
        private string dtoName = string.Empty;
        /// <summary>
        /// Set in Page_Load and may be null; both binding methods then replace it with an empty
        /// VoucherInfo.
        /// </summary>
        public VoucherInfo voucherInfo;
        /// <summary>
        /// True only when IsDetail is exactly "true" after trimming, so "True" selects header mode.
        /// </summary>
        private bool isDetail;
		#region 自动生成代码
		/// <summary>
		/// DropDownComboList1
		/// </summary>
		private readonly DropDownComboList DropDownComboList1 = new DropDownComboList
		{
			ID = "DropDownComboList1",
			ShowAddButton = false,
		};
		/// <summary>
		/// LabTitle
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LabTitle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label
		{
			ID = "LabTitle",
		};
		/// <summary>
		/// rcbBaseFiles
		/// </summary>
		private readonly RefComboBox rcbBaseFiles = new RefComboBox
		{
			ID = "rcbBaseFiles",
			Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("200px"),
			OnRefChanged = "rcbBaseFiles_SelectedIndexChanged",
			DropDownPanelID = "DropDownComboList1"
		};
		/// <summary>
		/// LabPropTitle
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label LabPropTitle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label
		{
			ID = "LabPropTitle",
		};
		/// <summary>
		/// rcbBaseProps
		/// </summary>
		private readonly RefComboBox rcbBaseProps = new RefComboBox
		{
			ID = "rcbBaseProps",
			Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("200px"),
			DropDownPanelID = "DropDownComboList1"
		};
		/// <summary>
		/// btnSave
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSave = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
		{
			CssClass = "btn_normal big",
			ID = "btnSave",
			OnClientClick = "btOkClick();return false;",
		};
		/// <summary>
		/// btnCancel
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
		{
			CssClass = "btn_normal big",
			ID = "btnCancel",
			OnClientClick = "btCancelClick();",
		};
		/// <summary>
		/// 控件事件绑定
		/// </summary>
		protected override void Page_PreLoad()
		{
			// DropDownComboList1 is added first; both combo boxes name it as their DropDownPanelID
			// and share it as their drop-down panel.
			AddControls(this.DropDownComboList1);
			// Captions come from the global resource classes "Voucher" and "Common" and are
			// assigned before each control is added.
			this.LabTitle.Text = (string)GetGlobalResourceObject("Voucher", "Voucher8151");
			AddControls(this.LabTitle);
			AddControls(this.rcbBaseFiles);
			this.LabPropTitle.Text = (string)GetGlobalResourceObject("Voucher", "Voucher8152");
			AddControls(this.LabPropTitle);
			AddControls(this.rcbBaseProps);
			this.btnSave.Text = (string)GetGlobalResourceObject("Common", "CommonOK");
			AddControls(this.btnSave);
			this.btnCancel.Text = (string)GetGlobalResourceObject("Common", "CommonCancel");
			AddControls(this.btnCancel);
		}
		/// <summary>
		/// 页面Load完毕，控件数据绑定
		/// </summary>
		protected override void Page_LoadComplete(PageLoadContext context)
		{
			// Each Id is the literal text of a resource expression, and the replacement text is
			// the resolved resource value.
			context.AddResults(new ReplaceTextResult
			{
				Id = "Resources.Voucher.Voucher8104",
				Text = this.GetGlobalResourceObject("Voucher", "Voucher8104"),
			});
			context.AddResults(new ReplaceTextResult
			{
				Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8159\")",
				Text = this.GetGlobalResourceObject("Voucher", "Voucher8159"),
			});
			// The base implementation runs only after both replacement results have been added to
			// the context.
			base.Page_LoadComplete(context);
		}
		#endregion
		protected void Page_Load(Object sender, EventArgs e)
		{
			// Without this registration, client script cannot call GetrcbBasePropsEnumItems.
			AjaxPro.Utility_RWS.RegisterTypeForAjax(GetType());
			//去除Cache
			Response.Expires = -1;
            // A whitespace-only value passes this check and trims to an empty string, which later
            // code treats like a missing name.
            if (Request.QueryString["DtoName"] != null && Request.QueryString["DtoName"] != string.Empty)
			{
				// Failures are swallowed, and dtoName keeps its previous value.
				try
				{
                    dtoName = Request.QueryString["DtoName"].Trim();
				}
				catch
				{
				}

			}
            if (Request.QueryString["IsDetail"] != null)
            {
                try
                {
                    // The comparison is case-sensitive, so any other text leaves isDetail false.
                    isDetail = Request.QueryString["IsDetail"].Trim() == "true";
                }
                catch
                {
                }
            }
            // UrlType is read only when VoucherName is present, so without VoucherName it stays
            // empty and the int/decimal filter applies.
            if (Request.QueryString["VoucherName"] != null && Request.QueryString["VoucherName"] != string.Empty)
			{
				try
				{
					strVoucherName = Request.QueryString["VoucherName"].Trim();
					// If UrlType is absent, Trim throws after strVoucherName is already set; the
					// catch then leaves UrlType empty.
					UrlType = Request.QueryString["UrlType"].Trim();
				}
				catch
				{
				}
			}
			
			// The result may be null; rcbBaseFilesBindTabHead and rcbBaseFilesBindDetail both
			// check for that.
			voucherInfo = VoucherHelper.getVoucherInfo(strVoucherName, null);
			// Items are built only on the initial request; postbacks do not rebuild the lists
			// here.
			if (!IsPostBack)
			{
				rcbBaseFilesBind();
				
			}
			// EnumName and AllowEdit are set on every request, postbacks included, after any
			// binding.
			this.rcbBaseFiles.EnumName = "userDefineEnum";
			this.rcbBaseProps.EnumName = "rcbBasePropsEnum";
			((EditControl)rcbBaseFiles).AllowEdit = false;
			((EditControl)rcbBaseProps).AllowEdit = false;
			//注册当前主题
			RegisterScript();

		}


		public string[,] GetExistValue()
		{
			ExistValue = Request.QueryString["ExistValue"].Trim();
			// TrimEnd and TrimStart remove every leading and trailing '@', so a stray separator
			// produces no empty entry at either end.
			ExistValue = ExistValue.TrimEnd('@').TrimStart('@');
			string[] strValue = ExistValue.Split('@');
			string[,] strPropSetRelations = new string[strValue.Length, 2];
			// For an empty value, Split still returns one element, so the result is a single row
			// of nulls; that row matches no non-null title.
			if (ExistValue != string.Empty)
			{
				for (int i = 0; i < strValue.Length; i++)
				{
                    string[] stValue1 = strValue[i].Split('.');
					strPropSetRelations[i, 0] = stValue1[0];
					strPropSetRelations[i, 1] = stValue1[1];
                    
				}
			}
			return strPropSetRelations;

		}
        /// <summary>
        /// Returns the query-string dtoName when set; otherwise it uses the DtoName of the
        /// voucher's first table, which then must exist.
        /// </summary>
        private string GetDetailDTOName()
        {
            if (string.IsNullOrEmpty(dtoName))
            {
                return ((Ufida.T.EAP.SystemObject.TongGrid.TableInfo)voucherInfo.Tables[0]).DtoName;
            }
            return dtoName;
        }
		/// <summary>
		/// Fills rcbBaseProps with the properties of the base DTO DtoName, sorted by property name.
		/// FieldName is stored as the DtoName of each item's attributes. The first matching
		/// property becomes the current selection. The text is cleared even when DtoName is empty,
		/// but the item list is only replaced after that check. Unlike HasUrlType and
		/// GetrcbBasePropsEnumItems, the "1" filter here does not include Refer properties.
		/// </summary>
		private void rcbBasePropsBind(string DtoName, string FieldName)
		{
            rcbBaseProps.Text = string.Empty;
			if (DtoName == string.Empty) return;
            rcbBaseProps.EnumItems = new List<EnumItem>();
            DTOInfo DtInfo = null;
            // The voucher-qualified name "<voucher name>.<DtoName>" is tried first, and the plain
            // DtoName is used only when that lookup returns null.
            DtInfo = userDefineService.GetRefSetDtoInfoByDtoName(((DTO)voucherInfo).Name + "." + DtoName);
			if (DtInfo == null)
            {
                DtInfo = userDefineService.GetRefSetDtoInfoByDtoName(DtoName);
				if (DtInfo == null)
					return;
			}

            // The properties are copied into a DataTable so that Select can sort them by Name.
            DataTable dtChild = CreateTable(DtInfo.propertyList);
			// The filter "1=1" keeps every row; only the sort order matters.
			foreach (DataRow drChild in dtChild.Select("1=1", " Name asc "))
			{
                if (UrlType == "1")
                {
                    // Type holds the enum member name from CreateTable, so for example
                    // FieldType.DateTime becomes "datetime" after ToLower.
                    if (drChild["Type"].ToString().ToLower() == "string" || drChild["Type"].ToString().ToLower() == "datetime"
                        || drChild["Type"].ToString().ToLower() == "date" || drChild["Type"].ToString().ToLower() == "enum" || drChild["Type"].ToString().ToLower() == "dto")
                    {
                        EnumItem itemChild = new EnumItem();
                        itemChild.Name = drChild["Title"].ToString();
                        itemChild.Id = drChild["Id"].ToString();
                        ItemAttributes itemAttributesChild = new ItemAttributes();
                        itemAttributesChild.IdToProperty = drChild["Name"].ToString();
                        itemAttributesChild.DtoName = FieldName;
                        // The column is named "IdDTO"; DataTable column lookup falls back to a
                        // case-insensitive match, so "IdDto" finds it.
                        itemAttributesChild.IdToDto = drChild["IdDto"].ToString();
                        // rcbBaseFiles.Text is already set to the chosen base file by the callers,
                        // giving titles such as "Warehouse.Name".
                        itemAttributesChild.Title = rcbBaseFiles.Text + "." + drChild["Title"].ToString();
                        itemChild.Code = ItemAttributesToJson(itemAttributesChild);
                        // Only the first item added sets Text, Value and Code, which preselects
                        // it.
                        if (rcbBaseProps.EnumItems.Count == 0)
                        {
                            this.rcbBaseProps.Text = itemChild.Name;
                            this.rcbBaseProps.Value = itemChild.Id;
                            this.rcbBaseProps.Code = itemChild.Code;
                        }
                        rcbBaseProps.EnumItems.Add(itemChild);

                    }
                }
                else
                {
                    // Any UrlType other than "1" lists only numeric properties.
                    if (drChild["Type"].ToString().ToLower() == "int" || drChild["Type"].ToString().ToLower() == "decimal")
                    {
                        EnumItem itemChild = new EnumItem();
                        itemChild.Name = drChild["Title"].ToString();
                        itemChild.Id = drChild["Id"].ToString();
                        ItemAttributes itemAttributesChild = new ItemAttributes();
                        itemAttributesChild.IdToProperty = drChild["Name"].ToString();
                        itemAttributesChild.DtoName = FieldName;
                        itemAttributesChild.IdToDto = drChild["IdDTO"].ToString();
                        itemAttributesChild.Title = rcbBaseFiles.Text + "." + drChild["Title"].ToString();
                        itemChild.Code = ItemAttributesToJson(itemAttributesChild);
                        if (rcbBaseProps.EnumItems.Count == 0)
                        {
                            this.rcbBaseProps.Text = itemChild.Name;
                            this.rcbBaseProps.Value = itemChild.Id;
                            this.rcbBaseProps.Code = itemChild.Code;
                        }
                        rcbBaseProps.EnumItems.Add(itemChild);
                    }
                }
            }
		}
		/// <summary>
		/// 构建表格
		/// </summary>
		/// <param name="propertyList">属性列表</param>
		/// <returns>DataTable数据表格</returns>
		private DataTable CreateTable(IList<DTOPropertyInfo> propertyList)
		{
			// Builds a five-column string table with one row per property, in the order of
			// propertyList.
			DataTable dtChild = new DataTable();

			DataColumn dcChildID = new DataColumn("Id", typeof(String));
			dtChild.Columns.Add(dcChildID);

			DataColumn dcChildTitle = new DataColumn("Title", typeof(String));
			dtChild.Columns.Add(dcChildTitle);

			DataColumn dcChildName = new DataColumn("Name", typeof(String));
			dtChild.Columns.Add(dcChildName);

            DataColumn dcChildIdDTO = new DataColumn("IdDTO", typeof(String));
            dtChild.Columns.Add(dcChildIdDTO);

			DataColumn dcChildType = new DataColumn("Type", typeof(String));
			dtChild.Columns.Add(dcChildType);

			foreach (DTOPropertyInfo DTOProperty in propertyList)
			{
				DataRow drChild = dtChild.NewRow();
				drChild["Id"] = DTOProperty.Id;
				drChild["Title"] = DTOProperty.Title;
				drChild["Name"] = DTOProperty.Name;
				drChild["IdDTO"] = DTOProperty.IdDto;
				// Stores the FieldType member name, which rcbBasePropsBind compares after
				// lowercasing.
				drChild["Type"] = DTOProperty.Type.ToString();

				dtChild.Rows.Add(drChild);
			}

			return dtChild;
		}
		/// <summary>
		/// 已存在的扩展类型不列举
		/// </summary>
		/// <param name="DtoName"></param>
		/// <param name="OriginalTitle"></param>
		/// <returns>true 需要加罕在列表中 假 不存在</returns>
		private bool rcbBaseFilesValidate(string DtoName, string OriginalTitle)
		{
			// Returns true when the DTO still has at least one property of the UrlType-selected
			// kind whose pair (OriginalTitle, property Title) is not in ExistValue. For example,
			// with ExistValue "Warehouse.Name" and string properties Name and Code, Name is taken
			// but Code is free, so the result is true. The query string is reparsed on every call.
			if (DtoName == string.Empty) return false;
			DTOInfo dtoInfo = dtoDictService.getDtoByName(DtoName);
			string[,] strArrayString = GetExistValue();
			foreach (DTOPropertyInfo DTOProperty in dtoInfo.propertyList)
			{
                if (UrlType == "1")
                {
                    if (DTOProperty.Type == FieldType.String || DTOProperty.Type == FieldType.Enum ||
                        DTOProperty.Type == FieldType.DateTime || DTOProperty.Type == FieldType.DTO)
                    {
                        int Exist = 0;
                        // GetLongLength(0) is the number of parsed pairs; breaking on the first
                        // match leaves Exist at 1.
                        for (int i = 0; i < strArrayString.GetLongLength(0); i++)
                        {
                            if (OriginalTitle == strArrayString[i, 0] && strArrayString[i, 1] == DTOProperty.Title)
                            {
                                Exist = Exist + 1;
                                break;
                            }
                        }
                        // The first property not yet used ends the scan with true.
                        if (Exist == 0)
                        {
                            return true;
                        }
                    }
                    
                }
                else
                {
                    if (DTOProperty.Type == FieldType.Int || DTOProperty.Type == FieldType.Decimal)
                    {
                        int Exist = 0;
                        for (int i = 0; i < strArrayString.GetLongLength(0); i++)
                        {
                            if (OriginalTitle == strArrayString[i, 0] && strArrayString[i, 1] == DTOProperty.Title)
                            {
                                Exist = Exist + 1;
                                break;
                            }
                        }

                        if (Exist == 0)
                        {
                            return true;
                        }
                    }
                }
			}

			// Reached when every property of the selected kind is already used, or when none
			// exists.
			return false;
		}
        /// <summary>
        /// A DTO is offered only if it appears in the configured base-DTO list and HasUrlType finds
        /// at least one property matching the current UrlType.
        /// </summary>
        private bool IsAvaibleRefBaseFile(IList<DTOInfo> dtolist,string dtoName)
        {
            foreach (DTOInfo dto in dtolist)
            {
                if (dto.Name == dtoName && HasUrlType(dtoName, UrlType))
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Header mode: lists one base file for each Refer property of the voucher's own DTO whose
		/// header label allows user definition. A null voucherInfo leaves the list empty. Unlike
		/// detail mode, pairs already used in ExistValue are not filtered out here.
		/// </summary>
		private void rcbBaseFilesBindTabHead()
		{
			rcbBaseFiles.EnumItems = new List<EnumItem>();
			if (voucherInfo == null)
			{
				voucherInfo = new VoucherInfo();
				return;
			}
			
            //获取界面可以添加引用的dto
            IList<DTOInfo> dtoConfigs = userDefineService.getBaseDtoList();
            DTOInfo dtoInfo = dtoDictService.getDtoByName(voucherInfo.DtoName);
            DTORelation[] dtoRelation = dtoDictService.getRelations(dtoInfo);
            foreach (DTOPropertyInfo DTOProperty in dtoInfo.propertyList)
			{
                switch (DTOProperty.Type)
				{
					// Only Refer properties produce items; a Grid property and all other types are
					// skipped.
					case FieldType.Refer:
						DTOInfo dto = null;
						if (dtoRelation != null)
						{
                            foreach (DTORelation relation in dtoRelation)
							{
								// The relation whose IdProperty equals this property's Id gives
								// the target DTO through getTreeDto.
								if (string.Equals(DTOProperty.Id, relation.IdProperty))
								{
                                    //控件是DTO类型则显示当前DTO的基类
                                    dto = dtoDictService.getTreeDto(relation.IdToDto);
									foreach (LabelControlInfo label in voucherInfo.LabelControls)
									{
										if (label.FieldName == DTOProperty.Name)
										{
											// A missing VoucherFieldType is treated as an empty
											// string, so it passes the "1132" comparison.
											string value = ((DTO)label).GetFieldValue("VoucherFieldType") == null ? string.Empty : ((DTO)label).GetFieldValue("VoucherFieldType").ToString();
											// The label must show the system field and allow user
											// definition, and its VoucherFieldType must not equal
											// "1132" (compared case-insensitively).
											if (label.ShowSysField && label.AllowUserDef && string.Compare(value, "1132", true) != 0)
											{
                                                // This break leaves only the label loop; the
                                                // remaining relations are still scanned.
                                                if (!IsAvaibleRefBaseFile(dtoConfigs, dto.Name))
                                                {
                                                    break;
                                                }
												EnumItem item = new EnumItem();
												item.Name = label.OriginalTitle;
												// For PartnerDTO, suffixes meaning "(customer
												// setting)" and "(supplier setting)" separate the
												// receive fields from the payment fields, which
												// would otherwise share a title.
												if (voucherInfo.DtoName.Equals("PartnerDTO", System.StringComparison.CurrentCultureIgnoreCase))
												{
													if (label.FieldName.Equals("DefaultBankAccountOfReceive", System.StringComparison.CurrentCultureIgnoreCase))
													{
														item.Name += "(客户设置)";
													}

													if (label.FieldName.Equals("DefaultSettleStyleOfReceive", System.StringComparison.CurrentCultureIgnoreCase))
													{
														item.Name += "(客户设置)";
													}
													if (label.FieldName.Equals("DefaultBankAccountOfPayment", System.StringComparison.CurrentCultureIgnoreCase))
													{
														item.Name += "(供应商设置)";
													}

													if (label.FieldName.Equals("DefaultSettleStyleOfPayment", System.StringComparison.CurrentCultureIgnoreCase))
													{
														item.Name += "(供应商设置)";
													}
												}
												// Appending a new Guid makes each item Id unique,
												// even when two fields reference the same DTO, but
												// the Ids change on every binding.
												item.Id = dto.Id + Guid.NewGuid().ToString();
												ItemAttributes itemAttributes = new ItemAttributes();
												// IdToProperty holds the literal "IdToProperty"
												// here; FieldName carries the voucher property name.
												itemAttributes.IdToProperty = "IdToProperty";
                                                itemAttributes.DtoName = dto.Name;
												itemAttributes.IdToDto = dto.Id;
												itemAttributes.FieldName = DTOProperty.Name;
												item.Code = ItemAttributesToJson(itemAttributes);
												// The first item becomes the selection, and its
												// property list is bound at once so both combo boxes
												// start consistent.
												if (rcbBaseFiles.EnumItems.Count == 0)
												{
													this.rcbBaseFiles.Value = item.Id;
													this.rcbBaseFiles.Text = item.Name;
													this.rcbBaseFiles.Code = item.Code;
													rcbBasePropsBind(itemAttributes.DtoName, itemAttributes.FieldName);
												}
												rcbBaseFiles.EnumItems.Add(item);
											}
											// Only the first label with this field name is
											// considered.
											break;
										}
									}
								}
							}
						}
						// Ends the Refer case after all relations have been examined.
						break;
					case FieldType.Grid:
						break;
                }
			}
		}

        /// <summary>
        /// Detail mode: like header mode, but it reads the columns of the voucher table whose
        /// DtoName equals the query-string dtoName. A base file is also dropped when
        /// rcbBaseFilesValidate finds all of its properties already used. If no table matches, the
        /// list stays empty.
        /// </summary>
        private void rcbBaseFilesBindDetail()
        {
            rcbBaseFiles.EnumItems = new List<EnumItem>();
            if (voucherInfo == null)
            {
                voucherInfo = new VoucherInfo();
                return;
            }

            //获取界面可以添加引用的dto
            IList<DTOInfo> dtoConfigs = userDefineService.getBaseDtoList();
            // The detail DTO named in the query string supplies the properties and relations, not
            // the voucher's own DTO.
            DTOInfo dtoInfo = dtoDictService.getDtoByName(dtoName);
            DTORelation[] dtoRelation = dtoDictService.getRelations(dtoInfo);
            Ufida.T.EAP.SystemObject.TableInfo table = null;
            foreach (Ufida.T.EAP.SystemObject.TableInfo tableinfo in voucherInfo.Tables)
            {
                if (((Ufida.T.EAP.SystemObject.TongGrid.TableInfo)tableinfo).DtoName == dtoName)
                {
                    table = tableinfo;
                    break;
                }
            }
            // The list stays empty when dtoName does not match any table's DtoName.
            if (table == null)
                return;
            foreach (DTOPropertyInfo DTOProperty in dtoInfo.propertyList)
            {
                switch (DTOProperty.Type)
                {
                    case FieldType.Refer:
                        DTOInfo dto = null;
                        if (dtoRelation != null)
                        {
                            foreach (DTORelation relation in dtoRelation)
                            {
                                if (string.Equals(DTOProperty.Id, relation.IdProperty))
                                {
                                    //控件是DTO类型则显示当前DTO的基类
                                    dto = dtoDictService.getTreeDto(relation.IdToDto);
                                    foreach (Ufida.T.EAP.SystemObject.TongGrid.TableColumnInfo tableColumnInfo in table.Columns)
                                    {
                                        if (tableColumnInfo.FieldName == DTOProperty.Name)
                                        {
                                            // Checked before the column flags, so ExistValue is
                                            // parsed for every matching column, including ones
                                            // later rejected.
                                            if (!rcbBaseFilesValidate(dto.Name, tableColumnInfo.OriginalTitle))
                                                break;
                                            if (tableColumnInfo.ShowSysField && tableColumnInfo.AllowUserDef)
                                            {
                                                // This break, like the one above, exits only the
                                                // column loop.
                                                if (!IsAvaibleRefBaseFile(dtoConfigs, dto.Name))
                                                {
                                                    break;
                                                }
                                                EnumItem item = new EnumItem();
                                                item.Name = tableColumnInfo.OriginalTitle;
                                                // The same Guid-suffixed Id scheme as in header
                                                // mode.
                                                item.Id = dto.Id + Guid.NewGuid().ToString();
                                                ItemAttributes itemAttributes = new ItemAttributes();
                                                itemAttributes.IdToProperty = "IdToProperty";
                                                itemAttributes.DtoName = dto.Name;
                                                itemAttributes.IdToDto = dto.Id;
                                                itemAttributes.FieldName = DTOProperty.Name;
                                                item.Code = ItemAttributesToJson(itemAttributes);
                                                if (rcbBaseFiles.EnumItems.Count == 0)
                                                {
                                                    this.rcbBaseFiles.Value = item.Id;
                                                    this.rcbBaseFiles.Text = item.Name;
                                                    this.rcbBaseFiles.Code = item.Code;
                                                    rcbBasePropsBind(itemAttributes.DtoName, itemAttributes.FieldName);
                                                }
                                                rcbBaseFiles.EnumItems.Add(item);
                                            }
                                            // Only the first column with this field name is
                                            // considered.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case FieldType.Grid:
                        break;
                }
            }
        }
		/// <summary>
		/// dto是否包括 UrlType类型
		/// </summary>
		/// <param name="DtoName"></param>
		/// <param name="UrlType"></param>
		/// <returns></returns>
		private bool HasUrlType(string DtoName, string UrlType)
		{
			bool IsCanRefDto = false;
			if (!string.IsNullOrEmpty(DtoName))
			{
                DTOInfo dtoInfo = userDefineService.GetRefSetDtoInfoByDtoName(DtoName);
                if (dtoInfo != null)
                {
                    foreach (DTOPropertyInfo DTOProperty in dtoInfo.propertyList)
                    {
                        if (UrlType == "1")
                        {
                            if (DTOProperty.Type == FieldType.String || DTOProperty.Type == FieldType.DateTime
                                || DTOProperty.Type == FieldType.Enum
                                || DTOProperty.Type == FieldType.DTO
                                ||DTOProperty.Type==FieldType.Refer)
                            {
                                IsCanRefDto = true;
                                break;
                            }
                        }
                        else
                        {
                            if (DTOProperty.Type == FieldType.Int || DTOProperty.Type == FieldType.Decimal)
                            {
                                IsCanRefDto = true;
                                break;
                            }
                        }
                    }
                }
			}
			return IsCanRefDto;
		}
		/// <summary>
		/// 获取rcbBaseProps的EnumItems集合
		/// </summary>
		/// <param name="DtoName"></param>
		/// <param name="FieldName"></param>
		/// <returns></returns>
		[AjaxPro.AjaxMethod]
		public EnumItem[] GetrcbBasePropsEnumItems(string DtoName, string FieldName, string UrlType, string rcbBaseFiles_Text)
		{
			// Called from client script with values taken from a chosen base file. It returns null
			// for an empty name or an unknown DTO, and an empty array when nothing matches.
			if (DtoName == string.Empty) return null;

			List<EnumItem> enumItems = new List<EnumItem>();
            // Only the plain DtoName is looked up, without the voucher-qualified name tried in
            // rcbBasePropsBind.
            DTOInfo dtoInfo = userDefineService.GetRefSetDtoInfoByDtoName(DtoName);
			if (dtoInfo == null)
				return null;
			// Unlike rcbBasePropsBind, properties keep their list order and no item is
			// preselected.
			foreach (DTOPropertyInfo DTOProperty in dtoInfo.propertyList)
			{
				if (UrlType == "1")
				{
                    if (DTOProperty.Type == FieldType.String ||  DTOProperty.Type == FieldType.DateTime
                        || DTOProperty.Type == FieldType.Enum
                        || DTOProperty.Type == FieldType.DTO
                        || DTOProperty.Type == FieldType.Refer)
					{
						EnumItem item = new EnumItem();
						item.Name = DTOProperty.Title;
						item.Id = DTOProperty.Id;
						ItemAttributes itemAttributes = new ItemAttributes();
						itemAttributes.IdToProperty = DTOProperty.Name;
						itemAttributes.IdToDto = DTOProperty.IdDto;
						itemAttributes.DtoName = FieldName;
                        // rcbBaseFiles_Text is supplied by the caller because this method does not
                        // read the control's state.
                        itemAttributes.Title = rcbBaseFiles_Text + "." + DTOProperty.Title;
						item.Code = ItemAttributesToJson(itemAttributes);
						enumItems.Add(item);

					}
				}
				else
				{
					if (DTOProperty.Type == FieldType.Int || DTOProperty.Type == FieldType.Decimal)
					{
						EnumItem item = new EnumItem();
						item.Name = DTOProperty.Title;
						item.Id = DTOProperty.Id;
						ItemAttributes itemAttributes = new ItemAttributes();
						itemAttributes.IdToProperty = DTOProperty.Name;
						itemAttributes.IdToDto = DTOProperty.IdDto;
						itemAttributes.DtoName = FieldName;
                        itemAttributes.Title = rcbBaseFiles_Text + "." + DTOProperty.Title;
						item.Code = ItemAttributesToJson(itemAttributes);
						enumItems.Add(item);
					}
				}
			}
			// The caller receives a new array, so later changes to the list do not affect it.
			return enumItems.ToArray();


		}
		/// <summary>
		/// 参照下拉框绑定
		/// </summary>
		private void rcbBaseFilesBind()
		{
            // isDetail, set from the query string, chooses between the detail-grid columns and the
            // header labels.
            if (isDetail)
            {
                rcbBaseFilesBindDetail();
                return;
            }
            rcbBaseFilesBindTabHead();
		}


		/// <summary>
		/// 样式脚本加入
		/// </summary>
		private void RegisterScript()
		{
			// Emits a global JavaScript variable ThemeName holding the page theme.
			string script = "<script language='javascript'> ";
			script += "var ThemeName='" + this.ThemeName + "';";
			script += "</script>";
			// The key "ThemeName" is registered at most once per page.
			if (!Page.ClientScript.IsClientScriptBlockRegistered("ThemeName"))
			{
				Page.ClientScript.RegisterClientScriptBlock(GetType(), "ThemeName", script);
			}
		}
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="itemAttribute"></param>
		/// <returns></returns>
		private string ItemAttributesToJson(ItemAttributes itemAttribute)
		{
			// Produces the JSON stored in each item's Code, from which the client reads the target
			// DTO, field and property.
			return AjaxPro.JavaScriptSerializer.Serialize(itemAttribute);
		}

		/// <summary>
		/// Holds the attributes serialized into an item's Code. Properties that are not set
		/// serialize as null; for example, base-file items never set Title.
		/// </summary>
		private class ItemAttributes
		{
			private string title;
			public string Title
			{
				get
				{
					return title;
				}
				set
				{
					title = value;
				}

			}
			private string fieldName;
			public string FieldName
			{
				get
				{
					return fieldName;
				}
				set
				{
					fieldName = value;
				}

			}
			private string dtoName;
			public string DtoName
			{
				get
				{
					return dtoName;
				}
				set
				{
					dtoName = value;
				}

			}
			private string idToProperty;
			public string IdToProperty
			{
				get
				{
					return idToProperty;
				}
				set
				{
					idToProperty = value;
				}
			}
			private string idToDto;
			public string IdToDto
			{
				get
				{
					return idToDto;
				}
				set
				{
					idToDto = value;
				}

			}
		}
	}
}
