// Stand-in for the platform's DTO dictionary (IDTODictService): a DTO's description by its name, for a user-defined
// archive (UserDefineArticleIOService's layout: its columns) or one of the program's DTO classes
// (UserDefineService.GetRefSetDtoInfoByDtoName), whose properties of a DTO's type are references to that DTO.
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
                // A program DTO's property of a DTO's type refers to that DTO (kept as its ID).
                Ufida.T.EAP.Domains.DTOInfo info = Ufida.T.EAP.Aop.ServiceFactory.getService<IUserDefineService>().GetRefSetDtoInfoByDtoName(name);
                foreach (var property in info == null ? Enumerable.Empty<Ufida.T.EAP.Domains.DTOPropertyInfo>() : info.propertyList.Where(p => p.Type == Ufida.T.EAP.Domains.FieldType.DTO))
                {
                    property.Type = Ufida.T.EAP.Domains.FieldType.Refer;
                }
                return info;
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

        /// <summary>The DTO's references: each referring property, from the property of its ID ("Id" + its name) where the
        /// DTO has one, to the DTO of its type.</summary>
        public Ufida.T.EAP.Domains.DTORelation[] getRelations(Ufida.T.EAP.Domains.DTOInfo dtoInfo)
        {
            return dtoInfo.propertyList.Where(p => p.Type == Ufida.T.EAP.Domains.FieldType.Refer).Select(p => new Ufida.T.EAP.Domains.DTORelation
            {
                IdProperty = p.Id,
                IdFromProperty = dtoInfo.propertyList.Where(f => string.Equals(f.Name, "Id" + p.Name, StringComparison.OrdinalIgnoreCase)).Select(f => f.Id).FirstOrDefault(),
                IdToDto = p.IdDto
            }).ToArray();
        }

        /// <summary>The DTO that a reference leads to (its ID is its name here).</summary>
        public Ufida.T.EAP.Domains.DTOInfo getTreeDto(object idToDto)
        {
            return getDtoByName(Convert.ToString(idToDto));
        }

        public Ufida.T.EAP.Domains.DTOPropertyInfo[] getDtoProperties(Ufida.T.EAP.Domains.DTOInfo dtoinfo)
        {
            throw new NotImplementedException();
        }
    }
}
