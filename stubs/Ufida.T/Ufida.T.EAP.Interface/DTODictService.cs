// Stand-in for the platform's DTO dictionary (IDTODictService): a DTO's description by its name, for a user-defined
// archive (UserDefineArticleIOService's layout: its columns) or one of the program's DTO classes
// (UserDefineService.GetRefSetDtoInfoByDtoName). The relations between DTOs and their trees aren't kept here.
using System;
using System.Linq;

namespace Ufida.T.EAP.Interface
{
    public class DTODictService : IDTODictService
    {
        /// <summary>The DTO of the name: a user-defined archive's (a property a column), else the program's DTO class's;
        /// null where neither has the name.</summary>
        public Ufida.T.EAP.Domains.DTOInfo getDtoByName(string name)
        {
            var article = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.UserDefineArticle.IUserDefineArticleDictService>()
                .GetInstanceByName(name) as Ufida.T.AA.DTO.UserDefineArticle.UserDefineArticleDictDTO;
            if (article == null)
            {
                return Ufida.T.EAP.Aop.ServiceFactory.getService<IUserDefineService>().GetRefSetDtoInfoByDtoName(name);
            }
            Ufida.T.EAP.SystemObject.TongGrid.TableInfo layout = Ufida.T.EAP.Aop.ServiceFactory
                .getService<Ufida.T.AA.Interface.UserDefineArticle.IUserDefineArticleIOService>().GetArticleTableInfo(article.Name);
            return new Ufida.T.EAP.Domains.DTOInfo
            {
                Id = Convert.ToString(article.ID),
                Name = article.Name,
                Title = Convert.ToString(article.Title),
                propertyList = layout.Columns.Select(c => new Ufida.T.EAP.Domains.DTOPropertyInfo
                {
                    Id = article.Name + "." + c.Name,
                    Name = Convert.ToString(c.Name),
                    FieldName = Convert.ToString(c.Name),
                    Title = c.Title,
                    Type = c.FieldType == "Decimal" ? Ufida.T.EAP.Domains.FieldType.Decimal
                        : c.FieldType == "DateTime" ? Ufida.T.EAP.Domains.FieldType.DateTime
                        : c.FieldType == "Int32" ? Ufida.T.EAP.Domains.FieldType.Int : Ufida.T.EAP.Domains.FieldType.String,
                    IdDto = Convert.ToString(article.ID)
                }).ToList()
            };
        }

        public Ufida.T.EAP.Domains.DTORelation[] getRelations(Ufida.T.EAP.Domains.DTOInfo dtoInfo)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Domains.DTOInfo getTreeDto(object idToDto)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Domains.DTOPropertyInfo[] getDtoProperties(Ufida.T.EAP.Domains.DTOInfo dtoinfo)
        {
            throw new NotImplementedException();
        }
    }
}
