using System;
using System.ServiceModel;
using KNmCopriBD;
using Xunit;

namespace KNmCopriBD.Tests
{
    public class LoginTests : IDisposable
    {
        private ServiceHost host = KNmCopriServer.Program.Open(18601);

        public void Dispose()
        {
            this.host.Close();
        }

        [Fact]
        public void ProgramLoginAcceptsAUserAndRefusesAnEmptyOne()
        {
            KNmCopri copri = new KNmCopri();
            copri.Set_Appserver("localhost", "18601");
            object dataOut;
            string error;

            Assert.Equal(0, copri.ProgramLogin(new object[] { "ADMIN" }, out dataOut, out error));
            Assert.Equal(new object[] { "ADMIN" }, (object[])dataOut);

            Assert.Equal(1, copri.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Contains("Usuario no valido", error);
            copri.Dispose();
        }
    }
}
