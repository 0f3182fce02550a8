// Stand-in for the platform's BOM archive service (IBOMService), which no part holds: keeps the BOMs given to it in
// memory (a whole copy's BOMs; no BOM archive page is here, so none at start). A query's condition is read as the
// platform's object query conditions that its callers write, "[BOMDTO.]field = value" joined by "and"; other conditions
// are refused. Row rights: none set up, all allowed (as the row right service answers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Data;

namespace Ufida.T.AA.Service
{
    public class BOMService : IBOMService
    {
        private readonly List<BOMDTO> boms = new List<BOMDTO>();
        private int lastId;

        public string GetRowAuth()
        {
            return " 1=1";
        }

        /// <summary>The further condition on the child BOMs offered: none.</summary>
        public string GetRowAuth2()
        {
            return string.Empty;
        }

        public UFTable FindTable(string p0)
        {
            var table = new DataTable();
            foreach (string column in new[] { "ID", "Code", "Name", "Version", "Idinventory" })
            {
                table.Columns.Add(column, typeof(string));
            }
            foreach (BOMDTO bom in Find(p0))
            {
                table.Rows.Add(Convert.ToString(bom.ID), bom.Code, Convert.ToString(bom.Name), bom.Version, Convert.ToString(bom.Idinventory));
            }
            return new UFTable(table);
        }

        public UFTable FindTable(string p0, string filter)
        {
            return FindTable(filter);
        }

        /// <summary>The BOMs of the condition, as one list in a list (as its callers read it).</summary>
        public List<dynamic> FindList(string p0)
        {
            return new List<dynamic> { new ArrayList(Find(p0)) };
        }

        public List<dynamic> FindList(string p0, string p1)
        {
            return Find(p1).Cast<dynamic>().ToList();
        }

        public dynamic FindByIdNoAuth(string bOMId)
        {
            return FindById(bOMId);
        }

        public dynamic FindById(string originalBOMID)
        {
            lock (boms)
            {
                return boms.FirstOrDefault(b => Convert.ToString(b.ID) == originalBOMID);
            }
        }

        /// <summary>How many levels the BOM expands to: one, plus the deepest of its children's default BOMs.</summary>
        public int GetBomDepthWithoutPhantom(object bomDTO, bool p1)
        {
            return Depth(bomDTO as BOMDTO, new HashSet<string>());
        }

        private int Depth(BOMDTO bom, HashSet<string> seen)
        {
            if (bom == null || !seen.Add(Convert.ToString(bom.ID)))
            {
                return 0;
            }
            int deepest = 0;
            foreach (BOMChildDTO child in bom.BOMChildDTOs ?? new List<BOMChildDTO>())
            {
                BOMDTO childBom;
                lock (boms)
                {
                    childBom = boms.FirstOrDefault(b => Convert.ToString(b.ID) == Convert.ToString(child.IdchildBOM))
                        ?? boms.FirstOrDefault(b => b.IsDefaultBom && Convert.ToString(b.Idinventory) == Convert.ToString(child.Idinventory));
                }
                deepest = Math.Max(deepest, Depth(childBom, seen));
            }
            return 1 + deepest;
        }

        public void CreateForTotalCopy(object tempBomDTO)
        {
            var bom = (BOMDTO)tempBomDTO;
            lock (boms)
            {
                if (bom.ID == null || string.IsNullOrEmpty(bom.ID.ToString()))
                {
                    bom.ID = (++lastId).ToString();
                }
                boms.Add(bom);
            }
        }

        /// <summary>Deletes the BOMs of the ids, given as a list of quoted ids.</summary>
        public void DeleteBOMByID(string whereCause)
        {
            var ids = new HashSet<string>((whereCause ?? string.Empty).Split(',').Select(id => id.Trim().Trim('\'')));
            lock (boms)
            {
                boms.RemoveAll(b => ids.Contains(Convert.ToString(b.ID)));
            }
        }

        private List<BOMDTO> Find(string condition)
        {
            var terms = new List<KeyValuePair<string, string>>();
            foreach (string term in Regex.Split(condition ?? string.Empty, @"\s+and\s+", RegexOptions.IgnoreCase).Where(t => t.Trim().Length > 0))
            {
                Match match = Regex.Match(term, @"^\s*(?:\w+\.)?(\w+)\s*=\s*'?([^']*?)'?\s*$");
                if (!match.Success)
                {
                    throw new NotSupportedException("BOM condition not understood: " + term);
                }
                terms.Add(new KeyValuePair<string, string>(match.Groups[1].Value, match.Groups[2].Value));
            }
            lock (boms)
            {
                return boms.Where(b => terms.All(t => Value(b, t.Key) == t.Value)).ToList();
            }
        }

        /// <summary>A field's value as a condition writes it: a flag as 1 or 0, an enumeration item by its id.</summary>
        private static string Value(BOMDTO bom, string field)
        {
            var property = typeof(BOMDTO).GetProperty(field, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
            if (property == null)
            {
                throw new NotSupportedException("BOM field not kept: " + field);
            }
            object value = property.GetValue(bom, null);
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            var item = value as Ufida.T.EAP.Domains.EnumItem;
            return item != null ? item.Id : Convert.ToString(value);
        }
    }
}
