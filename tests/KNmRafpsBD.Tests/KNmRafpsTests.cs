/*
 * Drives the KNmRafps client over WCF against KNmRafpsService hosted in the test process,
 * asserting that results, out and ref values and error texts match what that service computes.
 * Connect ignores the login's result, so a refused session can be tested too. The service's
 * providers live in a static dictionary shared by every host in the process, so tests keep
 * provider names apart. Server faults are expected to reach the caller as COMException with the
 * fault's text.
 */
using KNmRafpsBD;
using KNmRafpsServer;
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace KNmRafpsBD.Tests
{
    // Each test hosts the stand-in server's service on its own free loopback port.
    public class KNmRafpsTests : IDisposable
    {
        const string Service = "KNmRafpsWCF";
        readonly int port;
        ServiceHost host;

        public KNmRafpsTests()
        {
            // Port 0 lets the system pick a free port; the listener stops at once so the host can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KNmRafpsService.Open(port, Service);
        }

        public void Dispose()
        {
            host.Abort();
        }

        KNmRafps Connect(string user)
        {
            var client = new KNmRafps();
            client.Set_Appserver("localhost:" + port, Service);
            object dataOut;
            string error;
            client.ProgramLogin(new object[] { user }, out dataOut, out error);
            return client;
        }

        [Fact]
        public void ProgramLogin_ReturnsTheUserOrTheServersErrorText()
        {
            var client = new KNmRafps();
            client.Set_Appserver("localhost:" + port, Service);
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("ProgramLogin: no user was given", error);
        }

        [Fact]
        public void ProviderCalls_ReachTheServersProvider()
        {
            var client = Connect("ana");
            // The port in the name keeps this provider apart from other tests' providers.
            string provider = "Provider" + port;
            int errorCount, recsOut;
            object ownerData = null, prms = DBNull.Value;
            // The service returns null, yet the client is expected to give DBNull.Value.
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes("uno\ndos"), 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);

            var records = (byte[])client.AS_GetRecords(provider, -1, out recsOut, 0, null, ref prms, ref ownerData);
            Assert.Equal("uno\ndos", Encoding.UTF8.GetString(records));
            Assert.Equal(2, recsOut);
            // The service never assigns Params in AS_GetRecords, so this empty string comes from
            // the client.
            Assert.Equal("", prms);

            // Other tests' providers may be listed too, so only membership is checked.
            Assert.Contains(provider, ((string)client.AS_GetProviderNames()).Split(','));
            Assert.Equal(2, client.AS_GetParams(provider, ref ownerData));
            Assert.Equal("fila", client.AS_RowRequest(provider, "fila", 0, ref ownerData));
            Assert.Equal(2, client.AS_DataRequest(provider, new object[] { "a", "b" }));
            // The service returns the array length, so 1 means the client sends a lone value as a
            // one-element array.
            Assert.Equal(1, client.AS_DataRequest(provider, DBNull.Value));
            // Removes the one record containing uno and reports that count through prms.
            client.AS_Execute(provider, "uno", ref prms, ref ownerData);
            Assert.Equal(1, prms);
            Assert.Equal(1, client.AS_GetParams(provider, ref ownerData));
        }

        [Fact]
        public void KactusCalls_GiveWhatTheServerComputes()
        {
            var client = Connect("ana");
            object dataOut;
            string error;
            Assert.Equal(2, client.Generic(new object[] { "a", "b" }, out dataOut));
            Assert.Equal(new object[] { "b", "a" }, (object[])dataOut);
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            client.BuscarPathProgramaArreglo(new object[] { "nomina" }, "", "U", "ana", out dataOut);
            Assert.Equal(new object[] { "nomina.exe" }, (object[])dataOut);
            Assert.Equal(3, client.GenerarRMT(new object[] { "a", "b", "c" }));
            // These return nothing; the test only checks they raise no fault.
            client.AsignaEmpresa(new object[] { "01" });
            client.ActualizarSalidas("KNm");
            Assert.Equal(0, client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
            Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("EjecutarSQL: the first input is empty", error);
            Assert.Equal(0, client.GnerarReporteWeb(new object[] { "reporte" }, out dataOut, out error));
            Assert.Equal(new object[] { "reporte" }, (object[])dataOut);
        }

        [Fact]
        public void ServerFaults_ReachTheCallerAsComException()
        {
            object dataOut;
            var refused = Assert.Throws<COMException>(() => Connect("").AS_GetProviderNames());
            Assert.Equal("AS_GetProviderNames: the session has not logged in", refused.Message);
            var empty = Assert.Throws<COMException>(() => Connect("ana").Generic(DBNull.Value, out dataOut));
            Assert.Equal("Generic: the first input is empty", empty.Message);
        }

        [Fact]
        public void DroppedSession_IsOpenedAgainWithTheSavedLogin()
        {
            var client = Connect("ana");
            var refused = Connect("");
            int recsOut;
            object prms = "", ownerData = null;
            client.AS_GetRecords("Recovery", -1, out recsOut, 0, "", ref prms, ref ownerData);

            // Sessions on the new host start with no user, so later calls fault unless the login
            // is sent again.
            host.Close();
            host = KNmRafpsService.Open(port, Service);

            client.AS_GetRecords("Recovery", -1, out recsOut, 0, "", ref prms, ref ownerData);
            Assert.Equal(0, recsOut);
            // Only the service's ProgramLogin gives this text, so the refused client is expected
            // to resend its saved empty login.
            var ex = Assert.Throws<COMException>(() => refused.AS_GetRecords("Recovery", -1, out recsOut, 0, "", ref prms, ref ownerData));
            Assert.Equal("ProgramLogin: no user was given", ex.Message);

            // An update that times out while the server is busy with it is not sent again.
            var providers = typeof(KNmRafpsService).GetField("Providers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((IContextChannel)typeof(KNmRafps).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client)).OperationTimeout = TimeSpan.FromSeconds(1);
            var locked = new ManualResetEvent(false);
            // Holding the service's own lock on its providers, possible because it runs in this
            // process, stalls AS_ApplyUpdates past the one-second timeout.
            var busy = Task.Run(() => { lock (providers) { locked.Set(); Thread.Sleep(3000); } });
            // Without this wait the update could run before the lock is taken and succeed.
            locked.WaitOne();
            int errorCount;
            var timedOut = Assert.Throws<COMException>(() => client.AS_ApplyUpdates("Recovery", Encoding.UTF8.GetBytes("uno"), 0, out errorCount, ref ownerData));
            Assert.StartsWith("System.TimeoutException", timedOut.Message);
            // Waits for the lock to be released before the test ends and the host is aborted.
            busy.Wait();
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            var client = Connect("ana");
            client.Dispose();
            // A disposed client's call is expected to fail as a COMException.
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }
    }
}
