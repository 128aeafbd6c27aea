// Stand-in for the Kactus application server's IKNmRafpsWCF service: every answer is computed
// from the request, and the providers are kept in memory, shared by all sessions.
using KNmRafpsBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;

namespace KNmRafpsServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmRafpsService : IKNmRafpsWCF
    {
        static readonly Dictionary<string, List<string>> Providers = new Dictionary<string, List<string>>();
        string user;

        public static ServiceHost Open(int port, string name)
        {
            var host = new ServiceHost(typeof(KNmRafpsService));
            host.AddServiceEndpoint(typeof(IKNmRafpsWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + port + "/" + name);
            host.Open();
            return host;
        }

        void RequireLogin(string call)
        {
            if (user == null) throw new FaultException(call + ": the session has not logged in");
        }

        static bool FirstInputEmpty(object[] input)
        {
            return input == null || input.Length == 0 || string.IsNullOrEmpty(input[0] as string);
        }

        void RequireInput(string call, object[] input)
        {
            RequireLogin(call);
            if (FirstInputEmpty(input)) throw new FaultException(call + ": the first input is empty");
        }

        List<string> Records(string providerName)
        {
            List<string> records;
            string key = providerName ?? "";
            if (!Providers.TryGetValue(key, out records)) Providers[key] = records = new List<string>();
            return records;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            RequireLogin("AS_ApplyUpdates");
            var lines = Encoding.UTF8.GetString((byte[])Delta).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            lock (Providers) Records(ProviderName).AddRange(lines);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RequireLogin("AS_GetRecords");
            string[] found;
            lock (Providers) found = Records(ProviderName).Where(r => r.Contains(CommandText)).ToArray();
            if (Count >= 0) found = found.Take(Count).ToArray();
            RecsOut = found.Length;
            return Encoding.UTF8.GetBytes(string.Join("\n", found));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            RequireLogin("AS_DataRequest");
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            RequireLogin("AS_GetProviderNames");
            lock (Providers) return string.Join(",", Providers.Where(p => p.Value.Count > 0).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            RequireLogin("AS_GetParams");
            lock (Providers) return Records(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            RequireLogin("AS_RowRequest");
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            RequireLogin("AS_Execute");
            lock (Providers) Params = Records(ProviderName).RemoveAll(r => r.Contains(CommandText));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = null;
            if (FirstInputEmpty(pDataIN))
            {
                pStError = "ProgramLogin: no user was given";
                return 1;
            }
            user = (string)pDataIN[0];
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            RequireInput("Generic", pDataIN);
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            RequireLogin("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            RequireInput("ActualizarSalidas", new object[] { pStCodProg });
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            RequireInput("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            RequireInput("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            RequireInput("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Echo("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int GnerarReporteWeb(object[] lDataIn, out object[] lDataOut, out string pStError)
        {
            return Echo("GnerarReporteWeb", lDataIn, out lDataOut, out pStError);
        }

        int Echo(string call, object[] dataIn, out object[] dataOut, out string error)
        {
            RequireLogin(call);
            dataOut = dataIn;
            error = null;
            if (!FirstInputEmpty(dataIn)) return 0;
            error = call + ": the first input is empty";
            return 1;
        }
    }
}
