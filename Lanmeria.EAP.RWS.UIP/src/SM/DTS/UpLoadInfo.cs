/*
 * Describes files to upload, one entry per voucher name, plus a string-only row type for binding
 * to a grid. UpLoadCollection keeps UpLoadInfo entries in a non-generic list and finds them by
 * voucher name.
 */
using System.Collections.Generic;
using System.IO;

namespace Lanmeria.EAP.RWS.UIP.SM.DTS
{
    public class UpLoadCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Scans the list in insertion order using ordinal string equality, so with duplicate names
        /// only the first added entry is reachable.
        /// </summary>
        public UpLoadInfo this[string voucherName]
        {
            get
            {
                foreach (UpLoadInfo objUpload in this.List)
                {
                    if (objUpload.VoucherName == voucherName)
                        return objUpload;
                }
                // Reached when the list is empty or nothing matches, so callers must check for
                // null.
                return null;
            }
        }

        public void Add(UpLoadInfo ulInfo)
        {
            // No duplicate check is made, so the same voucher name can be added twice.
            this.List.Add(ulInfo);
        }

        public void Remove(UpLoadInfo ulInfo)
        {
            // UpLoadInfo does not override Equals, so this removes by object identity, not by
            // voucher name.
            this.List.Remove(ulInfo);
        }
    }

    /// <summary>
    /// 上传文件数据集
    /// </summary>
    public class UpLoadInfo
    {
        /// <summary>
        /// 单据名称
        /// </summary>
        public string VoucherName;

        /// <summary>
        /// 处理方式 1-直接保存   2-Word转换Html
        /// </summary>
        public int DisposalType;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title;

        //上传文件名
        public string Upfiles;

        //上传文件流
        public Stream FUploadStream;

        //文件名称
        public string FileName;


        public UpLoadInfo(string voucherName)
        {
            // DisposalType stays 0 here, which is neither value its comment lists.
            this.VoucherName = voucherName;
        }

        public UpLoadInfo(string voucherName, int disposalType)
        {
            this.VoucherName = voucherName;
            this.DisposalType = disposalType;
        }


        public UpLoadInfo(string voucherName, int disposalType, string title)
        {
            // Upfiles, FUploadStream and FileName are never set by any constructor and must be
            // assigned afterwards.
            this.VoucherName = voucherName;
            this.DisposalType = disposalType;
            this.Title = title;
        }



    }


    /// <summary>
    /// 与前台DataGrid绑定的类
    /// </summary>
    public class ImportDataGridItem
    {
        /// <summary>
        /// 单据名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 预览类型
        /// </summary>
        public string DisposalType { get; set; }
        /// <summary>
        /// 路径
        /// </summary>
        public string UploadFilesValue { get; set; }
    }
}
