using System;
using System.Runtime.InteropServices;
namespace Kactus.ServiceBridge
{
    /// <summary>
    /// The COM interface for the non-IAppServer methods; adding, removing or reordering members
    /// changes its layout for existing COM clients.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("08AC3E31-F634-4DB0-A539-46F3EA67A5E9")]
    public interface IKactusServiceBridge
    {
        /// <summary>
        /// Must be called first; the other members use the channel it creates.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);
        #region "WCF INTERFAZ IKactusServiceBridge"
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        #endregion
        /// <summary>
        /// Returns the server's code, with any error text in pStError.
        /// </summary>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

  
}
