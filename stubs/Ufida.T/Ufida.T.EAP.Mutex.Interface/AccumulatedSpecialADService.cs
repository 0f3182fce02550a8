// Stand-in for the wages module's accumulated special deductions service (IAccumulatedSpecialAD), which no part holds:
// fits an import's description to the uploaded workbook, whose columns the template names by their captions.
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using Ufida.T.BAP.Web.ImportExport;

namespace Ufida.T.EAP.Mutex.Interface
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    public class AccumulatedSpecialADService : IAccumulatedSpecialAD
    {
        /// <summary>Marks "Absent" each of the template's columns that the uploaded workbook lacks; a lacking required
        /// column refuses the workbook.</summary>
        public void MetaConvertMethod(object metaData, string serverExcelFullName, string templateFullName)
        {
            List<string> template = Captions(templateFullName);
            List<string> uploaded = Captions(serverExcelFullName);
            var missing = new List<string>();
            foreach (DTO column in ((List<DTO>)((DTO)metaData).GetFieldValue("Columns")).Where(c => template.Contains((string)c.GetFieldValue("Caption"))))
            {
                if (uploaded.Contains((string)column.GetFieldValue("Caption")))
                {
                    continue;
                }
                column.SetFieldValue("Absent", true);
                if ((string)column.GetFieldValue("Required") == "true")
                {
                    missing.Add((string)column.GetFieldValue("Caption"));
                }
            }
            if (missing.Count > 0)
            {
                string message = "导入文件缺少列：" + string.Join("、", missing);
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("ImportColumnMissing", message) { DetailMessage = message };
            }
        }

        /// <summary>Hides the columns that the uploaded workbook lacked, so that its failed rows are written back as it stood.</summary>
        public void HideMetaColumns(object metaData)
        {
            foreach (DTO column in ((List<DTO>)((DTO)metaData).GetFieldValue("Columns")).Where(c => true.Equals(c.GetFieldValue("Absent"))))
            {
                column.SetFieldValue("Hidden", true);
            }
        }

        private static List<string> Captions(string path)
        {
            using (var workbook = new XLWorkbook(path))
            {
                return ImportAndExport.Captions(workbook.Worksheet(1));
            }
        }
    }
}
