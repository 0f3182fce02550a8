// Stand-in for Ufida.T.EAP.CloudAuthentication.Interface.IDogService: the licence service's contract (implemented by 007's hard and soft key services).
using System;
using System.Text;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.CloudAuthentication.Interface
{
    public interface IDogService
    {
        bool IsTDog();

        bool IsValidTDog(Int32 currentDate);

        bool IsHasDog(VersionTypeEnum versionType);

        Boolean GetDogType();

        String GetCustomer();

        Int32 MyTHRight(StringBuilder PNo, Int16 CurDate, StringBuilder cipher);

        Int32 GetMyTHRights(ref StringBuilder pbuffer, Int32 szbuffer);

        String GetMyDogIDString();

        Int32 MyServiceType();

        string MyServiceTime();

        string GetMyDogBarcodeString();

        Int32 CheckFile(VersionTypeEnum versionType);

        int GetProductVersion();

        bool IsPirateVer();

        string GetProReleaseTime();

        int CompareTimeRes();

        bool GetSignedData(byte[] plainTxt, byte[] signedTxt);
    }
}
