// Stand-in for the platform's implementation of IUserDefineArticleIOService (user-defined archives in and out): the
// archives (UserDefineArticleDictService) and the layout of an archive's import and export, its code and name and then its
// own columns (UserDefineArticleColumnService).
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO.UserDefineArticle;
using Ufida.T.EAP.SystemObject.TongGrid;

namespace Ufida.T.AA.Interface.UserDefineArticle
{
    public class UserDefineArticleIOService : IUserDefineArticleIOService
    {
        /// <summary>The archive's layout (its name, title and columns: Code and Name, which each record needs, then the
        /// archive's own); an archive that isn't kept is refused.</summary>
        public TableInfo GetArticleTableInfo(string name)
        {
            var dict = (UserDefineArticleDictDTO)new UserDefineArticleDictService().GetInstanceByName(name);
            if (dict == null)
            {
                throw new ArgumentException("No user-defined archive " + name + ".");
            }
            var columns = new List<TableColumnInfo>
            {
                new TableColumnInfo { Name = "Code", FieldName = "Code", Title = "编码", FieldType = "String", Visible = true },
                new TableColumnInfo { Name = "Name", FieldName = "Name", Title = "名称", FieldType = "String", Visible = true }
            };
            foreach (UserDefineArticleColumnDTO column in new UserDefineArticleColumnService().FindListForReference(dict.Name))
            {
                columns.Add(new TableColumnInfo { Name = column.Name, FieldName = column.Name, Title = column.Title, FieldType = column.FieldType, Visible = true, AllowNull = true });
            }
            return new TableInfo { Name = dict.Name, DtoName = dict.Name, Title = dict.Title, Columns = columns, Visible = true };
        }

        /// <summary>The user-defined archives, which the data transfer pages add to their templates.</summary>
        public IList<UserDefineArticleDictDTO> GetNewArticleDict()
        {
            return UserDefineArticleDictService.All();
        }

        /// <summary>Whether a user-defined archive has been given.</summary>
        public bool IsUserDefineArticleUsed()
        {
            return UserDefineArticleDictService.All().Count > 0;
        }
    }
}
