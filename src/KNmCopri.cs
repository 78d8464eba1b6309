/*
 * Exposes a COM object that forwards each call to a WCF service channel and turns service errors
 * into COMException, so COM clients see one kind of failure. Set_Appserver must run first: it
 * records host and port and builds the channel held in com. ProgramLogin stores its input in
 * g_data_in, and InicializaServer uses that input together with the stored endpoint to rebuild the
 * channel and log in again. Most AS_ methods and EjecutarSQL reconnect and resend once after a
 * CommunicationException, while the other methods only report the error. Variant inputs are turned
 * into object arrays before they reach the contract, with DBNull becoming a one-element array
 * holding an empty string.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KNmCopriBD
{
    /// <summary>
    /// The COM interface exposed to clients; its Guid identifies it to registered clients, so
    /// changing it or reordering members breaks callers bound to the old layout.
    /// </summary>
    [ComVisible(true)]
    [Guid("D6E9AAFF-2DA1-433F-BDA4-194EF4F43D84")]
    public interface IKNmCopri
    {
        void Set_Appserver(String host, string port);       
        
        /// <summary>
        /// Arrays travel as Object so COM sees plain variants; the class casts them to object[] to
        /// match the WCF contract.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);

    }
    /// <summary>
    /// The Guid and ProgId are what COM clients use to create this class, and AutoDual also
    /// publishes a class interface built from the public members.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("76785B43-67BD-4FF0-96A0-72CECB9F665D")]
    [ProgId("KNmCopriBD.KNmCopri")]

    public class KNmCopri : IKNmCopri, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Text added to timeout errors, and to communication errors in methods that do not
        /// reconnect, telling the user that the inactivity time was exceeded and they must log in
        /// again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// The current service channel. It is null until Set_Appserver runs, so a call made before
        /// that hits a NullReferenceException, which is reported as a COMException.
        /// </summary>
        private ServiceReference.IKNmCopriWCF com;
        /// <summary>
        /// The last login input and its outputs; InicializaServer reuses g_data_in to repeat the
        /// same login on a new channel.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        string g_host;
        string g_port;

        /// <summary>
        /// COM needs a public parameterless constructor; all setup happens later in Set_Appserver.
        /// </summary>
        public KNmCopri() { }

        /// <summary>
        /// Rebuilds the channel from the stored endpoint and repeats the stored login. Only a
        /// return of 1 from ProgramLogin counts as failure here. A communication error or timeout
        /// during the login makes ProgramLogin return 0, so no exception is raised and the caller's
        /// retry goes ahead on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Saves both endpoint values for later reconnection and replaces the current channel. The
        /// previous channel, which may be faulted, is aborted first.
        /// </summary>
        public void Set_Appserver(String host, String port)
        {
            g_host = host;
            g_port = port;
            if (this.com != null)
                ((System.ServiceModel.IClientChannel)this.com).Abort();
            this.com = new ServiceWrapper<ServiceReference.IKNmCopriWCF>(host, port).Channel;
        }      

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A faulted WCF channel cannot be closed gracefully, because Close on a Faulted channel
        /// throws, so it is aborted instead; any other state gets an orderly Close.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((System.ServiceModel.IClientChannel)this.com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)this.com).Abort();
                    return;
                }
                ((System.ServiceModel.IClientChannel)this.com).Close();
            }
        }

        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            try
            {
                // A null result is returned as DBNull.Value, which COM interop passes as a null
                // variant rather than an empty one.
                Object v = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (v == null)
                {
                    return DBNull.Value;
                }
                return v;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // before that one; otherwise faults reported by the server would cause a reconnect
                // and a resend.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // After reconnecting, the Delta is sent once more; an exception from this second
                // call is not caught here and leaves the method unconverted.
                this.InicializaServer();
                Object v = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (v == null)
                {
                    return DBNull.Value;
                }
                return v;
            }
            catch (System.TimeoutException ex)
            {
                // The server may have applied the Delta before the timeout, so it is not resent:
                // the channel is rebuilt and the caller is told.
                this.InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // The type name is joined to the message with no separator, e.g.
                // "System.InvalidCastException" followed directly by its message text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            // The contract takes a string and an object array, so a null command becomes "" and
            // DBNull parameters become "" before wrapping.
            if (CommandText == null) 
                CommandText = "";
            if (Params is DBNull) 
                Params = "";

            // Example: DBNull gives {""}, a single value 5 gives {5}, and an object[] is passed
            // through unchanged.
            Object[] par;
            if (Params is Object[])
                par = (Object[])Params;
            else
            {
                par = new Object[1];
                par[0] = Params;
            }

            try
            {
                Object v = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                // Params is always reset to "" on success, so whatever the service writes back
                // into par is not returned to the COM caller.
                Params = "";
                return v;
               
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                Object v = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return v;
            }
            catch (System.TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here also leads to a reconnect and one resend
                // of the read.
                this.InicializaServer();
                Object v = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return v;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            Object[] par;
            // Any value other than DBNull must be an object array; the cast runs before the try,
            // so a wrong type escapes as a plain InvalidCastException rather than a COMException.
            if (!(Data is DBNull))
                par = (Object[])Data;
            else
            {
                par = new Object[1];
                par[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, par);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The reconnect and resend are used only for communication errors; a timeout is
                // reported with the inactivity message and the channel is kept.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, par);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest: a fault passes on the server's message, a
        /// communication error reconnects and asks once more, and a timeout is reported.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData goes out and comes back by reference, so on the resend after reconnecting, the
        /// value already updated by a partly completed first call is what gets sent.
        /// </summary>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row is passed through as is; any conversion of the variant is left to the WCF
        /// serializer.
        /// </summary>
        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Unlike the AS_ read methods, no reconnect is made and the original message is
                // passed on. A faulted channel is left in place until a method that reconnects, or
                // Set_Appserver, replaces it.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        
        //clases envuelven funciones
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is recorded before the cast so that InicializaServer can repeat this
                // exact login after a reconnect.
                g_data_in = p_data_in;
                Object[] p_dataIN = (Object[])p_data_in;
                Object[] pDataOUT;
                int retorno = this.com.ProgramLogin(p_dataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication errors and timeouts do not throw: the method returns 0, puts the
                // exception text in p_txtError and sets p_data_out to the boxed integer 0 rather
                // than an array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] pData;
            // A DBNull input is replaced by {""}; any other value must be an object array, and the
            // cast happens outside the try.
            if (pDataIN is DBNull)
            {
                pData = new Object[1];
                pData[0] = "";
            }
            else
                pData = (Object[])pDataIN;
            try
            {
                Object[] t_pDataOUT;
                int retorno = this.com.Generic(pData, out t_pDataOUT);
                pDataOUT = t_pDataOUT;
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Generic never reconnects; a lost channel is reported with the inactivity message
                // so the client can log in again.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // From here on, the type name and the text are separated by two spaces, e.g.
                // "System.TimeoutException" followed by two spaces and then the inactivity
                // message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
          
            try
            {
                // Has no result and no reconnect; the only outcome visible to the client is
                // whether an exception is raised.
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {

            try
            {
                // The cast is inside the try, so a non-array input comes back as a COMException
                // that starts with "System.InvalidCastException".
                Object[] pPrograma = (Object[])pArrPrograma;
                Object[] t_pDataOUT;
                // The contract fills an object[] out value, which is then handed back to COM as a
                // variant.
                this.com.BuscarPathProgramaArreglo(pPrograma, pStParams, pStTipUsua, pStCodUsua, out t_pDataOUT);
                pDataOUT = t_pDataOUT;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(Object pDataIN)
        {
           
            try
            {
                // The integer result from the service is returned unchanged.
                Object[] pData = (Object[])pDataIN;
                return this.com.GenerarRMT(pData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
          
            try
            {
                // Same conversion as GenerarRMT, but nothing is returned.
                Object[] pData = (Object[])pDataIN;
                this.com.AsignaEmpresa(pData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                Object[] pData = (Object[])pDataIN;
                Object[] poDataOUT;
                int retorno = this.com.EjecutarSQL(pData, out poDataOUT, out pStError);
                pDataOUT = poDataOUT;
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                // The input is cast again because pData from the try block is out of scope here;
                // the resend on the new channel is not guarded, so its exceptions leave the method
                // unconverted.
                Object[] pData = (Object[])pDataIN;
                Object[] poDataOUT;
                int retorno = this.com.EjecutarSQL(pData, out poDataOUT, out pStError);
                pDataOUT = poDataOUT;
                return retorno;
            }
            catch (System.TimeoutException ex)
            {
                // The server may have run the statement before the timeout, so it is not run
                // again: the channel is rebuilt and the caller is told.
                this.InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
    }

}
