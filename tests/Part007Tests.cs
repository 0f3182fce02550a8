using System;
using System.IO;
using System.Reflection;
using System.Text;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.CloudAuthentication.Service;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SM.Login.Interface;
using Xunit;

namespace Tests
{
    /// <summary>007: the licence service; no hardware key is present, so it grants no licence.</summary>
    public class Part007Tests
    {
        [Fact]
        public void TheBackupPagesLicenceQueryAnswersNoKey()
        {
            IDogWrapper dog = ServiceFactory.getService<IDogWrapper>();

            Assert.IsType<DogService>(dog);
            Assert.False(dog.IsHasDog(VersionTypeEnum.VersionPro));
            // A second query gives the same answer, so the refusal doesn't depend on what a first
            // call left behind.
            Assert.False(dog.IsHasDog(VersionTypeEnum.VersionPro));
        }

        [Fact]
        public void WithoutAKeyNoRightServiceOrSignatureIsGranted()
        {
            DogService dog = new DogService();
            StringBuilder rights = new StringBuilder();

            Assert.False(dog.IsTDog());
            Assert.Equal(0, dog.MyTHRight(new StringBuilder("U3"), 0, null));
            Assert.Equal(0, dog.GetMyTHRights(ref rights, 4096));
            Assert.Equal("", rights.ToString());
            Assert.Equal(-1, dog.MyServiceType());
            Assert.Equal("0", dog.MyServiceTime());
            Assert.Equal(1, dog.CompareTimeRes());
            Assert.True(dog.IsPirateVer());
            // A one-byte payload with a 128-byte output buffer still gets no signature without a
            // key.
            Assert.False(dog.GetSignedData(new byte[] { 1 }, new byte[128]));
            Assert.NotEqual(0, dog.VerifyFileList());
        }

        [Fact]
        public void ADemoLicenceThatDoesNotDecryptIsRefusedAndNotSaved()
        {
            // DemoLicense is reached by its full name in DogService's assembly and called through
            // reflection.
            Type type = typeof(DogService).Assembly.GetType("Ufida.T.EAP.CloudAuthentication.Service.DemoLicense");
            object demo = Activator.CreateInstance(type);

            // Invoke wraps whatever Save throws in a TargetInvocationException, so the error code
            // is read from InnerException.
            TargetInvocationException e = Assert.Throws<TargetInvocationException>(() =>
                type.GetMethod("Save").Invoke(demo, new object[] { Convert.ToBase64String(new byte[256]), "CDKEY", "" }));

            Assert.Equal("SysManage_Authentication_01008", Assert.IsType<BusinessException>(e.InnerException).ErrorCode);
            // A refused licence must leave no file in the temp path.
            Assert.False(File.Exists(Path.Combine(ServerConstants.GetTempPath(), "demosubscribes.sec")));
            Assert.False((bool)type.GetMethod("IsHasLicense").Invoke(demo, new object[] { VersionTypeEnum.VersionPro }));
        }
    }
}
