using System;
using System.Runtime.InteropServices;
using KNmCopriBD;
using Xunit;

namespace KNmCopriBD.Tests
{
    public class JobTests : ServerTest
    {
        /// <summary>
        /// The login is needed before each test because the server faults calls from a session that
        /// has not logged in. Its result is not checked.
        /// </summary>
        public JobTests() : base(18602)
        {
            string error;
            this.Login("ADMIN", out error);
        }

        private void ApplyRows(string provider)
        {
            object ownerData = null;
            int errorCount;
            object delta = new object[] { new object[] { 1, "uno" }, new object[] { 2, "dos" } };
            // The server appends the rows and returns null, and the assertion expects KNmCopri to
            // hand that back as DBNull.Value. Calling this twice on one provider would leave four
            // rows.
            Assert.Equal(DBNull.Value, this.copri.AS_ApplyUpdates(provider, delta, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
        }

        [Fact]
        public void ApplyUpdatesThenGetRecordsReturnsAllRowsOrTheKeysRow()
        {
            this.ApplyRows("Clientes");
            object ownerData = null;
            object parameters = DBNull.Value;
            int recsOut;

            // With DBNull.Value as parameters and a Count of -1, the server applies no key filter
            // and no limit, so both rows come back. Afterwards the ref argument is expected to
            // read "".
            object all = this.copri.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Assert.Equal(new object[] { new object[] { 1, "uno" }, new object[] { 2, "dos" } }, (object[])all);
            Assert.Equal(2, recsOut);
            Assert.Equal("", parameters);

            // A key of 2 makes the server keep only rows whose first element equals 2.
            parameters = 2;
            object one = this.copri.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Assert.Equal(new object[] { new object[] { 2, "dos" } }, (object[])one);
            Assert.Equal(1, recsOut);
        }

        [Fact]
        public void GetProviderNamesListsTheProvider()
        {
            this.ApplyRows("Proveedores");
            // Contains is used rather than Equal, since the shared dictionary also holds providers
            // written by other tests.
            Assert.Contains("Proveedores", (object[])this.copri.AS_GetProviderNames());
        }

        [Fact]
        public void RowRequestReturnsTheKeysRow()
        {
            this.ApplyRows("Articulos");
            object ownerData = null;
            // The server matches Row against each row's first element and returns the first match,
            // here { 2, "dos" }.
            Assert.Equal(new object[] { 2, "dos" }, this.copri.AS_RowRequest("Articulos", 2, 0, ref ownerData));
        }

        [Fact]
        public void ExecuteKeepsParamsThatGetParamsReturns()
        {
            object ownerData = null;
            object parameters = new object[] { "fecha", 20261213 };
            this.copri.AS_Execute("Nomina", "UPDATE", ref parameters, ref ownerData);
            // The server stores the Params of AS_Execute per provider, and AS_GetParams returns
            // them unchanged.
            Assert.Equal(new object[] { "fecha", 20261213 }, this.copri.AS_GetParams("Nomina", ref ownerData));
        }

        [Fact]
        public void DataRequestSendsTheArrayOrDBNullAsEmptyString()
        {
            Assert.Equal(new object[] { "a", 1 }, this.copri.AS_DataRequest("Nomina", new object[] { "a", 1 }));
            // DBNull.Value is expected to be sent as a one-element array holding "", which the
            // server echoes back.
            Assert.Equal(new object[] { "" }, this.copri.AS_DataRequest("Nomina", DBNull.Value));
        }

        [Fact]
        public void GenericSendsTheArrayOrDBNullAsEmptyString()
        {
            object dataOut;
            Assert.Equal(0, this.copri.Generic(new object[] { "b", 2 }, out dataOut));
            Assert.Equal(new object[] { "b", 2 }, dataOut);
            Assert.Equal(0, this.copri.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServersTime()
        {
            // The server runs in the same process, so its DateTime.Now must fall within a minute
            // either side of the test's.
            Assert.InRange(this.copri.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArregloGivesOnePathPerProgram()
        {
            object dataOut;
            this.copri.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "A", "ADMIN", out dataOut);
            // The server builds each path by appending ".exe" to the program code.
            Assert.Equal(new object[] { "NM001.exe", "NM002.exe" }, dataOut);
        }

        [Fact]
        public void GenerarRMTCountsTheItems()
        {
            Assert.Equal(3, this.copri.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLReturnsTheDataAndNoError()
        {
            object dataOut;
            string error;
            Assert.Equal(0, this.copri.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void ActualizarSalidasAndAsignaEmpresaComplete()
        {
            // Both calls return nothing, so the test only checks that neither throws.
            this.copri.ActualizarSalidas("NM001");
            this.copri.AsignaEmpresa(new object[] { "01" });
        }

        [Fact]
        public void ServiceFaultsAndBadArgumentsReachTheCallerAsCOMException()
        {
            object ownerData = null;
            object parameters = DBNull.Value;
            int recsOut;
            // The server's FaultException for an unknown provider is expected to surface as a
            // COMException that carries the fault's text.
            COMException fault = Assert.Throws<COMException>(() => this.copri.AS_GetRecords("NoExiste", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Contains("Proveedor desconocido: NoExiste", fault.Message);

            // Passing a string where an array is taken is expected to fail with a COMException
            // whose message names InvalidCastException.
            COMException cast = Assert.Throws<COMException>(() => this.copri.GenerarRMT("x"));
            Assert.Contains("InvalidCastException", cast.Message);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            this.copri.Dispose();
            // ServerTest.Dispose disposes this KNmCopri a second time after this test.
            Assert.Throws<COMException>(() => this.copri.BuscarFechaServidor());
        }
    }
}
