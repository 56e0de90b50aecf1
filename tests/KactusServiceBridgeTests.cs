using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Kactus.ServiceBridge;
using KactusServer;
using Midas;
using Xunit;

namespace Kactus.ServiceBridge.Tests
{
    /// <summary>
    /// Each test runs the bridge as the COM client does, against the stand-in server on a loopback port of its own.
    /// </summary>
    public class KactusServiceBridgeTests : IDisposable
    {
        const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        readonly int puerto;
        ServiceHost host;
        readonly KactusServiceBridge bridge = new KactusServiceBridge();

        public KactusServiceBridgeTests()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = Servidor.Abrir(puerto);
            bridge.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            // Abort drops the host at once without waiting for open sessions. The reconnect tests
            // depend on this to cut the channel.
            host.Abort();
        }

        int Login(string usuario, out object datos, out string error)
        {
            return bridge.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error);
        }

        void Login()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("ana", out datos, out error));
        }

        [Fact]
        public void CreadoPorProgIdComoObjetoDualConGuid()
        {
            // Single throws unless exactly one type in the assembly carries this ProgId.
            Type tipo = typeof(KactusServiceBridge).Assembly.GetTypes()
                .Single(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == "KNmSapccBD.KNmSapcc"));
            object com = Activator.CreateInstance(tipo);
            Assert.IsAssignableFrom<IKactusServiceBridge>(com);
            Assert.IsAssignableFrom<IAppServer>(com);
            Assert.Equal(new Guid("113BF680-D067-4CD3-8189-D6DD42346FFF"), tipo.GUID);
            Assert.Equal(ClassInterfaceType.AutoDual, ((ClassInterfaceAttribute)tipo.GetCustomAttributes(typeof(ClassInterfaceAttribute), false)[0]).Value);
        }

        [Fact]
        public void LoginDevuelveElUsuarioYElRechazoDelServidor()
        {
            object datos;
            string error;
            Assert.Equal(1, Login("", out datos, out error));
            Assert.Contains("usuario", error);
            Assert.Equal(0, Login("ana", out datos, out error));
            Assert.Equal(new object[] { "ana" }, datos);
            Assert.Equal("", error);
            // After Dispose, every call must fail with a COMException rather than reach the
            // server.
            bridge.Dispose();
            Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
        }

        [Fact]
        public void LlamadaSinLoginLlevaElTextoDelServidor()
        {
            // The server's fault text, which names ProgramLogin, must survive into the
            // COMException message.
            COMException ex = Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
            Assert.Contains("ProgramLogin", ex.Message);
        }

        [Fact]
        public void EjecutarSQLDevuelveSentenciaYUsuario()
        {
            Login();
            object datos;
            string error;
            Assert.Equal(0, bridge.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal(new object[] { "select 1", "ana" }, datos);
        }

        [Fact]
        public void GenericEnviaElArregloYDBNullComoCadenaVacia()
        {
            Login();
            object datos;
            Assert.Equal(2, bridge.Generic(new object[] { "a", 3 }, out datos));
            Assert.Equal(new object[] { "a", 3 }, datos);
            // DBNull is sent as a one-element array holding an empty string. That is why the
            // server echoes {""} and counts 1.
            Assert.Equal(1, bridge.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
        }

        [Fact]
        public void BuscarFechaServidorDaLaHora()
        {
            Login();
            Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresaPasanLaFallaDelServidor()
        {
            Login();
            bridge.ActualizarSalidas("P01");
            bridge.AsignaEmpresa(new object[] { "E01" });
            Assert.Contains("pStCodProg", Assert.Throws<COMException>(() => bridge.ActualizarSalidas("")).Message);
            Assert.Contains("empresa", Assert.Throws<COMException>(() => bridge.AsignaEmpresa(new object[] { "" })).Message);
        }

        [Fact]
        public void BuscarPathProgramaArregloDaUnaRutaPorPrograma()
        {
            Login();
            object rutas;
            bridge.BuscarPathProgramaArreglo(new object[] { "A", "B" }, "raiz", "T", "U", out rutas);
            Assert.Equal(new object[] { "raiz/A", "raiz/B" }, rutas);
            // A plain string where an array is expected fails inside the bridge. The COMException
            // message names the cast error.
            Assert.Contains("InvalidCastException", Assert.Throws<COMException>(() => bridge.BuscarPathProgramaArreglo("A", "raiz", "T", "U", out rutas)).Message);
        }

        [Fact]
        public void GenerarRMTDevuelveLaCuenta()
        {
            Login();
            Assert.Equal(3, bridge.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void ApplyUpdatesYGetRecordsGuardanYDevuelvenElPaquete()
        {
            Login();
            object owner = "dueno";
            int errores;
            // The server answers null, and the bridge hands it to COM as DBNull.Value.
            Assert.Same(DBNull.Value, bridge.AS_ApplyUpdates("pvdGetRecords", new byte[] { 1, 2, 3 }, 0, out errores, ref owner));
            Assert.Equal(0, errores);
            object parametros = new object[] { "p" };
            int registros;
            Assert.Equal(new byte[] { 1, 2, 3 }, bridge.AS_GetRecords("pvdGetRecords", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(1, registros);
            // The Params argument comes back from the bridge as an empty string, whatever was
            // passed in.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void PeticionesDelProveedor()
        {
            Login();
            object owner = "dueno";
            int errores;
            bridge.AS_ApplyUpdates("pvdPeticiones", new byte[] { 9 }, 0, out errores, ref owner);
            Assert.Equal("x", bridge.AS_DataRequest("pvdPeticiones", new object[] { "x" }));
            // DBNull data reaches the server as {""}, so its first element comes back.
            Assert.Equal("", bridge.AS_DataRequest("pvdPeticiones", DBNull.Value));
            Assert.Equal("fila", bridge.AS_RowRequest("pvdPeticiones", "fila", 0, ref owner));
            Assert.Equal("dueno", bridge.AS_GetParams("pvdPeticiones", ref owner));
            // The provider table lives for the whole server process and is shared by every test.
            // So other tests' providers may also be listed, and only membership is checked. Each
            // test therefore uses its own provider name.
            Assert.Contains("pvdPeticiones", ((string)bridge.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void ExecuteDevuelveElComandoEnOwnerData()
        {
            Login();
            object parametros = "", owner = null;
            bridge.AS_Execute("pvd", "update t", ref parametros, ref owner);
            Assert.Equal("update t", owner);
        }

        [Fact]
        public void CanalCaidoSeReconectaConElLoginGuardado()
        {
            Login();
            host.Abort();
            // The new host has a new session with no user. The SQL call can only succeed, and
            // report "ana", if the bridge logs in again with the stored login before retrying.
            host = Servidor.Abrir(puerto);
            object datos;
            string error;
            Assert.Equal(0, bridge.EjecutarSQL(new object[] { "select 2" }, out datos, out error));
            Assert.Equal(new object[] { "select 2", "ana" }, datos);
            host.Abort();
            host = Servidor.Abrir(puerto);
            object parametros = DBNull.Value, owner = null;
            int registros;
            // Nothing was ever stored under this name, so the server reports 0 records.
            bridge.AS_GetRecords("pvdSinDatos", -1, out registros, 0, "", ref parametros, ref owner);
            Assert.Equal(0, registros);
        }

        [Fact]
        public void CanalCaidoSinReintentoDaElTextoDeInactividad()
        {
            Login();
            // The host is not reopened here, so the bridge's reconnect attempt fails too.
            host.Abort();
            object datos;
            Assert.EndsWith(Inactividad, Assert.Throws<COMException>(() => bridge.Generic(new object[] { "a" }, out datos)).Message);
            bridge.Dispose();
        }
    }
}
