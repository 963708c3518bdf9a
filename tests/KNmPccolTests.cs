using AppServer;
using KNmPccolBD;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

// Each test goes through KNmPccol as the Delphi client does, against the stand-in
// application server hosted here on a loopback port.
public class KNmPccolTests : IDisposable
{
    private readonly string puerto;
    private ServiceHost host;

    public KNmPccolTests()
    {
        // Port 0 makes the system choose a free port; the listener is stopped right away so that
        // the host can bind the same port.
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
        libre.Stop();
        host = AppServerService.Abrir(puerto);
    }

    public void Dispose()
    {
        // The reconnect test reassigns host, so this aborts whichever host is current.
        host.Abort();
    }

    /// <summary>
    /// The object is returned even when login fails, so the caller must check resultado and dispose
    /// it.
    /// </summary>
    private KNmPccol Conectar(string usuario, out int resultado, out object datos, out string error)
    {
        KNmPccol kactus = new KNmPccol();
        kactus.Set_Appserver("localhost", puerto);
        resultado = kactus.ProgramLogin(new object[] { usuario }, out datos, out error);
        return kactus;
    }

    /// <summary>
    /// Logs in as "ana" and fails the test unless ProgramLogin returns 0.
    /// </summary>
    private KNmPccol Conectar()
    {
        int resultado;
        object datos;
        string error;
        KNmPccol kactus = Conectar("ana", out resultado, out datos, out error);
        Assert.Equal(0, resultado);
        return kactus;
    }

    [Fact]
    public void ProgramLogin_devuelve_el_usuario_o_el_error_del_servidor()
    {
        int resultado;
        object datos;
        string error;
        Conectar("ana", out resultado, out datos, out error).Dispose();
        Assert.Equal(0, resultado);
        Assert.Equal(new object[] { "ana" }, datos);

        Conectar("", out resultado, out datos, out error).Dispose();
        Assert.Equal(1, resultado);
        Assert.Contains("usuario", error);
    }

    [Fact]
    public void AS_ApplyUpdates_guarda_las_filas_que_AS_GetRecords_devuelve()
    {
        KNmPccol kactus = Conectar();
        object filas = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
        object owner = null, parametros = null;
        int errores, registros;
        kactus.AS_ApplyUpdates("Empleados", filas, -1, out errores, ref owner);
        Assert.Equal(0, errores);
        Assert.Equal(filas, kactus.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref owner));
        Assert.Equal(2, registros);
        // Provider names come back as a single comma-joined string, hence the cast to string.
        Assert.Contains("Empleados", (string)kactus.AS_GetProviderNames());

        COMException falla = Assert.Throws<COMException>(() => kactus.AS_GetRecords("Nadie", -1, out registros, 0, null, ref parametros, ref owner));
        Assert.Contains("Nadie", falla.Message);
        kactus.Dispose();
    }

    [Fact]
    public void Las_otras_llamadas_Midas_llevan_y_traen_sus_valores()
    {
        KNmPccol kactus = Conectar();
        object owner = "propio", parametros = new object[] { "p" };
        Assert.Equal(new object[] { "dato", 3 }, kactus.AS_DataRequest("Empleados", new object[] { "dato", 3 }));
        Assert.Equal("propio", kactus.AS_GetParams("Empleados", ref owner));
        Assert.Equal(new object[] { 7 }, kactus.AS_RowRequest("Empleados", new object[] { 7 }, 1, ref owner));
        kactus.AS_Execute("Empleados", "DELETE", ref parametros, ref owner);
        Assert.Equal("DELETE", owner);
        kactus.Dispose();
    }

    [Fact]
    public void Generic_EjecutarSQL_BuscarPathProgramaArreglo_y_GenerarRMT_devuelven_lo_calculado()
    {
        KNmPccol kactus = Conectar();
        object datos;
        string error;
        Assert.Equal(0, kactus.Generic(new object[] { "g", 1 }, out datos));
        Assert.Equal(new object[] { "g", 1 }, datos);
        Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
        Assert.Equal(new object[] { "SELECT 1" }, datos);
        kactus.BuscarPathProgramaArreglo(new object[] { "NMPCCOL" }, "", "A", "ana", out datos);
        Assert.Equal(new object[] { "NMPCCOL" }, datos);
        Assert.Equal(3, kactus.GenerarRMT(new object[] { 1, 2, 3 }));
        kactus.Dispose();
    }

    [Fact]
    public void BuscarFechaServidor_devuelve_la_fecha_del_servidor()
    {
        KNmPccol kactus = Conectar();
        DateTime antes = DateTime.Now;
        DateTime fecha = kactus.BuscarFechaServidor();
        Assert.InRange(fecha, antes, DateTime.Now);
        kactus.Dispose();
    }

    [Fact]
    public void ActualizarSalidas_y_AsignaEmpresa_llegan_al_servidor()
    {
        KNmPccol kactus = Conectar();
        TextWriter consola = Console.Out;
        StringWriter salida = new StringWriter();
        Console.SetOut(salida);
        try
        {
            kactus.ActualizarSalidas("NMPCCOL");
            kactus.AsignaEmpresa(new object[] { "EMP01" });
        }
        finally
        {
            Console.SetOut(consola);
        }
        Assert.Contains("ActualizarSalidas(NMPCCOL)", salida.ToString());
        Assert.Contains("AsignaEmpresa([EMP01])", salida.ToString());
        kactus.Dispose();
    }

    [Fact]
    public void Una_llamada_antes_de_ingresar_lanza_COMException()
    {
        KNmPccol kactus = new KNmPccol();
        kactus.Set_Appserver("localhost", puerto);
        object datos;
        Assert.Throws<COMException>(() => kactus.Generic(new object[] { "g" }, out datos));
    }

    [Fact]
    public void Tras_perder_el_servidor_se_reconecta_e_ingresa_de_nuevo()
    {
        KNmPccol kactus = Conectar();
        object owner = null, parametros = null, datos;
        int errores, registros;
        string error;
        kactus.AS_ApplyUpdates("Cargos", new object[] { "Jefe" }, -1, out errores, ref owner);
        host.Abort();
        host = AppServerService.Abrir(puerto);

        Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
        Assert.Equal(new object[] { "SELECT 2" }, datos);
        host.Abort();
        host = AppServerService.Abrir(puerto);
        Assert.Equal(new object[] { "Jefe" }, kactus.AS_GetRecords("Cargos", -1, out registros, 0, null, ref parametros, ref owner));
        kactus.Dispose();
    }

    [Fact]
    public void Tras_Dispose_una_llamada_lanza_COMException()
    {
        KNmPccol kactus = Conectar();
        // Any call after Dispose must fail with COMException rather than reach the server.
        kactus.Dispose();
        object datos;
        Assert.Throws<COMException>(() => kactus.Generic(new object[] { "g" }, out datos));
    }
}
