using System;
using System.ServiceModel;
using KNmCopriBD;
using Xunit;

// Mono loads the WCF configuration sections without a lock, so two hosts may not open at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmCopriBD.Tests
{
    /// <summary>
    /// Opens the stand-in application server in-process on the test class's own port and joins a
    /// KNmCopri to it as its caller does; both are closed after each test.
    /// </summary>
    public abstract class ServerTest : IDisposable
    {
        protected KNmCopri copri = new KNmCopri();
        private ServiceHost host;
        private int port;

        protected ServerTest(int port)
        {
            this.port = port;
            this.host = KNmCopriServer.Program.Open(port);
            this.copri.Set_Appserver("localhost", port.ToString());
        }

        protected int Login(string user, out string error)
        {
            object dataOut;
            return this.copri.ProgramLogin(new object[] { user }, out dataOut, out error);
        }

        /// <summary>
        /// Drops every connection: the host is closed and opened again on the same port.
        /// </summary>
        protected void RestartHost()
        {
            this.host.Close();
            this.host = KNmCopriServer.Program.Open(this.port);
        }

        public void Dispose()
        {
            this.copri.Dispose();
            this.host.Close();
        }
    }
}
