// Stand-in for the application server behind the IKNmSapccWCF contract (the real one can't be had
// here): it answers every operation from the call's input and the session's state, and prints one
// line for each call it answers.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Kactus.ServiceBridge.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKactusServiceContract
    {
        #region "VARIABLES"
        /// <summary>
        /// Data kept by AS_ApplyUpdates for each provider, for the whole server process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> proveedores = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// The user this session logged in as; null until ProgramLogin accepts one.
        /// </summary>
        private string usuario;
        #endregion

        #region "METODOS"
        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args.Length > 0 ? int.Parse(args[0]) : 8733);
            Console.WriteLine("Escuchando en {0}", host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKactusServiceContract), new NetTcpBinding(SecurityMode.None),
                string.Format("net.tcp://localhost:{0}/", puerto));
            host.Open();
            return host;
        }

        /// <summary>
        /// Prints the call and refuses it when the session has not logged in.
        /// </summary>
        private void Atender(string operacion, object entrada)
        {
            object[] arreglo = entrada as object[];
            Console.WriteLine("{0}: {1}", operacion, arreglo == null ? entrada : string.Join(", ", arreglo));
            if (this.usuario == null)
                throw new FaultException(string.Format("La sesión no ha ingresado: llame a ProgramLogin antes de {0}", operacion));
        }

        private static void Exigir(string valor, string nombre)
        {
            if (string.IsNullOrEmpty(valor))
                throw new FaultException(string.Format("El valor {0} está vacío", nombre));
        }
        #endregion

        #region "IKNmSapccWCF"
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuarioIN = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            Console.WriteLine("ProgramLogin: {0}", usuarioIN);
            pDataOUT = null;
            if (string.IsNullOrEmpty(usuarioIN))
            {
                pStError = "Usuario no válido: el usuario está vacío";
                return 1;
            }
            this.usuario = usuarioIN;
            pDataOUT = new object[] { usuarioIN };
            pStError = "";
            return 0;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string sentencia = pDataIN[0] as string;
            Atender("EjecutarSQL", sentencia);
            pDataOUT = null;
            if (string.IsNullOrEmpty(sentencia))
            {
                pStError = "La sentencia está vacía";
                return 1;
            }
            pDataOUT = new object[] { sentencia, this.usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Atender("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Atender("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Atender("ActualizarSalidas", pStCodProg);
            Exigir(pStCodProg, "pStCodProg");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Atender("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma.Select(programa => (object)string.Format("{0}/{1}", pStParams, programa)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Atender("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Atender("AsignaEmpresa", pDataIN);
            Exigir(pDataIN.Length > 0 ? pDataIN[0] as string : null, "empresa");
        }
        #endregion

        #region "IAppServer"
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Atender("AS_ApplyUpdates", ProviderName);
            proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Atender("AS_GetRecords", ProviderName);
            object datos;
            proveedores.TryGetValue(ProviderName, out datos);
            RecsOut = datos == null ? 0 : 1;
            return datos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Atender("AS_DataRequest", ProviderName);
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            Atender("AS_GetProviderNames", null);
            return string.Join(",", proveedores.Where(p => p.Value != null).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Atender("AS_GetParams", ProviderName);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Atender("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Atender("AS_Execute", CommandText);
            OwnerData = CommandText;
        }
        #endregion
    }
}
