// Stand-in for Ufida.T.MP.DTO.SelectFieldHelper, which no part holds: the platform's named sets of fields to select
// (MP05_ManufactureOrderForInventory, MP_UnitDefault) are its metadata, which isn't here.
using System;

namespace Ufida.T.MP.DTO
{
    public class SelectFieldHelper
    {
        /// <summary>The fields of the named set: none is kept here, so null, with which a search narrows no field.</summary>
        public static string GetSelectField(string p0)
        {
            return null;
        }
    }
}
