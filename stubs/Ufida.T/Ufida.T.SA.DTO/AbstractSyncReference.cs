// Stand-in for Ufida.T.SA.DTO.AbstractSyncReference, which no part holds: sets each empty reference property of a DTO to a reference of the id that the DTO holds for it.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class AbstractSyncReference
    {
        /// <summary>For each property (by its type's name and its name): where it is empty and Id{name} holds an id, a new DTO of its type with that id.</summary>
        public void SyncReferenceProperty(IList<Ufida.T.EAP.Domains.DTO> dtos, Dictionary<string, string> properties)
        {
            foreach (Ufida.T.EAP.Domains.DTO dto in dtos)
            {
                foreach (KeyValuePair<string, string> property in properties)
                {
                    System.Reflection.PropertyInfo info = dto.GetType().GetProperty(property.Value);
                    object id = dto.GetFieldValue("Id" + property.Value.Substring(0, 1).ToLower() + property.Value.Substring(1));
                    if (info == null || !info.CanWrite || info.GetValue(dto, null) != null || id == null || !typeof(Ufida.T.EAP.Domains.DTO).IsAssignableFrom(info.PropertyType))
                    {
                        continue;
                    }
                    Ufida.T.EAP.Domains.DTO reference = (Ufida.T.EAP.Domains.DTO)Activator.CreateInstance(info.PropertyType);
                    reference.ID = id;
                    info.SetValue(dto, reference, null);
                }
            }
        }

        /// <summary>The DTOs' empty references given by their IDs (the units of Idunit, Idunit2), from the archives (MP's sync).</summary>
        public void SyncReferenceProperty(IList<Ufida.T.EAP.Domains.DTO> dtos, Ufida.T.AA.DTO.UnitDTO p1, string p2, string properties, string dependProperties)
        {
            new Ufida.T.UA.MP.AbstractSyncReference().SyncReferenceProperty(dtos);
        }
    }
}
