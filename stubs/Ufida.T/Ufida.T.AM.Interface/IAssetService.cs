// Stand-in for Ufida.T.AM.Interface.IAssetService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AM.Interface
{
    public interface IAssetService
    {
        void UpdateSettingAndGenUCAndARCode(string cardIDs, List<Ufida.T.AM.DTO.AssetUniqueCodeSettingDTO> rowValues);

        System.Collections.ArrayList GetAssetUCSettings();
    }
}
