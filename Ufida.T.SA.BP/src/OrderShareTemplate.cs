/*
 * Builds the HTML page used to share a voucher by filling an HTML template embedded in the
 * assembly with a head section and a detail section. GetTemplate loads the page text and fills the
 * title placeholder. AddVoucherHead then appends one label/value block per displayable Header
 * column to the shared template builder, and that text replaces {VoucherHead}. The builder is
 * cleared and AddVoucherDetail fills it again with one block per detail row for {VoucherDetail}.
 * Column order, visibility, titles and decimal precision come from the display solution, and
 * values are read from the response either by reflection or from its dynamic key/value lists.
 * Field text is HTML-encoded before it is placed in the markup.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.BP.MB.OrderShare;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Lanmeria.T.MiniProgram.Model;


namespace Ufida.T.SA.BP
{
    /// <summary>
    /// Holds the page title and the builder that collects section markup, first for the head and
    /// then for the detail.
    /// </summary>
    public class OrderShareTemplate
    {
        /// <summary>
        /// Comma-separated header field names that AddVoucherHead never renders, even when the
        /// display solution marks them visible; matching is exact and case-sensitive against the
        /// split array.
        /// </summary>
        private string noShowFields = "VoucherAuditedDate,TotalSaleOutQuantity,TotalQuantity,VoucherAuditState,VoucherSaleOutState,VoucherSaleInvoiceState,VoucherSaleState,SaleInvoiceVoucherCode,SaleInvoiceVoucherNo,NotSaleOutQuantity";
        /// <summary>
        /// Static, so it is shared by every instance; it holds the loaded template text weakly, so
        /// the garbage collector may reclaim it, after which GetOrderShareTemplate reads the
        /// resource again.
        /// </summary>
        private static WeakReference wr;
        /// <summary>
        /// The title is later shown in the page heading with 查看 appended by GetTemplate.
        /// </summary>
        public OrderShareTemplate(string title)
        {
            template = new StringBuilder();
            VoucherTitle = title;
        }

        
        private string VoucherTitle { get; set; }
        /// <summary>
        /// Collects section markup; GetTemplate reads it once for the head and once for the detail,
        /// and clears it in between.
        /// </summary>
        public StringBuilder template;

        /// <summary>
        /// 小区块
        /// </summary>
        public string MinSection
        {
            get
            {
                // {Title} and {Value} are filled by GetMinSection with plain string replacement,
                // so both must already be encoded by the caller.
                return "<div class=\"t-item\"><div class=\"am-wingblank am-wingblank-lg\"><span class=\"t-label\">{Title}</span><span class=\"t-text\">{Value}</span></div></div>";
            }
        }
        /// <summary>
        /// 存货名称
        /// </summary>
        public string InventorySection
        {
            get
            {
                return "<div class=\"am-flexbox t-item am-flexbox-align-center\"><div class=\"am-flexbox-item t-text-ellipsis\"><span class=\"t-text\">{InventoryName}</span></div></div>";
            }
        }

        /// <summary>
        /// 存货图片、编码及名称
        /// </summary>
        public string InventoryImageFileSection
        {
            get
            {
                // {ImageClass} switches the layout class depending on whether an image is shown,
                // and {Image} is either empty or a filled ImageSection.
                return "<div class=\"am-flexbox t-item am-flexbox-align-center {ImageClass}\">{Image}<div class=\"specil-item-right\"><span>{InventoryCode}</span>{InventoryName}</div></div>";
            }
        }

        /// <summary>
        /// 图片
        /// </summary>
        public string ImageSection
        {
            get
            {
                // {FilePath} is replaced with the HTML-encoded image URL by
                // GetInventoryImageFileSection.
                return "<div class=\"specil-item-left\" {height: 0.66rem;}><img class=\"left-logo\" src=\"{FilePath}\"></div>";
            }
        }

        /// <summary>
        /// 详细区块
        /// </summary>
        public string DetailSection
        {
            get
            {
                // Holds two label/value cells per row; GetDetailSection leaves the second cell
                // blank when only one field is left.
                return "<div class=\"am-flexbox t-item am-flexbox-align-center\"><div class=\"am-flexbox-item t-text-ellipsis\"><span class=\"t-label\">{Label1}</span><span class=\"t-text\">{Value1}</span></div><div class=\"am-flexbox-item t-text-ellipsis\"><span class=\"t-label\">{Label2}</span><span class=\"t-text\">{Value2}</span></div></div>";
            }
        }

        private string Title
        {
            get
            {
                return "{Title}";
            }
        }

        private string Value
        {
            get
            {
                return "{Value}";
            }
        }



        /// <summary>
        /// 获得解析好的模板
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="adpter"></param>
        /// <returns></returns>
        public string GetTemplate(SADTO dto,MiniProgramAdapter adpter, ViewModelDisplaySolution columsetSolution)
        {
            // The page text comes from the cached embedded resource and still contains the
            // {OrderShareTitle}, {VoucherHead} and {VoucherDetail} placeholders.
            var template = GetOrderShareTemplate();

            var service = ServiceFactory.getService();

            // The adapter turns the voucher DTO into the view-model response that the head and
            // detail builders read.
            var viewModelData = adpter.GetData(dto);

            // For example, a title of 销售订单 gives a heading of 销售订单查看.
            var result = template.Replace("{OrderShareTitle}", VoucherTitle + "查看");

            AddVoucherHead(viewModelData, columsetSolution);

            var tempResult1 = result.Replace("{VoucherHead}", this.template.ToString());

            // The clear is required here; without it the {VoucherDetail} placeholder would receive
            // the head blocks again, followed by the detail rows.
            this.template.Clear();
            AddVoucherDetail(viewModelData, columsetSolution);

            return tempResult1.Replace("{VoucherDetail}", this.template.ToString());
        }

        /// <summary>
        /// 获得解析好的通用模板
        /// </summary>
        /// <param name="columnData"></param>
        /// <param name="columsetSolution"></param>
        /// <returns></returns>
        public string GetTemplate(MiniProgramViewModelDataResponse columnData, ViewModelDisplaySolution columsetSolution)
        {
            // Follows the same flow as the DTO overload, but starts from a response that is
            // already built, so no adapter call is needed.
            var template = GetOrderShareTemplate();

            var result = template.Replace("{OrderShareTitle}", VoucherTitle + "查看");

            AddVoucherHead(columnData, columsetSolution);

            var tempResult1 = result.Replace("{VoucherHead}", this.template.ToString());

            this.template.Clear();
            AddVoucherDetail(columnData, columsetSolution);

            return tempResult1.Replace("{VoucherDetail}", this.template.ToString());
        }

        /// <summary>
        /// Returns the page text through the static weak reference. The first call creates the
        /// reference holding freshly read text. If the collector later clears Target, the resource
        /// is read again and stored back into the same reference.
        /// </summary>
        private string GetOrderShareTemplate()
        {
            if (wr == null)
            {
                // GetManifestResourceStream returns null when the name does not match an embedded
                // resource, and StreamReader then throws, so this name must match the resource's
                // manifest name exactly.
                var template = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Ufida.T.SA.BP.MB.OrderShare.OrderShareTemplate.sharetemplate.html")).ReadToEnd();


                wr = new WeakReference(template);
            }

            var result = default(string);


            // Target can be null here only when the text was collected after an earlier call;
            // right after creation it normally still holds the text.
            if (wr.Target == null)
            {
                var template = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Ufida.T.SA.BP.MB.OrderShare.OrderShareTemplate.sharetemplate.html")).ReadToEnd();

                wr.Target = template;
                result = template;
            }
            else
            {
                result = wr.Target.ToString();
            }

            return result;
        }

        private void AddVoucherHead(MiniProgramViewModelDataResponse dto, ViewModelDisplaySolution dt)
        {
            var noShowFieldArr = noShowFields.Split(',');
            
            // Only Header columns are taken, in ascending position order, so the blocks appear in
            // the order configured in the display solution.
            foreach(var item in dt.items.Where(a=>a.groupCode == "Header").OrderBy(a=>a.position))
            {
                // A column is rendered only when it is not excluded by noShowFields and is marked
                // both canDisplay and display.
                if (item.groupCode == "Header" &&!noShowFieldArr.Contains(item.name) && item.canDisplay && item.display)
                {
                    var fieldName = item.name;
                    var title = item.title;

                    // This resolves to the response overload of GetFieldValue; a null result
                    // leaves value as an empty string, so value is never null below.
                    var temp = GetFieldValue(dto, fieldName);
                    var value = string.Empty;

                    if (temp != null)
                    {
                        value = temp.ToString();
                    }
                    // Fields whose name contains defdecm are reformatted to the column precision
                    // when their text parses as a decimal; for example, "12.5" with precision 2
                    // passes 12.5 and 2 to SCMFormat.FormatDecimal. Text that does not parse is
                    // kept as it is.
                    if (fieldName.IndexOf("defdecm") >= 0)
                    {
                        decimal i;
                        if (value != null && decimal.TryParse(value.ToString(), out i))
                        {
                            value = SCMFormat.FormatDecimal(i, item.precision).ToString();
                        }
                    }
                    // VoucherStateName is not encoded here because ResolveStateName encodes each
                    // word and adds its own span markup; encoding the result afterwards would
                    // escape those spans.
                    if(fieldName== "VoucherStateName")
                    {
                        value = ResolveStateName(value);
                    }
                    else
                    {
                        value = WebUtility.HtmlEncode(value);
                    }
                    // The title is encoded here, and value has already been encoded on both
                    // branches above.
                    template.Append(GetMinSection(WebUtility.HtmlEncode(title), value));
                }
            }
        }
        /// <summary>
        /// 单据状态中间有空格的需要特殊处理
        /// </summary>
        private string ResolveStateName(string voucherSateName)
        {
            
                // Splits on single spaces, so only extra spaces produce empty pieces. For example,
                // "A  B" splits into "A", "" and "B", which gives a span for A, then &nbsp;, then
                // a span for B. A single space between words adds no &nbsp;.
                var stateNames = voucherSateName.Split(' ');
                string stateName = string.Empty;
                foreach (var stateNameItem in stateNames)
                {
                    if (stateNameItem.Trim() == string.Empty)
                    {
                        stateName += "&nbsp;";
                        continue;
                    }
                    else if(stateNameItem.IndexOf("未")>=0|| stateNameItem.IndexOf("部分")>=0)
                    {
                    stateName += "<span class=\"noaudit\">" + WebUtility.HtmlEncode(stateNameItem) + "</span>";
                    continue;
                }
                    else
                    {
                    stateName += "<span class=\"audit\">" + WebUtility.HtmlEncode(stateNameItem) + "</span>";
                    continue;
                }
                }
                
               return stateName;
            
        }

        /// <summary>
        /// For each detail row, this writes a wrapper div and then walks the Detail columns by
        /// position. An InventoryCodeName column adds a name block. The first visible code, name or
        /// image column adds one combined inventory block. Every other visible column is paired
        /// with the next one into a two-cell row.
        /// </summary>
        private void AddVoucherDetail(MiniProgramViewModelDataResponse dto, ViewModelDisplaySolution dt)
        {
            var showInventoryImg =false;
            var showInventoryName =false;
            var showInventoryCode =false;
            var showInventoryInfo = false;

            foreach (MiniProgramViewModelDetailResponse dtoDetail in dto.MiniProgramViewModelDetailResponses)
            {
               
                // The flags and the pending pair are reset for each detail row, so every row gets
                // its own inventory block and starts its pairing on the left cell.
                showInventoryImg = false;
                showInventoryName = false;
                showInventoryCode = false;
                showInventoryInfo = false;
                // A pairCount of 0 means no left cell is pending, and 1 means label and value 1
                // are waiting for a partner.
                int pairCount = 0;
                string currentLabel_1 = string.Empty;
                string currentLabel_2 = string.Empty;
                string currentValue_1 = string.Empty;
                string currentValue_2 = string.Empty;

                template.Append("<div class=\"am-wingblank1-item\">");
                foreach (var item in dt.items.OrderBy(a=>a.position))
                {
                    if (item.groupCode != "Detail")
                    { continue; }
                    if (item.display && item.canDisplay)
                    {
                        // InventoryCodeName is matched case-sensitively, while the three inventory
                        // columns below are matched ignoring case.
                        if (item.code == "InventoryCodeName")
                        {
                            template.Append(GetInventorySection(dtoDetail.InventoryCodeName));
                        }
                        else if (item.code.ToLower()== "InventoryCode".ToLower() || item.code.ToLower() == "InventoryName".ToLower() || item.code.ToLower()=="InventoryDefaultImageUrl".ToLower())
                        {
                      

                            // showInventoryInfo makes sure there is only one combined block per
                            // row, even when the code, name and image columns are all visible; the
                            // block appears at the position of the first of them.
                            if (!showInventoryInfo)
                            {
                            // Visibility is read from every item with a matching code, whatever
                            // its groupCode; when several match, the last one decides.
                            foreach (var inventoryImage in dt.items.Where(item1 => item1.code.ToLower() == "InventoryDefaultImageUrl".ToLower()))
                            {
                                showInventoryImg = inventoryImage.canDisplay && inventoryImage.display;
                            }
                            foreach (var code in dt.items.Where(item1 => item1.code.ToLower() == "InventoryCode".ToLower()))
                            {
                                showInventoryCode = code.canDisplay && code.display;
                            }
                            foreach (var name in dt.items.Where(item1 => item1.code.ToLower() == "InventoryName".ToLower()))
                            {
                                showInventoryName = name.canDisplay && name.display;
                            }
                            template.Append(GetInventoryImageFileSection(showInventoryImg, dtoDetail.InventoryDefaultImageUrl, showInventoryCode, dtoDetail.InventoryCode, showInventoryName, dtoDetail.InventoryName));
                            showInventoryInfo = true;
                        }
                        }
                        else
                        {
                            // Fields alternate between the left and right cells. For example,
                            // visible columns Quantity, Price and Amount give a Quantity|Price
                            // row, and Amount is then written alone by the flush after the loop.
                            if (pairCount == 0)
                            {
                                currentLabel_1 = item.title;
                                string fieldName = item.name;
                                object fieldValue = GetFieldValue(dtoDetail, fieldName);
                                if (fieldValue != null)
                                {
                                    // When the value is null, currentValue_1 stays empty because
                                    // it was reset after the previous pair.
                                    currentValue_1 = fieldValue.ToString();
                                }
                                if (fieldName.IndexOf("defdecm") >= 0)
                                {
                                    decimal i;
                                    if (currentValue_1 != null && decimal.TryParse(currentValue_1.ToString(), out i))
                                    {
                                        currentValue_1 = SCMFormat.FormatDecimal(i, item.precision).ToString();
                                    }
                                }
                                pairCount++;
                            }
                            else
                            {
                                currentLabel_2 = item.title;
                                string fieldName = item.name;
                                object fieldValue = GetFieldValue(dtoDetail, fieldName);
                                if (fieldValue != null)
                                {
                                    currentValue_2 = fieldValue.ToString();
                                }
                                if (fieldName.IndexOf("defdecm") >= 0)
                                {
                                    decimal i;
                                    if (currentValue_2 != null && decimal.TryParse(currentValue_2.ToString(), out i))
                                    {
                                        currentValue_2 = SCMFormat.FormatDecimal(i, item.precision).ToString();
                                    }
                                }
                                // The labels and values are encoded inside GetDetailSection, and
                                // the pending state is then reset so the next field starts a new
                                // row.
                                template.Append(GetDetailSection(currentLabel_1, currentValue_1, currentLabel_2, currentValue_2));
                                currentLabel_1 = string.Empty;
                                currentLabel_2 = string.Empty;
                                currentValue_1 = string.Empty;
                                currentValue_2 = string.Empty;
                                pairCount = 0;
                            }
                        }
                    }
                }
                // Writes an odd trailing field; label 2 is still empty, so the right cell is left
                // blank.
                if (pairCount == 1)
                {
                    template.Append(GetDetailSection(currentLabel_1, currentValue_1, currentLabel_2, currentValue_2));
                }
                template.Append("</div>");
            }
        }

        private object GetFieldValue(MiniProgramViewModelDataResponse dto, string fieldName)
        {
            // Names containing pubuserdef or priuserdef are user-defined fields, looked up in
            // DynamicPropertyKeys with the value read from the same index of
            // DynamicPropertyValues. A missing key gives an empty string rather than null.
            if (fieldName.IndexOf("pubuserdef") >= 0 || fieldName.IndexOf("priuserdef") >= 0)
                {


                if (dto.DynamicPropertyKeys.Contains(fieldName))
                {
                    var index = dto.DynamicPropertyKeys.IndexOf(fieldName);
                    if (index >= 0)
                    {
                        return dto.DynamicPropertyValues[index];
                    }
                }
                return string.Empty;
            }
            else
            {
                // The column name must match a public property of the response exactly; otherwise
                // GetProperty returns null and this call throws.
                return dto.GetType().GetProperty(fieldName).GetValue(dto);
            }
        }
        /// <summary>
        /// Same lookup as the response overload, applied to one detail row, so detail columns
        /// resolve against that row's own dynamic keys and properties.
        /// </summary>
        private object GetFieldValue(MiniProgramViewModelDetailResponse dto, string fieldName)
        {
            if (fieldName.IndexOf("pubuserdef") >= 0 || fieldName.IndexOf("priuserdef") >= 0)
            {


                if (dto.DynamicPropertyKeys.Contains(fieldName))
                {
                    var index = dto.DynamicPropertyKeys.IndexOf(fieldName);
                    if (index >= 0)
                    {
                        return dto.DynamicPropertyValues[index];
                    }
                }
                return string.Empty;
            }
            else
            {
                return dto.GetType().GetProperty(fieldName).GetValue(dto);
            }
        }
        /// <summary>
        /// A dotted path such as Customer.Name is read one segment at a time with
        /// DTO.GetFieldValue. The walk returns null as soon as a segment is null, and it returns
        /// the Name of the first EnumItem it meets. When an intermediate value is not a DTO, the
        /// remaining segments leave it unchanged and it is returned as it is. A name without a dot,
        /// or one starting with a dot, is read directly.
        /// </summary>
        private object GetFieldValue(Ufida.T.EAP.Domains.DTO dto, string fieldName)
        {
            if (fieldName.IndexOf(".") > 0)
            {
                var fields = fieldName.Split('.');
                var tempDto = (object)dto;

                if (tempDto == null)
                {
                    return null;
                }
                for (int i = 0; i < fields.Length; i++)
                {
                    fieldName = fields[i];
                    if (tempDto == null)
                    {
                        return null;
                    }
                    else if (tempDto is Ufida.T.EAP.Domains.DTO)
                    {
                        tempDto = GetFieldValue((Ufida.T.EAP.Domains.DTO)tempDto, fieldName);
                        if (tempDto == null)
                        {
                            return null;
                        }
                    }
                    if (tempDto.GetType() == typeof(EnumItem))
                    {
                        return ((EnumItem)tempDto).Name;
                    }
                }
                return tempDto;
            }
            else
            {
                return dto.GetFieldValue(fieldName);
            }
        }

        private void AddVoucherSign()
        {
            // Appends one block labelled 单据类型 with the page title as its value.
            var section = GetMinSection("单据类型", VoucherTitle);
            template.Append(section);
        }


        /// <summary>
        /// Plain replacement with no encoding; callers pass text that is already encoded.
        /// </summary>
        private string GetMinSection(string title, string value)
        {
            return MinSection.Replace("{Title}", title).Replace("{Value}", value);
        }

        private string GetInventorySection(string inventoryName)
        {
            return InventorySection.Replace("{InventoryName}", WebUtility.HtmlEncode(inventoryName));
        }

        /// <summary>
        /// Each part is blanked when it is hidden. A visible code is encoded and bracketed, so A001
        /// becomes [A001]. Without an image the specil-item class is used; with one,
        /// specil-item-image is used and the filled image markup is inserted.
        /// </summary>
        private string GetInventoryImageFileSection(bool displayInventoryDefaultImage, string InventoryDefaultImageUrl, bool displayInventoryCode, string InventoryCode, bool displayInventoryName, string InventoryName)
        {
            var s = InventoryImageFileSection;

            string image;
            string imageClase;
            if (!displayInventoryDefaultImage)
            {
                imageClase = "specil-item";
                image = string.Empty;
            }
            else
            {
                imageClase = "specil-item-image";
                image = this.ImageSection;
                image = image.Replace("{FilePath}", WebUtility.HtmlEncode(InventoryDefaultImageUrl));
            }
            if (!displayInventoryCode)
            {
                InventoryCode = string.Empty;
            }
            else
            {
                InventoryCode = "[" + WebUtility.HtmlEncode(InventoryCode) + "]";
            }
            if (!displayInventoryName)
            {
                InventoryName = string.Empty;
            }
            else
            {
                InventoryName = WebUtility.HtmlEncode(InventoryName);
            }
            return s.Replace("{ImageClass}", imageClase).Replace("{Image}", image).Replace("{InventoryCode}", InventoryCode).Replace("{InventoryName}", InventoryName);
        }

        /// <summary>
        /// Label 1 and both values are encoded, and a colon is appended to each label, so 数量
        /// becomes 数量:. An empty label 2 leaves the whole right cell blank, which is how a trailing
        /// odd field is drawn.
        /// </summary>
        private string GetDetailSection(string label1,string value1,string label2,string value2)
        {
            label1 = WebUtility.HtmlEncode(label1);
            value1 = WebUtility.HtmlEncode(value1);
            value2 = WebUtility.HtmlEncode(value2);
            if(string.IsNullOrEmpty(label2))
            {
                return DetailSection.Replace("{Label1}", label1+":").Replace("{Value1}", value1).Replace("{Label2}", "").Replace("{Value2}", "");
            }
            else
            {
                return DetailSection.Replace("{Label1}", label1 + ":").Replace("{Value1}", value1).Replace("{Label2}", WebUtility.HtmlEncode(label2) + ":").Replace("{Value2}", value2);
            }

        }
        }
    }
