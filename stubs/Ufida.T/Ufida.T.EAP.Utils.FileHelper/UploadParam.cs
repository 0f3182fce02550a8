// Stand-in for Ufida.T.EAP.Utils.FileHelper.UploadParam, a file that TPlusFileHelper.Upload stores, which no part holds: written from its callers.
using System;
using System.IO;

namespace Ufida.T.EAP.Utils.FileHelper
{
    public class UploadParam
    {
        public string FileName { get; set; }
        public Stream Content { get; set; }
        public UploadPosition Position { get; set; }
        public UniquePathType PathType { get; set; }

        /// <summary>The file of the name and content, for the place and the kind of path that keeps it apart.</summary>
        public static UploadParam BuildUploadParam(string fileName, Stream content, UploadPosition position, UniquePathType pathType)
        {
            return new UploadParam { FileName = fileName, Content = content, Position = position, PathType = pathType };
        }

        /// <summary>The file of the name and content, for the place; its name is kept apart by the time.</summary>
        public static UploadParam BuildUploadParamWithTimeSpan(string fileName, Stream content, UploadPosition position)
        {
            return new UploadParam { FileName = fileName, Content = content, Position = position };
        }
    }
}
