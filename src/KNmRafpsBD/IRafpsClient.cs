/*
 * Declares the COM-visible contract, with a fixed GUID, that clients use to set the service
 * endpoint, log in, and call the service's program, date, SQL and report operations. Each member
 * matches a same-named IKNmRafpsWCF operation, taking object where the service takes object[].
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRafpsBD
{
    [Guid("76FA533E-C9A3-406C-B6BA-183879630492")]
    [ComVisible(true)]
    public interface IRafpsClient
    {
        void Set_Appserver(string hostAndPort, string serviceName);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        int GnerarReporteWeb(object lDataIn, out object lDataOut, out string pStError);
        
    }
}
