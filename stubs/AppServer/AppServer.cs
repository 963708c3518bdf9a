// Stand-in for the Kactus application server, which cannot be had: it hosts the library's
// own IAppServerService contract on net.tcp://localhost:PORT/KNmPccolWCF, prints one line
// for each call it receives and computes its answers from what it is sent.
using KactusDiscovery;
using KNmPccolBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IAppServerService
    {
        private static readonly Dictionary<string, object> proveedores = new Dictionary<string, object>();
        private string usuario;

        public static void Main(string[] args)
        {
            Abrir(args[0]);
            Console.WriteLine("Servidor de aplicaciones sustituto en net.tcp://localhost:" + args[0] + "/KNmPccolWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(string puerto)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            TiposConocidos.Aplicar(host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KNmPccolWCF").Contract);
            host.Open();
            return host;
        }

        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "[" + string.Join(", ", arreglo.Select(Texto)) + "]";
        }

        private void Recibir(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
            if (usuario == null && operacion != "ProgramLogin")
                throw new FaultException("Debe ingresar con ProgramLogin antes de llamar a " + operacion);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("ProgramLogin", (object)pDataIN);
            string vUsuario = pDataIN == null || pDataIN.Length == 0 ? null : Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(vUsuario))
            {
                pStError = "Se requiere un usuario para ingresar";
                return 1;
            }
            usuario = vUsuario;
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibir("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (proveedores) proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibir("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object datos;
            lock (proveedores)
                if (!proveedores.TryGetValue(ProviderName, out datos))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
            RecsOut = datos is object[] ? ((object[])datos).Length : 1;
            return datos;
        }

        public object AS_GetProviderNames()
        {
            Recibir("AS_GetProviderNames");
            // El contrato no declara object[] para esta operación: los nombres van en un texto.
            lock (proveedores) return string.Join(",", proveedores.Keys);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibir("AS_DataRequest", ProviderName, Data);
            return Data;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibir("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibir("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibir("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibir("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return 0;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibir("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibir("GenerarRMT", (object)pDataIN);
            return pDataIN == null ? 0 : pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibir("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibir("ActualizarSalidas", pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibir("AsignaEmpresa", (object)pDataIN);
        }
    }
}
