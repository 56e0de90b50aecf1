using System;
using Kactus.ServiceBridge;

namespace Example
{
    /// <summary>
    /// Does what the COM client does: connect, log in, ask for the server's date and, when given, run a statement.
    /// Usage: Example.exe host port user [password] [statement]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            KactusServiceBridge bridge = new KactusServiceBridge();
            bridge.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            if (bridge.ProgramLogin(new object[] { args[2], args.Length > 3 ? args[3] : "" }, out datos, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }
            Console.WriteLine("Login: {0}", Texto(datos));
            Console.WriteLine("Fecha del servidor: {0}", bridge.BuscarFechaServidor());
            if (args.Length > 4)
            {
                int codigo = bridge.EjecutarSQL(new object[] { args[4] }, out datos, out error);
                Console.WriteLine("EjecutarSQL: {0} [{1}] {2}", codigo, Texto(datos), error);
            }
            bridge.Dispose();
            return 0;
        }

        private static string Texto(object datos)
        {
            object[] arreglo = datos as object[];
            return arreglo == null ? Convert.ToString(datos) : string.Join(", ", arreglo);
        }
    }
}
