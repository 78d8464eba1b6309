/*
 * Checks that ProgramLogin returns 0 and echoes the user in dataOut for "ADMIN", and returns 1
 * with the server's refusal text when the user code is empty.
 */
using KNmCopriBD;
using Xunit;

namespace KNmCopriBD.Tests
{
    public class LoginTests : ServerTest
    {
        public LoginTests() : base(18601) { }

        [Fact]
        public void ProgramLoginAcceptsAUserAndRefusesAnEmptyOne()
        {
            object dataOut;
            string error;

            Assert.Equal(0, this.copri.ProgramLogin(new object[] { "ADMIN" }, out dataOut, out error));
            Assert.Equal(new object[] { "ADMIN" }, (object[])dataOut);

            Assert.Equal(1, this.copri.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Contains("Usuario no valido", error);
        }
    }
}
