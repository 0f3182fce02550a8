namespace Lanmeria.EAP.RWS.UIP.CommonPage.VoucherExt
{
    /// <summary>
    ///     附件服务请求项
    /// </summary>
    public class AttachmentRequestItem
    {
        /// <summary>
        ///     模版名称
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        ///     附件ID
        /// </summary>
        public string AttachmentId { get; set; }
    }

    /// <summary>
    ///     文件服务响应项
    /// </summary>
    public class AttachmentResponseItem
    {
        /// <summary>
        ///     创建人
        /// </summary>
        public string Creater { get; set; }

        /// <summary>
        ///     创建时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        ///     文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        ///     文档类型
        /// </summary>
        public string FileType { get; set; }

        /// <summary>
        ///     文件ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        ///     模版名称
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        ///     文件大小
        /// </summary>
        public string FileSize { get; set; }
        /// <summary>
        /// Unlike the other members, this flag is a bool rather than a string; every other response
        /// field is carried as text, including the time and size.
        /// </summary>
        public bool Visible { get; set; }
    }
}
