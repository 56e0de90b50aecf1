using System;
using Midas;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using Kactus.ServiceBridge.ServiceReference;

namespace Kactus.ServiceBridge
{
    /// <summary>
    /// COM clients create this by the ProgId; AutoDual exposes every public member, including
    /// IAppServer and Dispose, on the class's default dual interface.
    /// </summary>
    [ComVisible(true)]
    [ProgId("KNmSapccBD.KNmSapcc")]
    [Guid("113BF680-D067-4CD3-8189-D6DD42346FFF")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KactusServiceBridge : IKactusServiceBridge, IAppServer, IDisposable
    {
        #region "VARIABLES"
        /// <summary>
        /// Spanish user-facing text shown in place of the transport's own message when a call times
        /// out or the connection drops on methods that do not retry.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Null until Set_Appserver runs; every forwarding method dereferences it, so the client
        /// must call Set_Appserver before any other call.
        /// </summary>
        private IKactusServiceContract com;
        /// <summary>
        /// Login input kept by ProgramLogin so InicializaServer can replay the same login after a
        /// dropped channel.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Connection arguments kept by Set_Appserver so InicializaServer can rebuild the channel
        /// with the same values.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        #endregion
        #region "METODOS"

         public KactusServiceBridge()
        {
        }
        #region "METODOS WCF"
        /// <summary>
        /// Rebuilds the channel and logs in again with the saved arguments. The contract requires a
        /// session, so a new channel starts unauthenticated and must log in before the retried
        /// call.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            // A result of 1 counts as a failed relogin. ProgramLogin's own communication or
            // timeout error returns 0 with 0 in the data out, and counts as failed too.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is int)
              throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// Stores the arguments before building the channel so a later relogin can reuse them even
        /// if building throws.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            ServiceWrapper<IKactusServiceContract> comWrapper = new ServiceWrapper<IKactusServiceContract>(pStServidor, pStPuerto);
            if (this.com != null)
                ((IClientChannel)this.com).Abort();
            this.com = comWrapper.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// A faulted WCF channel throws on Close, so it must be aborted instead.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The cast holds because the generated contract channel also implements
                // IClientChannel.
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }

        }

        #endregion

        #region "IAppServer"
        /// <summary>
        /// Transport errors trigger one relogin and one retry. A second failure in the retry
        /// escapes unwrapped, and the update may already have been applied on the first try.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object retorno;
            try
            {
                retorno = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull so the COM client receives a Variant null
                // rather than an empty reference.
                if (retorno == null) return DBNull.Value;
                else return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                retorno = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retorno == null) return DBNull.Value;
                else return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                retorno = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retorno == null) return DBNull.Value;
                else return retorno;
            }
            catch (Exception ex)
            {
                // Prefixes the exception type name with no separator.
                throw new COMException( ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes Params to an object array before the call, since the contract takes object[]
        /// by reference.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            // DBNull becomes an empty string, which the next step wraps as a one-element array.
            if (Params is DBNull) Params = "";
            object[] vparams;
            if (Params is object[] && (!(Params is DBNull)))
                vparams = (object[])Params;
            else
            {
                vparams = new object[1]; vparams[0] = Params;
            }
            object retorno;
            try
            {
                retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vparams, ref OwnerData);
                // Params is always reset to an empty string after a successful call, so values the
                // server places in vparams are not passed back to the caller.
                Params = "";
                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vparams, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vparams, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Anything other than DBNull must already be an object array, or the cast throws outside
        /// the try block.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] vData;
            if (!(Data is DBNull))
                vData = (object[])Data;
            else
            {
                // DBNull is sent as a one-element array holding an empty string instead of null.
                vData = new object[1];
                vData[0] = "";
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, vData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, vData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Communication errors are not retried here and surface with the transport's own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + ex.Message);
            }
            
        }
        #endregion

        #region "WCF INTERFAZ IKactusServiceBridge"
        /// <summary>
        /// Returns 0 with p_data_out set to 0 and the error text when the transport fails; server
        /// faults and other errors are thrown as COMException.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast so InicializaServer can replay it. The cast can throw for
                // input that is not an object array.
                this.g_data_in = p_data_in;
                object[] iu_data = (object[])p_data_in;
                object[] sal_data;
                int retorno = this.com.ProgramLogin(iu_data, out sal_data, out p_txtError);
                p_data_out = sal_data;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException( ex.Message);
            }
        }


        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] v_datos;
            // DBNull becomes a one-element array holding an empty string; other input must be an
            // object array or the cast throws before the try block.
            if (pDataIN is DBNull)
            {
                v_datos = new object[1];
                v_datos[0] = "";
            }
            else
                v_datos = (object[])pDataIN;
            try
            {
                object[] salida;
                int retorno = this.com.Generic(v_datos, out salida);
                pDataOUT = salida;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException( ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + ex.Message);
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
                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Methods from here on join the type name and the message with two spaces.
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua,string pStCodUsua,out object pDataOUT)
        {
            try
            {
                // The cast is inside the try block, so an InvalidCastException reaches the client
                // as a COMException.
                object[] vData = (object[])pArrPrograma;
                object[] dOUT;
                this.com.BuscarPathProgramaArreglo(vData, pStParams, pStTipUsua, pStCodUsua, out dOUT);
                pDataOUT = dOUT;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] vData = (object[])pDataIN;
                return this.com.GenerarRMT(vData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] vData = (object[])pDataIN;
                this.com.AsignaEmpresa(vData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException( ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region  "INTERFAZ IKactus BDEntidad"

        /// <summary>
        /// Retries once after a relogin on communication or timeout errors. The statement may have
        /// run on the server before the channel failed.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {

                object[] vDataIN = (object[])pDataIN;
                object[] vDataOUT;
                int Retorno = this.com.EjecutarSQL(vDataIN, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return Retorno;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException( e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] vDataIN = (object[])pDataIN;
                object[] vDataOUT;
                int Retorno = this.com.EjecutarSQL(vDataIN, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return Retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] vDataIN = (object[])pDataIN;
                object[] vDataOUT;
                int Retorno = this.com.EjecutarSQL(vDataIN, out vDataOUT, out pStError);
                pDataOUT = vDataOUT;
                return Retorno;
            }
            catch (Exception ex)
            {
                throw new COMException( ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion
        #endregion
    }
}
