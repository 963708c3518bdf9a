/*
 * Exposes a COM-visible class that forwards each IAppServer call and a set of application
 * operations to a WCF service channel, turning COM variants such as DBNull or a boxed array into
 * the object[] arrays the service contract expects. Set_Appserver must run first: it builds the
 * channel and remembers the server and port. ProgramLogin then keeps its input so that
 * InicializaServer can rebuild the channel and log in again. Some methods react to
 * CommunicationException or TimeoutException by reconnecting and repeating the call once, while
 * the rest turn every failure into a COMException. Dispose closes or aborts the channel depending
 * on its state.
 */
using KactusDiscovery;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmPccolBD
{
    /// <summary>
    /// COM contract for the application operations; its fixed Guid lets COM clients bind to it by
    /// interface ID, and each member is implemented by forwarding to the service channel.
    /// </summary>
    [Guid("B36F313F-D69D-4B71-B105-038581AF5E38")]
    [ComVisible(true)]
    public interface IKNmPccol
    {
        /// <summary>
        /// Must be called before any other member, since it creates the channel every other member
        /// uses.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);
        /// <summary>
        /// Returns the service result code; InicializaServer treats 1 as a failed login.
        /// </summary>
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// AutoDual publishes all public members, including the IAppServer ones, on the class interface
    /// for early and late binding, and the ProgId is the name COM clients use to create the object.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("912CBC39-21CF-44ED-91CD-9A586D5D2DB8")]
    [ProgId("KNmPccolBD.KNmPccol")]
    public class KNmPccol : IKNmPccol, Midas.IAppServer, IDisposable
    {
        #region AppServer - interface - Midas
        /// <summary>
        /// User-facing text appended to the exception type name when a timeout or lost connection
        /// is reported instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Forwards the update delta unchanged; on a dropped connection or timeout it reconnects
        /// through InicializaServer and repeats the call once.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value so the COM caller receives a null variant.
                if (data == null) return DBNull.Value;
                return data;
            }
            catch (FaultException ex)
            {
                // Service faults keep only their message so the server's own error text reaches
                // the COM caller.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // An exception thrown by this repeated call is not caught by the sibling catch
                // clauses, so it reaches the COM caller as the raw .NET exception.
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null) return DBNull.Value;
                return data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (data == null) return DBNull.Value;
                return data;
            }
            catch (Exception eGeneral)
            {
                // Type name and message are joined with no separator, e.g.
                // "System.InvalidCastException" directly followed by the message text.
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + eGeneral.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Example: CommandText null becomes "", Params DBNull becomes "", and the next line
            // wraps that "" as new object[] { "" }; an existing object[] is passed through as is.
            if (CommandText == null) CommandText = ""; if (Params is DBNull) Params = "";
            object[] vParams = (Params is object[] && !(Params is DBNull)) ? (object[])Params : new object[] { Params };
            try
            {
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParams, ref OwnerData);
                // Params is reset to "", so the ref value returned to the COM caller is an empty
                // string, never the array the service handed back.
                Params = ""; return data;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParams, ref OwnerData);
                Params = ""; return data;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vParams, ref OwnerData);
                Params = ""; return data;
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + eGeneral.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // This cast runs outside the try, so a Data that is neither DBNull nor object[]
            // reaches the caller as InvalidCastException rather than COMException.
            object[] vParams = !(Data is DBNull) ? (object[])Data : new object[] { "" };
            try
            {
                return com.AS_DataRequest(ProviderName, vParams);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only a lost connection is retried here; a timeout is reported with the Message
                // text instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, vParams);
            }
            catch (TimeoutException eTimeout)
            {
                // Reports the exception type name followed by the inactivity text in Message, with
                // no reconnection attempt.
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + eGeneral.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: one retry after reconnecting on CommunicationException,
        /// no retry on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + eGeneral.Message);
            }
        }


        /// <summary>
        /// OwnerData travels by ref both to and from the service; failures follow the
        /// AS_DataRequest pattern.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + eGeneral.Message);
            }
        }

        /// <summary>
        /// Row is passed through without conversion; failures follow the AS_DataRequest pattern.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + eGeneral.Message);
            }
        }

        /// <summary>
        /// Unlike the other IAppServer members it never reconnects; a lost connection is reported
        /// with its own message text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException eComm)
            {
                throw new System.Runtime.InteropServices.COMException(eComm.Message);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + eGeneral.Message);
            }

        }
        #endregion


        #region IKNmPccol
        /// <summary>
        /// The only member that reports a lost connection or a timeout through its outputs instead
        /// of throwing.
        /// </summary>
        public Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast so InicializaServer can repeat this login with the same
                // input after rebuilding the channel.
                g_data_in = p_data_in;
                Object[] vParams = (Object[])p_data_in;
                Object[] vReturnData;
                Int32 res = com.ProgramLogin(vParams, out vReturnData, out p_txtError);
                p_data_out = vReturnData;
                return (res);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException eComm)
            {
                // Returns 0 with p_data_out set to 0 and the exception text in p_txtError; because
                // 0 is not 1, InicializaServer does not throw when its own re-login hits a dropped
                // connection.
                p_data_out = 0;
                p_txtError = eComm.Message;
                return (0);
            }
            catch (TimeoutException eTimeout)
            {
                p_data_out = 0;
                p_txtError = eTimeout.Message;
                return (0);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.Message);
            }
        }

        public Int32 Generic(object pDataIN, out object pDataOUT)
        {
            // A DBNull input is sent as new object[] { "" }; any other value must already be an
            // object[].
            Object[] vParams = (pDataIN is DBNull) ? new Object[] { "" } : (Object[])pDataIN;
            try
            {
                Object[] vReturnData;
                Int32 res = com.Generic(vParams, out vReturnData);
                pDataOUT = vReturnData;
                return (res);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException eComm)
            {
                // No retry: a lost connection is reported as the exception type name followed by
                // the inactivity text.
                throw new System.Runtime.InteropServices.COMException(eComm.GetType().FullName + Message);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + eGeneral.Message);
            }
        }

        /// <summary>
        /// Returns the service's DateTime unchanged; errors join the type name and text with two
        /// spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException eComm)
            {
                throw new System.Runtime.InteropServices.COMException(eComm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + "  " + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + "  " + eGeneral.Message);
            }
        }

        /// <summary>
        /// Forwards the code unchanged; failures are reported the same way as in
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException eComm)
            {
                throw new System.Runtime.InteropServices.COMException(eComm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + "  " + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + "  " + eGeneral.Message);
            }
        }

        /// <summary>
        /// The program array must be an object[]; otherwise the cast throws and the general handler
        /// reports it as a COMException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                Object[] vParams = (Object[])pArrPrograma;
                Object[] vReturnData;
                com.BuscarPathProgramaArreglo(vParams, pStParams, pStTipUsua, pStCodUsua, out vReturnData);
                pDataOUT = vReturnData;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException eComm)
            {
                throw new System.Runtime.InteropServices.COMException(eComm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + "  " + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + "  " + eGeneral.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result directly; pDataIN must be an object[].
        /// </summary>
        public Int32 GenerarRMT(object pDataIN)
        {
            try
            {
                Object[] vParams = (Object[])pDataIN;
                return com.GenerarRMT(vParams);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException eComm)
            {
                throw new System.Runtime.InteropServices.COMException(eComm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + "  " + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + "  " + eGeneral.Message);
            }
        }

        /// <summary>
        /// Sends the array to the service; nothing is returned to the caller on success.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                Object[] vParams = (Object[])pDataIN;
                com.AsignaEmpresa(vParams);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException eComm)
            {
                throw new System.Runtime.InteropServices.COMException(eComm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException eTimeout)
            {
                throw new System.Runtime.InteropServices.COMException(eTimeout.GetType().FullName + "  " + Message);
            }
            catch (Exception eGeneral)
            {
                throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + "  " + eGeneral.Message);
            }
        }

        /// <summary>
        /// Besides AS_ApplyUpdates and AS_GetRecords, the only member that reconnects and repeats
        /// the call on both CommunicationException and TimeoutException.
        /// </summary>
        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
             try
             {
                 Object[] vParams = (Object[])pDataIN;
                 Object[] vReturnData;
                 Int32 res = com.EjecutarSQL(vParams, out vReturnData, out pStError);
                 pDataOUT = vReturnData;
                 return (res);
             }
             catch (FaultException ex)
             {
                 throw new System.Runtime.InteropServices.COMException(ex.Message);
             }
             catch (CommunicationException)
             {
                InicializaServer();
                // The cast is repeated because the vParams declared in the try block is not in
                // scope inside the catch.
                Object[] vParams = (Object[])pDataIN;
                Object[] vReturnData;
                Int32 res = com.EjecutarSQL(vParams, out vReturnData, out pStError);
                pDataOUT = vReturnData;
                return (res);
            }
            catch (TimeoutException)
             {
                InicializaServer();
                Object[] vParams = (Object[])pDataIN;
                Object[] vReturnData;
                Int32 res = com.EjecutarSQL(vParams, out vReturnData, out pStError);
                 pDataOUT = vReturnData;
                 return (res);
             }
             catch (Exception eGeneral)
             {
                 throw new System.Runtime.InteropServices.COMException(eGeneral.GetType().FullName + "  " + eGeneral.Message);
             }
        }

        #endregion

        #region Conexión
        /// <summary>
        /// Leaves com null, so any call made before Set_Appserver fails with a
        /// NullReferenceException that the general handlers wrap as a COMException.
        /// </summary>
        public KNmPccol()
        {
        }

        #region AppServer

        /// <summary>
        /// Rebuilds the channel from the cached server and port, then replays the last login input;
        /// a result of 1 is thrown with the service's error text, and any other result lets the
        /// caller repeat its request.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Cached by Set_Appserver so InicializaServer can recreate the channel without the caller.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        /// <summary>
        /// Each call stores the endpoint and replaces com with the Channel of a new ServiceWrapper.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            ServiceWrapper<KNmPccolBD.ServiceReference.IAppServerService> vservice = new ServiceWrapper<KNmPccolBD.ServiceReference.IAppServerService>(pStServidor, pStPuerto);
            com = vservice.Channel;
        }

        /// <summary>
        /// The service proxy every member calls; it stays null until Set_Appserver runs.
        /// </summary>
        private KNmPccolBD.ServiceReference.IAppServerService com;
        /// <summary>
        /// Last ProgramLogin input, replayed by InicializaServer; g_data_out and g_Txterror receive
        /// the outputs of that replayed login.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        #endregion
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted WCF channel is aborted because calling Close on it would throw; a channel in
        /// any other state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }
        #endregion



    }
}
