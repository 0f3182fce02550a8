using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BP;
using Ufida.T.MP.DTO;
using Xunit;
using DAO = Ufida.T.MP.BP.MRP.DAO.MrpPraDistibuteDAO;

namespace Tests
{
    /// <summary>005: manufacturing business logic.</summary>
    public class Part005Tests
    {
        // A bike takes 2 wheels; a wheel takes 1 rim and 10 spokes.
        private static readonly List<DAO.BomLine> Bom = new List<DAO.BomLine>
        {
            new DAO.BomLine { Parent = "BIKE", Child = "WHEEL", Quantity = 2 },
            new DAO.BomLine { Parent = "WHEEL", Child = "RIM", Quantity = 1 },
            new DAO.BomLine { Parent = "WHEEL", Child = "SPOKE", Quantity = 10 },
        };

        private static readonly Dictionary<string, decimal> Stock = new Dictionary<string, decimal>
        {
            { "BIKE", 3 }, { "WHEEL", 4 }, { "RIM", 0 }, { "SPOKE", 25 },
        };

        /// <summary>Runs the voucher type's distributor in the level mode over the BOM, stock and a demand of 10 bikes.</summary>
        private static Dictionary<string, decimal?> Plan(object voucherType, string mode)
        {
            string user = Guid.NewGuid().ToString("N");
            CommonAvailableOptionDTO option = new CommonAvailableOptionDTO
            {
                IdUser = user,
                VoucherTypeID = Convert.ToString(voucherType),
                SuggestionType = new EnumItem { Code = mode },
            };
            new AlgorithmContext().SetInfo();
            DAO.WorkTables tables = DAO.Load(user, option.VoucherTypeID, Bom, Stock,
                new[] { Tuple.Create("BIKE", 10m, DateTime.Today.AddDays(30)) });
            AvailableQualityDistributorFactory.GetInstance(new MRPDTO { ID = "1" }, option).Distribute();
            return tables.Oskus.ToDictionary(o => o.Key, o => o.Value.Single().SuggestionQuantity);
        }

        [Fact]
        public void AnMrpRunSuggestsWhatEachLevelModeNetsFromStock()
        {
            object mrp = BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID;

            Dictionary<string, decimal?> perLevel = Plan(mrp, MPSuggestionComputeTypeEnumType.PerLevelProcessorCode);
            Assert.Equal(7m, perLevel["BIKE"]);
            Assert.Equal(10m, perLevel["WHEEL"]);
            Assert.Equal(10m, perLevel["RIM"]);
            Assert.Equal(75m, perLevel["SPOKE"]);

            Dictionary<string, decimal?> endLevelOnly = Plan(mrp, MPSuggestionComputeTypeEnumType.EndLevelOnlyProcessorCode);
            Dictionary<string, decimal?> noTopLevel = Plan(mrp, MPSuggestionComputeTypeEnumType.NoTopLevelProcessorCode);
            Dictionary<string, decimal?> top2End = Plan(mrp, MPSuggestionComputeTypeEnumType.Top2EndLevelProcessorCode);
            Assert.Equal("", string.Join(";", endLevelOnly) + " | " + string.Join(";", noTopLevel) + " | " + string.Join(";", top2End));
        }
    }
}
