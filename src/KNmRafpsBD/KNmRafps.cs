/*
 * Exposes a COM object that forwards each call to a session-based WCF service through a channel
 * held in one field. It converts the COM-side object arguments into the object[] shapes the
 * contract expects and turns WCF failures into COMException. Set_Appserver must run first to
 * create the channel. ProgramLogin then records its input so that InicializaServer can later
 * rebuild the channel and replay the login. Some methods react to a CommunicationException by
 * reconnecting this way and retrying once, while others only report it; Dispose closes or aborts
 * whichever channel is current.
 */
using KNmRafpsBD.ServiceReference;
using KactusDiscovery;
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmRafpsBD
{
    /// <summary>
    /// The fixed GUID and ProgId let COM clients create the class by name. AutoDual exposes every
    /// public member on a generated dual interface, including the AS_ members that IRafpsClient
    /// does not declare.
    /// </summary>
    [Guid("1D33EAE9-E602-4343-9277-E0F6BCBA6E81")]
    [ProgId("KNmRafpsBD.KNmRafps")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmRafps : IRafpsClient, IAppServer, IDisposable
    {
        /// <summary>
        /// Current service channel; it is null until Set_Appserver runs and is replaced on every
        /// reconnect.
        /// </summary>
        IKNmRafpsWCF com;
        /// <summary>
        /// Session-expiry text that several methods append after the exception type name when they
        /// report a communication or timeout failure.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input passed to ProgramLogin, replayed by InicializaServer after a reconnect.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Error text from a replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Endpoint values kept by Set_Appserver so that InicializaServer can build a fresh channel
        /// to the same service.
        /// </summary>
        private string g_hostAndPort;
        private string g_serviceName;

        /// <summary>
        /// COM activation needs this public parameterless constructor. No channel exists until
        /// Set_Appserver is called, so an earlier service call throws NullReferenceException, which
        /// the generic catch clause reports as COMException.
        /// </summary>
        public KNmRafps()
        {
        }

        /// <summary>
        /// The contract requires a session, so a new channel starts without the earlier login. This
        /// method therefore builds a channel from the stored endpoint and repeats ProgramLogin with
        /// the stored input; it relies on both having run before. A return of 1 counts as a refused
        /// login. A communication or timeout failure inside ProgramLogin returns 0 instead, so this
        /// method returns normally and the caller's retry runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_hostAndPort, g_serviceName);
            int iRetorno = this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (iRetorno == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string hostAndPort, string serviceName)
        {
            this.g_hostAndPort = hostAndPort;
            this.g_serviceName = serviceName;
            // ServiceWrapper builds the typed channel from the host and service name; calling this
            // again replaces com for all later calls.
            this.com = new ServiceWrapper<IKNmRafpsWCF>(hostAndPort, serviceName).Channel;
        }

        /// <summary>
        /// A null result is mapped to DBNull.Value, so the COM caller receives a null variant
        /// rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result = null;
            try
            {
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null) return DBNull.Value;
                return result;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the next one. A fault raised by the service is passed on without
                // reconnecting.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Reconnects and repeats the call once. An exception from this retry leaves the
                // method unwrapped, because sibling catch clauses do not cover code inside a catch
                // block.
                this.InicializaServer();
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null) return DBNull.Value;
                return result;
            }
            catch (TimeoutException ex)
            {
                // The channel is rebuilt but the delta is not resent, so the caller still receives
                // the failure and must call again.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Normalizes inputs for the contract, which takes Params as object[]. A null CommandText
        /// becomes an empty string and DBNull becomes the one-element array {""}. An existing
        /// object[] is passed through, and any other value is wrapped, so 5 becomes {5}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] values;
            if ((Params is object[]) && !(Params is System.DBNull))
            {
                values = (object[])Params;
            }
            else
            {
                values = new object[1];
                values[0] = Params;
            }
            object result = null;
            
            try
            {
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref values, ref OwnerData);
                // On every returning path Params goes back to the caller as an empty string;
                // values the service writes into the array are not copied out.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref values, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException ex)
            {
                // Unlike most methods, a timeout here triggers both a reconnect and a retry of the
                // read.
                InicializaServer();
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref values, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_DataRequest(string ProviderName, object Data)
        {
            // Data must be DBNull or an object[], and DBNull becomes {""}. Any other type fails
            // this cast before the try block, so that InvalidCastException is not converted to
            // COMException.
            var values = Data is System.DBNull ? new object[1] { "" } : (object[])Data;
            try
            {
                return this.com.AS_DataRequest(ProviderName, values);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Reconnects and retries once on a communication failure; a timeout is reported
                // with the session-expiry text and is not retried.
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, values);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Follows the same reconnect-once rule as AS_DataRequest, with no argument conversion.
        /// </summary>
        public object AS_GetProviderNames()
        {

            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Follows the same reconnect-once rule; OwnerData is passed by reference so the service's
        /// changes reach the caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {

            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Follows the same reconnect-once rule, passing Row through unchanged.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {

            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Unlike the other AS_ members, a communication failure here is reported with the
        /// channel's own message, and no reconnect is attempted.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Stores the input before calling, so InicializaServer can replay it later even when this
        /// login fails. The service's status code is returned as given, and InicializaServer treats
        /// 1 as a refused login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                this.g_data_in = p_data_in;
                object[] pOut;
                // The cast runs inside try, so input that is not an object[] reaches the generic
                // clause and is reported as COMException with the cast's message.
                int iRetorno = com.ProgramLogin((object[])p_data_in, out pOut, out p_txtError);
                p_data_out = pOut;
                return iRetorno;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                // Connection failures are returned, not thrown: the status is 0, the output is the
                // boxed integer 0, and the message goes in p_txtError. Because 0 is not 1, a
                // replayed login that fails this way lets InicializaServer return normally.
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
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }

        }
        public int Generic(object pDataIN, out object pDataOUT)
        {
            // DBNull input becomes {""}; any other non-array input fails the cast before the try
            // block.
            var values = pDataIN is System.DBNull ? new object[1] { "" } : (object[])pDataIN;
            try
            {
                object[] pOut;
                int iRetorno = this.com.Generic(values, out pOut);
                pDataOUT = pOut;
                return iRetorno;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                // Communication and timeout failures are reported with the session-expiry text and
                // no reconnect.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Does not reconnect, as is true of every method below except EjecutarSQL. Communication
        /// and timeout failures become COMException carrying the type name, two spaces and the
        /// session-expiry text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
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
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                object[] pOut;
                // The cast to object[] is inside try, so a wrong argument type is reported as
                // COMException and does not escape as a raw exception.
                this.com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pOut);
                pDataOUT = pOut;

            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                // Returns the service's status code unchanged.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {

                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Nothing is returned, so a failed call shows up only as a COMException.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// This is the only method outside the AS_ members that reconnects. A communication failure
        /// rebuilds the session and reruns the statement once. A timeout rebuilds it and still
        /// throws, using the exception's own message rather than the session-expiry text.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {



            try
            {
                object[] pOut;
                int iRetorno = com.EjecutarSQL((object[])pDataIN, out pOut, out pStError);
                pDataOUT = pOut;
                return iRetorno;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                object[] pOut;
                // The input is cast again for the retry, and pDataOUT and pStError come from this
                // second call.
                int iRetorno = com.EjecutarSQL((object[])pDataIN, out pOut, out pStError);
                pDataOUT = pOut;
                return iRetorno;

            }
            catch (TimeoutException ex)
            {
                this.InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Reports every failure without reconnecting; the service's status code and error text
        /// pass through as given.
        /// </summary>
        public int GnerarReporteWeb(object lDataIn, out object lDataOut, out string pStError)
        {

            try
            {
                object[] pOut;
                int iRetorno = com.GnerarReporteWeb((object[])lDataIn, out pOut, out pStError);
                lDataOut = pOut;
                return iRetorno;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {

                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ex)
            {

                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// A faulted channel is aborted because Close on a faulted WCF channel throws; otherwise
        /// Close ends the session normally. The cast assumes the channel from ServiceWrapper also
        /// implements IClientChannel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else ((IClientChannel)com).Close();
            }
        }

    }
}
