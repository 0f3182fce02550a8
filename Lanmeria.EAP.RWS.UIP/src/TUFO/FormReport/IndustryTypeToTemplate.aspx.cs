using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    // 行业模板导入信息类
    public class IndustryTypeToTemplate
    {
        // 数据标识
        public string DataId { get; set; }

        // 行业类型 
        public string IndustryType { get; set; }

        //行业名称
        public string IndustryName { get; set; }
        // 模板类型
        public string TemplateTypeCode { get; set; }

        // 报表标识
        public string Code { get; set; }

        // 报表名称
        public string Name { get; set; }

        // 模块
        public string Module { get; set; }

        // 描述
        public string Describe { get; set; }

        // 最小版本号
        public List<string> MinVersion { get; set; }

        // 创建者
        public string Author { get; set; }
        // 创建日期
        public string Date { get; set; }

        // 文件名
        public string FileName { get; set; }
    }
}
