// Stand-in for Ufida.T.EAP.Aop.ImportFileUnZipHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class ImportFileUnZipHelper
    {
        public ImportFileUnZipHelper()
        {
        }

        public ImportFileUnZipHelper(System.Web.HttpPostedFile uploadTemplate, string templeFileRoot, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataTypeDTO publicKey)
        {
            throw new NotImplementedException();
        }

        public ImportFileUnZipHelper(System.IO.Stream p0, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataTypeDTO @string)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> UnzipFileInfo { get; set; }

        public dynamic GetUnZipFlag()
        {
            throw new NotImplementedException();
        }

        public void AddDefaultKeyWorlds(string empty, string empty2, string empty3, string empty4)
        {
            throw new NotImplementedException();
        }

        public void SetFlagComplete()
        {
            throw new NotImplementedException();
        }

        public string GetFileInfoInDict(string p0)
        {
            throw new NotImplementedException();
        }

        public List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> GetKeyWordListInDict(string templateId)
        {
            throw new NotImplementedException();
        }

        public List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> GetKeyWordListInDict()
        {
            throw new NotImplementedException();
        }

        public byte[] ReportDataInByteArray()
        {
            throw new NotImplementedException();
        }

        public void DeleteUnzipFile()
        {
            throw new NotImplementedException();
        }

        public string GetKeyWordValueInDict(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
