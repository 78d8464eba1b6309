// Stand-in for the application server that KNmCopri reaches over WCF, which cannot be had here.
// It hosts IKNmCopriWCF on the binding that ServiceWrapper uses, keeps its state in memory and
// computes each answer from the request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KactusDiscovery;
using KNmCopriBD.ServiceReference;

namespace KNmCopriServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            ServiceHost host = Open(port);
            Console.WriteLine("KNmCopriServer listening on " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the service at net.tcp://localhost:port/KNmCopriWCF.
        /// </summary>
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KNmCopriService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmCopriWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + typeof(IKNmCopriWCF).Name.Substring(1));
            KnownTypesSerializerBehavior.Apply(endpoint);
            host.Open();
            return host;
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmCopriService : IKNmCopriWCF
    {
        // Rows and parameters of each provider, shared by all sessions.
        private static readonly Dictionary<string, List<object[]>> rows = new Dictionary<string, List<object[]>>();
        private static readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        private bool loggedIn;

        private void RequireLogin()
        {
            if (!this.loggedIn)
            {
                throw new FaultException("La sesion no ha iniciado: ingrese con ProgramLogin");
            }
        }

        private List<object[]> Provider(string ProviderName)
        {
            this.RequireLogin();
            List<object[]> provider;
            if (!rows.TryGetValue(ProviderName, out provider))
            {
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            }
            return provider;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (user == "")
            {
                pDataOUT = null;
                pStError = "Usuario no valido: el codigo de usuario esta vacio";
                return 1;
            }
            this.loggedIn = true;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.RequireLogin();
            lock (rows)
            {
                if (!rows.ContainsKey(ProviderName))
                {
                    rows[ProviderName] = new List<object[]>();
                }
                rows[ProviderName].AddRange(((object[])Delta).Cast<object[]>());
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object key = Params != null && Params.Length > 0 ? Params[0] : null;
            object[] found;
            lock (rows)
            {
                IEnumerable<object[]> selected = this.Provider(ProviderName);
                if (key != null && !"".Equals(key))
                {
                    selected = selected.Where(row => row.Length > 0 && object.Equals(row[0], key));
                }
                if (Count >= 0)
                {
                    selected = selected.Take(Count);
                }
                found = selected.ToArray<object>();
            }
            RecsOut = found.Length;
            return found;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.RequireLogin();
            return Data;
        }

        public object AS_GetProviderNames()
        {
            this.RequireLogin();
            lock (rows)
            {
                return rows.Keys.ToArray<object>();
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.RequireLogin();
            lock (parameters)
            {
                object found;
                return parameters.TryGetValue(ProviderName, out found) ? found : new object[0];
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            lock (rows)
            {
                return this.Provider(ProviderName).FirstOrDefault(row => row.Length > 0 && object.Equals(row[0], Row));
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.RequireLogin();
            lock (parameters)
            {
                parameters[ProviderName] = Params;
            }
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.RequireLogin();
            pDataOUT = pDataIN;
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.RequireLogin();
            Console.WriteLine("ActualizarSalidas: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.RequireLogin();
            pDataOUT = pArrPrograma.Select(code => (object)(code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.RequireLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.RequireLogin();
            Console.WriteLine("AsignaEmpresa: " + string.Join(", ", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.RequireLogin();
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
