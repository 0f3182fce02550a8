/*
 * Implements both the dongle service interface and the login dog wrapper by forwarding most calls
 * to a static HardEncService instance. A SoftEncService instance is also created, but GetInstance
 * returns only the hardware one. The release value is answered locally as a fixed string, and the
 * two file-verification members call Common instead of the dog service.
 */
using System;
using System.Text;
using Ufida.T.EAP.CloudAuthentication.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Virbox;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    public class DogService : IDogService, Ufida.T.SM.Login.Interface.IDogWrapper
    {
        /// <summary>
        /// Single point that selects the backing service; changing which field it returns switches
        /// every forwarding member at once.
        /// </summary>
        protected static IDogService GetInstance()
        {
            return m_hardDog;
        }

        /// <summary>
        /// Creating this instance during type initialization runs HardEncService's static
        /// constructor, which starts its once-a-minute dongle refresh loop.
        /// </summary>
        static IDogService m_hardDog = new HardEncService();
        static IDogService m_softDog = new SoftEncService();

        public bool IsTDog()
        {
            return GetInstance().IsTDog();
        }

        public bool IsValidTDog(Int32 currentDate)
        {
            return GetInstance().IsValidTDog(currentDate);
        }

        public bool IsHasDog(VersionTypeEnum versionType)
        {
            return GetInstance().IsHasDog(versionType);
        }

        public Boolean GetDogType()
        {
            return GetInstance().GetDogType();
        }

        public String GetCustomer()
        {
            return GetInstance().GetCustomer();
        }

        public Int32 MyTHRight(StringBuilder PNo, Int16 CurDate, StringBuilder cipher)
        {
            return GetInstance().MyTHRight(PNo, CurDate, cipher);
        }

        public Int32 GetMyTHRights(ref StringBuilder pbuffer, Int32 szbuffer)
        {
            return GetInstance().GetMyTHRights(ref pbuffer, szbuffer);
        }

        public String GetMyDogIDString()
        {
            return GetInstance().GetMyDogIDString();
        }

        public Int32 MyServiceType()
        {
            return GetInstance().MyServiceType();
        }

        public string MyServiceTime()
        {
            return GetInstance().MyServiceTime();
        }

        public string GetMyDogBarcodeString()
        {
            return GetInstance().GetMyDogBarcodeString();
        }

        public Int32 CheckFile(VersionTypeEnum versionType)
        {
            return GetInstance().CheckFile(versionType);
        }

        public int GetProductVersion()
        {
            return  GetInstance().GetProductVersion();
        }

        public bool IsPirateVer()
        {
            return GetInstance().IsPirateVer();
        }

        /// <summary>
        /// Returns the same fixed value as HardEncService.GetProReleaseTime. CompareTimeRes there
        /// reads its own copy, so the two values must be kept equal.
        /// </summary>
        public string GetProReleaseTime()
        {
            return "20230415";
        }

        public int CompareTimeRes()
        {
            return GetInstance().CompareTimeRes();
        }

        public bool GetSignedData(byte[] plainTxt, byte[] signedTxt)
        {
            return GetInstance().GetSignedData(plainTxt, signedTxt);
        }

        [Mutate]
        public int VerifyFileList()
        {
            return Common.VerifyFileList();
        }

        [Mutate]
        public void GetVerifyFilePassState()
        {
            // Passes in the barcode read by the hardware service.
            Common.GetVerifyFilePassState(GetMyDogBarcodeString());
        }
    }
}
