using AppServer;
using KNmPccolBD;
using System;
using System.Net;
using System.Net.Sockets;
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
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
        libre.Stop();
        host = AppServerService.Abrir(puerto);
    }

    public void Dispose()
    {
        host.Abort();
    }

    private KNmPccol Conectar(string usuario, out int resultado, out object datos, out string error)
    {
        KNmPccol kactus = new KNmPccol();
        kactus.Set_Appserver("localhost", puerto);
        resultado = kactus.ProgramLogin(new object[] { usuario }, out datos, out error);
        return kactus;
    }

    [Fact]
    public void ProgramLogin_devuelve_el_usuario()
    {
        int resultado;
        object datos;
        string error;
        Conectar("ana", out resultado, out datos, out error).Dispose();
        Assert.Equal(0, resultado);
        Assert.Equal(new object[] { "ana" }, datos);
    }
}
