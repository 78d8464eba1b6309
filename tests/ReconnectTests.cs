/*
 * Restarts the host between calls to see which KNmCopri calls are repeated on a new connection
 * after the dropped one times out. The tests expect three things. AS_GetRecords succeeds at once.
 * AS_ApplyUpdates, EjecutarSQL and BuscarFechaServidor throw the timeout message and are not
 * resent. The new session is logged in again with the user from the last ProgramLogin, since the
 * server's per-session login flag starts false and its other methods fault without it.
 */
using System;
using System.Runtime.InteropServices;
using KNmCopriBD;
using Xunit;

namespace KNmCopriBD.Tests
{
    /// <summary>
    /// Each restart of the host drops KNmCopri's connection; under Mono its next call then
    /// throws TimeoutException.
    /// </summary>
    public class ReconnectTests : ServerTest
    {
        public ReconnectTests() : base(18603) { }

        [Fact]
        public void TimedOutUpdatesAndStatementsAreNotResentButGetRecordsIs()
        {
            string error;
            this.Login("ADMIN", out error);
            object ownerData = null;
            int count;

            this.RestartHost();
            object delta = new object[] { new object[] { 7, "siete" } };
            COMException timedOut = Assert.Throws<COMException>(() => this.copri.AS_ApplyUpdates("Reconexion", delta, 0, out count, ref ownerData));
            Assert.Contains("El tiempo de inactividad ha sido superado", timedOut.Message);
            // The row goes in only on this second call. The read below expects exactly one row
            // with key 7, and there would be two had the timed-out call also been resent.
            Assert.Equal(DBNull.Value, this.copri.AS_ApplyUpdates("Reconexion", delta, 0, out count, ref ownerData));

            this.RestartHost();
            object parameters = 7;
            object rows = this.copri.AS_GetRecords("Reconexion", -1, out count, 0, null, ref parameters, ref ownerData);
            Assert.Equal(new object[] { new object[] { 7, "siete" } }, (object[])rows);

            this.RestartHost();
            object dataOut;
            timedOut = Assert.Throws<COMException>(() => this.copri.EjecutarSQL(new object[] { "SELECT 7" }, out dataOut, out error));
            Assert.Contains("El tiempo de inactividad ha sido superado", timedOut.Message);
            Assert.Equal(0, this.copri.EjecutarSQL(new object[] { "SELECT 7" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 7" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidorDoesNotRetry()
        {
            string error;
            this.Login("ADMIN", out error);
            this.RestartHost();
            COMException lost = Assert.Throws<COMException>(() => this.copri.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado", lost.Message);
        }

        [Fact]
        public void ReconnectWithARefusedLoginThrowsTheRefusal()
        {
            string error;
            Assert.Equal(1, this.Login("", out error));
            this.RestartHost();
            object dataOut;
            // Before the restart this call would fault with the not-logged-in message, since the
            // login was refused. After the restart the expected text is the login refusal, so the
            // reconnect is expected to repeat the refused login.
            COMException refused = Assert.Throws<COMException>(() => this.copri.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Contains("Usuario no valido", refused.Message);
        }
    }
}
