/*
 * Handles several query-string-driven jobs on one page: recording a batch of inventory image
 * uploads, moving single uploads out of cloud temp storage, saving plain file uploads, showing a
 * stored image, and sending an Excel input template. Page_Load chooses the job in a fixed order:
 * the batchsave log first, then the cloud or local upload path depending on whether the attachment
 * service reports cloud publishing, then the display or Excel branch. Each branch that writes a
 * response ends it with Response.End, so only one job answers a request. The ifr image control is
 * added in Page_PreLoad and only gets its ImageUrl later, in Page_Load.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.EAP.Voucher.WebController;   //引入客户端voucher封装好的类
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Image = Lanmeria.EAP.TSystem.Web.UI.WebControls.Image;
using Unit = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit;
using FileInfo = Ufida.T.EAP.SystemObject.FileInfo;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Lanmeria.EAP.RWS.Base.Contexts;
using PowerRequest = Lanmeria.EAP.RWS.UIP.App_Code.PowerRequest;
using Ufida.T.BAP.Base.Util;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Base;
using System.Text;
using System.Linq;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.VoucherExt.Interface;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.EAP.Excel;
using Aspose.Cells;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.FileHandle.DTO;
using Ufida.T.EAP.DataStruct.SystemVo;
using Newtonsoft.Json;
using Ufida.T.EAP.OSS.OSSHelper;
using Ufida.T.EAP.OSS.Interface;

namespace Lanmeria.EAP.RWS.UIP.CommonPage
{
    /// <summary>
    /// Page whose Page_Load runs every job; the helper methods below format images, write the Excel
    /// template and set up an admin session.
    /// </summary>
    public class imgpreview : PageAspx
    {
        
        /// <summary>
        /// Preview image, sized 420 by 410 pixels; Page_Load points it at an image when the "img"
        /// query value is given or when the "ifr" query value asks for iframe display instead of
        /// streaming bytes.
        /// </summary>
        readonly Image ifr = new Image
        {
            ID = "ifr",
            Width = new Unit("420px"),
            Height = new Unit("410px")
        };
        /// <summary>
        /// Set to 1 in Page_Load when the attachment service reports cloud publishing; 1 selects
        /// the OSS upload branch, 0 selects the Request.Files upload branch.
        /// </summary>
        private int isSaas = 0;
        /// <summary>
        /// Resolved once per page instance through ServiceFactory; Page_Load uses it for inventory
        /// image counts, image string lookups and updates, single uploads and GetImage lookups.
        /// </summary>
        private IImageUploadService ImageUploadService = (IImageUploadService)ServiceFactory.getService();
        FileInfo info = new FileInfo();
        /// <summary>
        /// Adds ifr before Page_Load runs, so the control already exists when Page_Load sets its
        /// ImageUrl.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(ifr);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        public static UserInfo userInfor;
        /// <summary>
        /// Runs the jobs in order: clear caching, detect cloud mode, batch log, uploads, then
        /// display or Excel; every path that produces output ends the response itself.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs first so that every response from this page, JSON, image or workbook, carries
            // headers that forbid caching.
            ClearCache();

            IAttachmentService attachmentService = (ServiceFactory.getService()) as IAttachmentService;
            if (attachmentService.IsPublishCloud())
            {
                isSaas = 1;
            }
            HttpPostedFile file;
            // Current user from the request context; its UserID goes into the batch log and its
            // CloudUserId and OrgId build the OSS helpers below.
            UserInfo userInfor = TPContext.Current.User as UserInfo;
            #region 批量上传图片
            // Batch job: the "success", "error" and "bigsize" query values are JSON arrays of
            // ImgInfo; rejected files become log details, accepted files are attached to their
            // inventory records, and a JSON summary is written.
            if (TQueryString("type") == "batchsave")
            {
                var success = TQueryString("success");
                var error = TQueryString("error");
                var bigsize = TQueryString("bigsize");
                var opr = TQueryString("opr");


                EAP_Inventory_ImgUploadLog sheetinfo = new EAP_Inventory_ImgUploadLog();
                List<Eap_UserImageUploadLog_Detail> sheetdetailinfo = new List<Eap_UserImageUploadLog_Detail>();

                // Log header for this batch; its new lowercase GUID id links every detail row
                // created below.
                sheetinfo.userId = userInfor.UserID;
                sheetinfo.isdown = 0;
                sheetinfo.id = Guid.NewGuid().ToString().ToLower();
                sheetinfo.imgcount = 0;
                sheetinfo.createtime = DateTime.Now;
                sheetinfo.companyId = "0";

                // Each client-reported error becomes a detail row with the client message as the
                // failure reason; fileType is filled with the file name as well.
                var sourceerrors = JsonConvert.DeserializeObject<List<ImgInfo>>(error);
                foreach (var v1 in sourceerrors)
                {
                    var errorinfo = new Eap_UserImageUploadLog_Detail();
                    errorinfo.inventory_uploadimg_logId = sheetinfo.id;
                    errorinfo.fileType = v1.filename;
                    errorinfo.fileSize = v1.size.ToString();
                    errorinfo.fileName = v1.filename;
                    errorinfo.failReason = v1.msg;
                    sheetdetailinfo.Add(errorinfo);
                }

                // Files the client rejected for size are logged in the same way as the errors
                // above.
                var sourcebigsize = JsonConvert.DeserializeObject<List<ImgInfo>>(bigsize);
                foreach (var v2 in sourcebigsize)
                {
                    var errorinfo = new Eap_UserImageUploadLog_Detail();
                    errorinfo.inventory_uploadimg_logId = sheetinfo.id;
                    errorinfo.fileType = v2.filename;
                    errorinfo.fileSize = v2.size.ToString();
                    errorinfo.fileName = v2.filename;
                    errorinfo.failReason = v2.msg;
                    sheetdetailinfo.Add(errorinfo);
                }

                try
                {
                    var sourcesuccess = JsonConvert.DeserializeObject<List<ImgInfo>>(success);

                    // An empty success list skips all storage work, but the log is still written
                    // below.
                    if (sourcesuccess.Count != 0)
                    {
                        // Reduces the successes to distinct inventory codes, so each code appears
                        // once in the lookup list.
                        var result2 = sourcesuccess.GroupBy(s => s.code).Select(s => new { code = s.Key });
                        string strinv = string.Empty;
                        foreach (var v in result2)
                        {
                            // Builds a quoted, comma-separated list with single quotes doubled;
                            // codes A1 and O'K give "'A1','O''K',", and the trailing comma is
                            // trimmed next.
                            strinv = strinv + "'" + (v.code + string.Empty).Replace("'", "''") + "',";
                        }

                        strinv = strinv.TrimEnd(',');

                        // Returns one row per code, carrying the current image string, the image
                        // count and the code, which drive the per-code loop below.
                        var ss = ImageUploadService.GetInventoryImgNum(strinv);

                        var ossHelper = new OssPubBucketHelper(userInfor.CloudUserId, userInfor.OrgId, "");

                        foreach (var item in ss)
                        {

                            // Semicolon-separated stored image names, one of which may end in
                            // ":default"; new names are appended to this string.
                            var imgInfo = item.imageFile; //原来数据库Voucher表的图片信息

                            List<FileInfo> fileinfolist = new List<FileInfo>();
                            
                            // Five images per inventory is the cap: when five already exist, every
                            // file sent for that code is logged as a failure and nothing is moved.
                            if (item.imageCount >= 5)
                            {
                                foreach (var v2 in sourcesuccess.Where(s => s.code == item.code).ToList())
                                {
                                    var errorinfo = new Eap_UserImageUploadLog_Detail();
                                    errorinfo.inventory_uploadimg_logId = sheetinfo.id;
                                    errorinfo.fileType = v2.filename;
                                    errorinfo.fileSize = v2.size.ToString();
                                    errorinfo.fileName = v2.filename;
                                    errorinfo.failReason = "该存货已存在5张图片";
                                    sheetdetailinfo.Add(errorinfo);
                                }
                                continue;
                            }

                            int importsum = 0;

                            // Files are taken in file-name order, and only the first 5 -
                            // imageCount are accepted; with imageCount 3 and four files, the first
                            // two are stored and the last two are logged.
                            foreach (var v2 in sourcesuccess.Where(s => s.code == item.code).OrderBy(s => s.filename).ToList())
                            {

                                if (importsum >= 5 - item.imageCount)
                                {
                                    var errorinfo = new Eap_UserImageUploadLog_Detail();
                                    errorinfo.inventory_uploadimg_logId = sheetinfo.id;
                                    errorinfo.fileType = v2.filename;
                                    errorinfo.fileSize = v2.size.ToString();
                                    errorinfo.fileName = v2.filename;
                                    errorinfo.failReason = "该存货已存在5张图片";
                                    sheetdetailinfo.Add(errorinfo);
                                    continue;
                                }

                                //上传至OSS服务器
                                string imgname = Guid.NewGuid().ToString().ToLower() + v2.filename.Substring(v2.filename.LastIndexOf("."));//文件名
                                // Moves the temp upload, found by its original name, to the new
                                // name and returns the path stored as FilePath.
                                string s = ossHelper.MoveFileFromTmp(v2.filename, imgname);
                                FileInfo info = new FileInfo();
                                info.VoucherName = "Inventory";
                                info.FileName = imgname;  //文件名
                                info.FileType = v2.filename.Substring(v2.filename.LastIndexOf(".")); //文件类型
                                info.FileSize = v2.size;
                                info.Creater = "".ToString();
                                info.DtoID = 0;
                                info.FilePath = s;//文件路径
                                fileinfolist.Add(info);

                                string[] spilt = v2.filename.Split('@');


                                string img = spilt[1].Split('.')[0];

                                //上传图片信息存储
                                if (img == "01")
                                {
                                    imgInfo = imgInfo.Replace(":default", "");
                                    imgInfo = imgInfo + imgname + ":default;";
                                }
                                else
                                {
                                    imgInfo = imgInfo + imgname + ";";
                                }

                                importsum++;
                            }

                            // Writes the file records and the updated image string for the code
                            // only when at least one file was accepted for it.
                            if (fileinfolist.Count > 0)
                            {
                                ImageUploadService.UpdateVoucherImageInfoBatch(fileinfolist, item.code, imgInfo);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                // The log header and all detail rows are saved in one call, even when the detail
                // list is empty.
                try
                {
                    ((IImageUploadLogService)ServiceFactory.getService()).InserImgLog(sheetinfo, sheetdetailinfo);
                }

                catch (Exception)
                {
                    throw;
                }

                // "0" tells the client there are no failure rows; otherwise the log id is returned
                // so the failures can be looked up.
                var errorlog = "0";
                if (sheetdetailinfo.Count > 0)
                {
                    errorlog = sheetinfo.id;
                }


                var state = "success";
                var msg = "处理完成";


                // Hand-built JSON; state and msg are fixed here, and errorlog carries either "0"
                // or the log id.
                var returnjson = "{\"state\":\"" + state + "\",\"msg\":\"" + msg + "\",\"errorlog\":\"" + errorlog + "\"}";


                Response.ContentType = "text/json";

                Response.Write(returnjson);

                // Ends the request, so none of the branches below run for a batch.
                Response.End();

            } 
            #endregion
            


            // The cloud branch acts only when an "action" value is present, and only "save" is
            // handled.
            if (isSaas == 1)
            {
                string action = TQueryString("action");
                if(!string.IsNullOrEmpty(action) )
                {
                    var ossHelper = new OssPubBucketHelper(userInfor.CloudUserId, userInfor.OrgId, "");
                    // Base name of the stored object; the extension from the uploaded name is
                    // appended in each save path.
                    string imgname = Guid.NewGuid().ToString().ToLower();//文件名
                    if (action == "save")
                    {
                        var success = "0";
                        string sourcepath = string.Empty;
                        string s = "";

                        string FileName = TQueryString("fileName");
                        string msg = "success";
                        string sourceName = FileName;

                        string voucherid = string.Empty;

                        if (TQueryString("type") == "batchsave")
                        {
                            var t1 = FileName.Split('@');

                            FileName = t1[1];

                            voucherid = t1[0];
                            string imgInfo = ImageUploadService.GetVoucherImageInfo(voucherid);
                            // Counts non-empty semicolon entries; "a.jpg;b.jpg:default;" counts as
                            // 2, and five or more refuses the upload.
                            if (imgInfo.ToString().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Length >= 5)
                            {
                                msg = "图片已经达到5张";
                                // The refusal JSON returns the original name under "filename" with
                                // the limit message.
                                success = "{\"filename\":\"" + sourceName + "\",\"msg\":\"" + msg + "\"}";
                                Response.ContentType = "text/json";

                                Response.Write(success);

                                Response.End();
                            }
                            else
                            {

                                imgname = imgname + FileName.Substring(FileName.LastIndexOf("."));//文件名

                                s = ossHelper.MoveFileFromTmp(sourceName, imgname);

                                int filesize = 0;
                                try
                                {
                                    // A missing or non-numeric fileSize is swallowed here, leaving
                                    // the size at 0.
                                    filesize = Int32.Parse(TQueryString("fileSize"));
                                }
                                catch (Exception)
                                {


                                }

                                FileInfo info = new FileInfo();
                                info.VoucherName = "Inventory";
                                info.FileName = imgname;  //文件名
                                info.FileType = FileName.Substring(FileName.LastIndexOf(".")); //文件类型
                                info.FileSize = filesize;
                                info.Creater = "".ToString();
                                info.DtoID = 0;
                                info.FilePath = s;//文件路径

                                // Same default rule as the batch job, but the number is the part
                                // of the name after '@' before its first dot, so "01.jpg" becomes
                                // the default image.
                                if (FileName.Split('.')[0] == "01")
                                {
                                    imgInfo = imgInfo.Replace(":default", "");
                                    imgInfo = imgInfo + imgname + ":default;";
                                }
                                else
                                {
                                    imgInfo = imgInfo + imgname + ";";
                                }

                                //上传至OSS服务器

                                ImageUploadService.UpdateVoucherImageInfo(info, voucherid, imgInfo);

                                // Success JSON echoes the original name so the client can match
                                // the reply to its file.
                                success = "{\"sourcename\":\"" + sourceName + "\",\"msg\":\"" + msg + "\"}";
                                Response.ContentType = "text/json";

                                Response.Write(success);

                                Response.End();
                            }
                        }
                        else
                        {
                            // Plain save: the name carries no record id, and the file is moved
                            // with the five-argument MoveFileFromTmp overload using fixed
                            // arguments.
                            imgname = imgname + FileName.Substring(FileName.LastIndexOf("."));//文件名

                            s = ossHelper.MoveFileFromTmp(FileName, "AA", "AA1022", "pic", imgname);

                            var imgUrl = s;
                            FileInfo info = new FileInfo();
                            info.VoucherName = "Inventory";
                            info.FileName = imgname;  //文件名
                            info.FileType = FileName.Substring(FileName.LastIndexOf(".")); //文件类型
                            // Reads the lowercase "filesize" key; Int32.Parse throws on a missing
                            // or non-numeric value, and this path has no local catch.
                            info.FileSize = Int32.Parse(TQueryString("filesize"));
                            info.Creater = "".ToString();
                            info.DtoID = 0;
                            info.FilePath = s;//文件路径

                            //上传至OSS服务器
                            ImageUploadService.UploadImage(info);

                            // Returns the storage URL, the generated name and the original name so
                            // the client can show and later refer to the image.
                            success = "{\"imgurl\":\"" + imgUrl + "\",\"imgname\":\"" + imgname + "\",\"sourcename\":\"" + sourceName + "\",\"msg\":\"" + msg + "\"}";
                            Response.ContentType = "text/json";

                            Response.Write(success);

                            Response.End();
                        }
                   
                    }
                }
                
            }
            else
            {
                // Local mode: the first non-empty file with a name is saved through
                // ImageUploadHelper with a 10 * 1024 * 1024 = 10,485,760 byte limit, its generated
                // GUID name is written back, and the response ends, so any later files are not
                // handled.
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    file = Request.Files[i];
                    if (file != null)
                    {
                        if (file.ContentLength != 0)
                        {
                            if (!String.IsNullOrEmpty(file.FileName))
                            {
                                var iuh = new ImageUploadHelper();
                                iuh.OFileName = Guid.NewGuid().ToString();
                                iuh.Size = 10 * 1024 * 1024;
                                iuh.UpLoadIMG(file);
                                Response.Clear();
                                Response.Write(iuh.OFileName);
                                Response.End();
                            }
                        }

                    }
                }
            }

            try
            {
                // Display precedence: an explicit "img" URL, then Excel export when "Para" or
                // "ExcelName" is given, then the FileName lookup.
                if (TQueryString("img") != string.Empty)
                {
                    ifr.ImageUrl = TQueryString("img").Trim();
                }
                else if (TQueryString("Para") != string.Empty || TQueryString("ExcelName") != string.Empty)
                {
                    string fields = TQueryString("Para").Trim();
                    // The workbook name is UTF-8 URL-encoded and given ".xlsx"; a missing OpenType
                    // becomes "0", which CreateExcel sends as an attachment.
                    string fileName = HttpUtility.UrlEncode(TQueryString("ExcelName").Trim(), Encoding.UTF8);
                    if (TQueryString("OpenType") == string.Empty)
                        CreateExcel(fields, fileName + ".xlsx", "0");
                    else
                        CreateExcel(fields, fileName + ".xlsx", TQueryString("OpenType"));
                }
                else
                {
                    string FileName = string.Empty;
                    if (TQueryString("FileName") != string.Empty)
                    {
                        FileName = TQueryString("FileName");
                        if (FileName != null)
                        {
                            // FileName may be a stored image string; the first entry containing
                            // "default" is picked with ":default" removed, so
                            // "a.jpg;b.jpg:default;" gives "b.jpg", and with no match the whole
                            // string is kept.
                            string[] sourceImg = FileName.Split(';');
                            int iTempImgCounts = sourceImg.Length;
                            if (iTempImgCounts > 0)
                            {
                                for (int i = 0; i < iTempImgCounts; i++)
                                {
                                    if (sourceImg[i] + string.Empty != string.Empty)
                                    {
                                        int pos = sourceImg[i].IndexOf("default");
                                        if (pos > -1)
                                        {
                                            FileName = sourceImg[i].Replace(":default", string.Empty);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                        FileName = Server.MapPath("../App_Themes/Ufida/images/nopic.jpg");
                    // Local image cache folder under the application root; the service and URL
                    // branches below also resolve names against it.
                    string ImageFileDir = HttpContext.Current.Server.MapPath("~") + "\\UserImages\\";
                    // Double and single quotes are removed from the name before any path is built.
                    FileName = FileName.Replace("\"", string.Empty).Replace("'", string.Empty);

                    bool IsInIframe = TQueryString("ifr") != string.Empty;
                    // Serves the local file when it exists and either no FileName was given (the
                    // placeholder path is absolute, so Path.Combine returns it unchanged) or
                    // IsUnderDir confirms the combined path stays inside ImageFileDir.
                    if (File.Exists(Path.Combine(ImageFileDir, FileName)) && (TQueryString("FileName") == string.Empty || IsUnderDir(ImageFileDir, Path.Combine(ImageFileDir, FileName))))
                    {
                        if (IsInIframe)
                        {
                            // Iframe mode only points ifr at the cached file instead of writing
                            // the image bytes.
                            ifr.ImageUrl = Page.ResolveUrl("~/UserImages/" + FileName);
                        }
                        else
                        {
                            Response.Clear();
                            // Decodes the file and re-encodes it to the response; GetImgFormat
                            // also sets the content type.
                            System.Drawing.Image objImage = AjaxImageService.GetImageFormPath(Path.Combine(ImageFileDir, FileName));
                            if (objImage != null)
                            {
                                objImage.Save(Response.OutputStream, GetImgFormat(FileName));
                            }
                            Response.End();
                        }
                    }
                    else if (FileName != string.Empty)
                    {
                        // Looks the name up through the service with trailing semicolons removed.
                        var obj = ImageUploadService.GetImage(FileName.TrimEnd(';'));

                        Stream stream;

                        // Paths containing "aliyuncs.com" are read from OSS; one bucket name in
                        // the path selects the shared IOssBase service, and any other uses the
                        // user's OssPubBucketHelper.
                        if (obj != null && !string.IsNullOrEmpty(obj.FilePath) && obj.FilePath.Contains("aliyuncs.com"))
                        {
                            if (obj.FilePath.Contains("prod-oss-r-bj-tplus-customer")) // 生产环境图片主线
                            {
                                IOssBase ossBase = (IOssBase)ServiceFactory.getService();

                                stream = ossBase.GetObjByUri(obj.FilePath);

                            }
                            else
                            {
                                var ossHelper = new OssPubBucketHelper(userInfor.CloudUserId, userInfor.OrgId, "");
                                stream = ossHelper.GetObjByUri(obj.FilePath);
                            }

                            // With OpenWithMspaint=true the object is decoded and re-encoded so
                            // GetImgFormat can set the content type; otherwise its raw bytes are
                            // copied through unchanged.
                            if (TQueryString("OpenWithMspaint") == "true")
                            {
                                Response.Clear();
                                MemoryStream tempstream = new MemoryStream();
                                // The network stream is first copied into a MemoryStream and
                                // rewound, because Image.FromStream needs a readable, seekable
                                // stream positioned at the start.
                                byte[] buffer = new byte[327670];    //百万级大图片可以这么搞
                                int readCount;
                                while ((readCount = stream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    tempstream.Write(buffer, 0, readCount);
                                }
                                stream.Close();
                                tempstream.Position = 0;
                                System.Drawing.Image objImage = System.Drawing.Image.FromStream(tempstream);
                                if (objImage != null)
                                {
                                    objImage.Save(Response.OutputStream, GetImgFormat(FileName));
                                }
                                Response.End();
                            }
                            else
                            {
                                try
                                {
                                    //将数据流输出
                                    byte[] buffer = new byte[327670];    //百万级大图片可以这么搞
                                    int readCount;
                                    // Copies in 327670-byte chunks until Read returns 0; no
                                    // content type is set on this path.
                                    while ((readCount = stream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        Response.OutputStream.Write(buffer, 0, readCount);
                                    }
                                    stream.Close();

                                    Response.End();
                                }
                                catch (Exception ex)
                                {
                                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                                }
                            }
                        }
                        else if (obj != null && obj.FileSize > 0)
                        {
                            System.Drawing.Image objImage = AjaxImageService.GetFromBytes(obj.FileContent);
                            if (objImage != null)
                            {
                                // A name without a dot takes its extension from the record's
                                // FileType, so the format lookup below has an extension.
                                if (FileName.LastIndexOf(".") == -1)
                                    FileName = FileName + obj.FileType;
                                if (!Directory.Exists(ImageFileDir))
                                {
                                    Directory.CreateDirectory(ImageFileDir);
                                }

                                // The name is cleaned before it is used as a path for the saved
                                // file.
                                FileName = RequestChecker.GetCleanFileName(FileName); //安全性文件名
                                objImage.Save(Path.Combine(ImageFileDir, FileName), GetImgFormat(FileName));
                                if (IsInIframe)
                                {
                                    ifr.ImageUrl = Page.ResolveUrl("~/UserImages/" + FileName);
                                }
                                else
                                {
                                    objImage.Save(Response.OutputStream, GetImgFormat(FileName));
                                    Response.End();
                                }
                            }
                        }
                        else
                        {
                            Response.Clear();
                            ImageFileDir = HttpContext.Current.Server.MapPath("~") + "\\UserImages\\";
                            FileName = FileName.Replace("\"", string.Empty).Replace("'", string.Empty);

                            //尝试从路径直接打开
                            System.Drawing.Image imgFromFile = TQueryString("FileName") == string.Empty ? UrlToImage(FileName) : AjaxImageService.GetEmptyImage();
                            if (imgFromFile != null)
                            {
                                imgFromFile.Save(Response.OutputStream, GetImgFormat(FileName));
                            }
                            imgFromFile.Dispose();
                            Response.End();
                        }
                    }
                    else
                    {
                        // An empty name after the steps above sends the placeholder image.
                        System.Drawing.Image objImage = AjaxImageService.GetEmptyImage();
                        if (objImage != null)
                        {
                            objImage.Save(Response.OutputStream, GetImgFormat(FileName));
                        }
                        Response.End();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the display or Excel branches is passed to the handler chosen
                // for its type, with this page.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }


        /// <summary>
        /// 将网络资源转为image格式方便保存
        /// </summary>
        /// <param name="url">网络图片路径</param>
        /// <returns></returns>
        public static System.Drawing.Image UrlToImage(string url)
        {
            // Downloads the whole resource into memory and decodes it; download or decode errors
            // reach the caller.
            System.Net.WebClient wc = new System.Net.WebClient();
            System.Drawing.Image img = System.Drawing.Image.FromStream
              (new System.IO.MemoryStream(wc.DownloadData(url)));
            wc.Dispose();
            return img;
        }

        /// <summary>
        /// Resolves both paths and compares prefixes case-insensitively; because dir ends with a
        /// separator, "...\UserImages\..\web.config" resolves outside it and
        /// "...\UserImagesX\a.jpg" does not match; a path that cannot be resolved gives false.
        /// </summary>
        private static bool IsUnderDir(string dir, string path)
        {
            try
            {
                return Path.GetFullPath(path).StartsWith(Path.GetFullPath(dir), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sets an expiry in the past together with no-cache and no-store, so clients fetch each
        /// image or JSON reply again.
        /// </summary>
        private void ClearCache()
        {
            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
        }

        /// <summary>
        /// Picks the encoder from the extension and also sets Response.ContentType as a side
        /// effect; ".gif" gives Gif, while ".jpg", ".jpeg", ".bmp" and unknown extensions give Jpeg
        /// with "image/jpeg".
        /// </summary>
        private ImageFormat GetImgFormat(string FileName)
        {
            string str_fileExp = FileName.ToLower();
            int i = str_fileExp.LastIndexOf(".");
            // The check needs i > 0, so a name with no dot, or one like ".jpg" with the dot at
            // index 0, returns Jpeg and leaves the content type unchanged.
            if (i > 0)
                str_fileExp = str_fileExp.Substring(i, str_fileExp.Length - i);
            if (FileName == string.Empty || i <= 0)
                return ImageFormat.Jpeg;
            else
                switch (str_fileExp)
                {
                    case ".jpeg":
                    case ".jpg":
                        {
                            Response.ContentType = "image/jpeg";
                            return ImageFormat.Jpeg;
                        }
                    case ".gif":
                        {
                            Response.ContentType = "image/gif";
                            return ImageFormat.Gif;
                        }
                    case ".png":
                        {
                            Response.ContentType = "image/png";
                            return ImageFormat.Jpeg;
                        }
                    case ".bmp":
                        {
                            Response.ContentType = "image/jpeg";
                            return ImageFormat.Jpeg;
                        }
                    default:
                        {
                            Response.ContentType = "image/jpeg";
                            return ImageFormat.Jpeg;
                        }
                }
        }


        /// <summary>
        /// Sends a template workbook: headers are set first, the file is written to a per-user temp
        /// folder, streamed with WriteFile, and then the response ends.
        /// </summary>
        public void CreateExcel(string Fields, string FileName, string openType)
        {
            FileName = RequestChecker.GetCleanFileName(FileName);  //安全性文件名
            HttpResponse httpResponse = Page.Response;
            httpResponse.ContentEncoding = Encoding.GetEncoding("GB2312");
            httpResponse.Charset = "GB2312";
            httpResponse.ContentType = "application/ms-excel";
            httpResponse.AddHeader("Content-Type", "application/vnd.ms-excel");
            // "0" sends the workbook as an attachment; "1" and any other value ask the browser to
            // open it inline.
            switch (openType)
            {
                case "1":
                    {
                        httpResponse.AddHeader("Content-Disposition", "inline; filename=\"" + FileName + "\";");
                        break;
                    }
                case "0":
                    {
                        httpResponse.AddHeader("Content-Disposition", "attachment; filename=\"" + FileName + "\";");
                        break;
                    }
                default:
                    {
                        httpResponse.AddHeader("Content-Disposition", "inline; filename=\"" + FileName + "\";");
                        break;
                    }
            }

            // Each comma-separated field becomes one column header.
            string[] fields = Fields.Split(new char[] { ',' });

            // The session user under "userinfo" names the temp folder, so different users' exports
            // do not share a folder.
            string userId = SessionStateManager.GetSession<UserInfo>("userinfo").UserID;
            string filePath = Server.MapPath("~/voucherExportTemp/" + userId);
            string filePathFull = Path.Combine(filePath, FileName);
            if (!Directory.Exists(filePath))
            {
                System.IO.Directory.CreateDirectory(filePath);
            }
            // The sheet name is the file name without its extension, URL-decoded to undo the
            // encoding done in Page_Load; "Stock List" arrives as "Stock+List.xlsx" and gives the
            // sheet "Stock List".
            string sheetName = HttpUtility.UrlDecode(FileName.Remove(FileName.LastIndexOf('.')));
            ExportData(fields, sheetName, filePathFull);

            httpResponse.WriteFile(filePathFull);
            httpResponse.End();

            if (System.IO.File.Exists(filePathFull))
            {
                System.IO.File.Delete(filePathFull);
            }
        }

        /// <summary>
        /// Page-level buffer that AppendLine writes into; one buffer serves each page instance.
        /// </summary>
        private StringBuilder _tableBuilder = new StringBuilder();

        /// <summary>
        /// Builds an HTML table that Excel can open, with a header row of field names, 100 empty
        /// bordered rows and a closing note, the same layout ExportData writes.
        /// </summary>
        private void BuildTable(string[] fields)
        {
            AppendLine(@"<html xmlns:v=""urn:schemas-microsoft-com:vml""
                        xmlns:o=""urn:schemas-microsoft-com:office:office""
                        xmlns:x=""urn:schemas-microsoft-com:office:excel""
                        xmlns=""http://www.w3.org/TR/REC-html40"">");
            AppendLine("<head>");
            BuildCSS();
            AppendLine("</head>");
            AppendLine("<body>");
            AppendLine("<table>");
            AppendLine("<tr>");
            foreach (string field in fields)
            {
                AppendLine(string.Format("<td class=\"format\">"));
                AppendLine(field);
                AppendLine("</td>");
            }
            AppendLine("</tr>");
            AppendLine("</table>");
            AppendLine("<table>");
            for (int i = 0; i < 100; i++)
            {
                AppendLine("<tr>");
                for (int j = 0; j < fields.Length; j++)
                {
                    AppendLine(string.Format("<td class=\"format\">"));
                    AppendLine("");
                    AppendLine("</td>");
                }
                AppendLine("</tr>");
            }
            AppendLine("</table>");
            AppendLine("<br/>");
            AppendLine("备注: 如果数据行数超过表格的行数，请复制表格行再添加数据。");
            AppendLine("</body>");
            AppendLine("</html>");
        }

        /// <summary>
        /// Writes headers across row 0 and the note into row 100, column 0, leaving rows 1 to 99
        /// empty for data entry, then saves to fileName.
        /// </summary>
        public void ExportData(string[] fields, string sheetName, string fileName)
        {
            AspExcel aspExcel = new AspExcel();
            Worksheet worksheet = aspExcel.AddSheet(sheetName);
            int i = 0;
            foreach (string field in fields)
            {
                worksheet.Cells[0, i].PutValue(field);
                i++;
            }
            worksheet.Cells[100, 0].PutValue("备注: 如果数据行数超过表格的行数，请复制表格行再添加数据。");
            aspExcel.Save(fileName);
        }

        /// <summary>
        /// Always ends with CRLF; a null line adds only the line break.
        /// </summary>
        private void AppendLine(string line)
        {
            if (line != null)
            {
                _tableBuilder.Append(line);
            }
            _tableBuilder.Append("\r\n");
        }

        private void BuildCSS()
        {
            // The mso-number-format of \@ makes Excel treat the cells as text, and every cell gets
            // a 1px solid black border.
            string fmNumCss = "<style type=\"text/css\">.format{ MSO-NUMBER-FORMAT:\\@;border-style:solid;border-width:1px;border-color:#000; } </style>";
            AppendLine(fmNumCss);
        }
        /// <summary>
        /// Reads the raw value through PowerRequest and then URL-decodes it; every query lookup in
        /// this page goes through here.
        /// </summary>
        private string TQueryString(string strQueryString)
        {
            return Server.UrlDecode(PowerRequest.QueryString(Page, strQueryString));
        }

        /// <summary>
        /// 管理员登录
        /// </summary>
        public static void AdminLogin()
        {
            userInfor = InitAdminUserInfo("Admin", "", DateTime.Now, true, GetVersionType("YYTPro"), string.Empty, string.Empty);
            var account = ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;
            account.SetSession(userInfor);
        }

        /// <summary>
        /// Creates the user with data source "UFTSystem", the current year and month, and a local
        /// client IP; admins also get a fixed UserID and data source.
        /// </summary>
        private static UserInfo InitAdminUserInfo(string userName, string pwd, DateTime dt, bool isAdmin, VersionTypeEnum vte, string webIP, string webName)
        {
            UserInfo userInfo = new UserInfo(userName, pwd, "UFTSystem", DateTime.Now, "000", DateTime.Now.Year, DateTime.Now.Month)
            {
                IsAdmin = isAdmin,
                VersionType = vte,
                WebClientIP = "127.0.0.1",
                MachineName = string.Empty,
                ClientType = "0"
            };

            if (userInfo.IsAdmin)
            {
                userInfo.UserID = "2147483647";
                userInfo.DataSource = "UFTSystem";
            }

            return userInfo;
        }

        /// <summary>
        /// 获得业务版本枚举
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private static VersionTypeEnum GetVersionType(string version)
        {
            // Unknown names fall back to Pro; "CGTStd" maps to Std, and AdminLogin's "YYTPro" maps
            // to YYT.
            VersionTypeEnum enumVersion = VersionTypeEnum.Pro;
            switch (version)
            {
                case "YWTPro":
                    enumVersion = VersionTypeEnum.Pro;
                    break;
                case "YWTStd":
                    enumVersion = VersionTypeEnum.YWTStd;
                    break;
                case "CGTStd":
                    enumVersion = VersionTypeEnum.Std;
                    break;
                case "GMTStd":
                    enumVersion = VersionTypeEnum.GMTStd;
                    break;
                case "GMTPro":
                    enumVersion = VersionTypeEnum.GMTPro;
                    break;
                case "YYTPro":
                    enumVersion = VersionTypeEnum.YYT;
                    break;
                default:
                    break;
            }
            return enumVersion;
        }
    }

    public class ImgInfo
    {
        public string code { get; set; }
        public string filename { get; set; }

        public int size { get; set; }

        public string msg { get; set; }
    }
}
