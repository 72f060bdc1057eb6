// STAND-IN: no es el registro de cuentas real (un servidor que no se tiene aquí), sino uno local
// y mínimo para probar el alta del launcher (modo --prueba): escucha en 127.0.0.1 (puerto 2129,
// o el que se le pase), habla TLS con un certificado que se hace al arrancar, guarda las cuentas en
// memoria y contesta 0, o 1 / 2 / 4 si el nombre, la huella de la PC o el email ya tienen cuenta.
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

namespace Stubs;

public sealed class RegistroLocal : IDisposable
{
    private readonly TcpListener _escucha;
    private readonly X509Certificate2 _certificado = HacerCertificado();
    private readonly HashSet<string> _nombres = new(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> _huellas = new(StringComparer.OrdinalIgnoreCase);
    private readonly HashSet<string> _emails = new(StringComparer.OrdinalIgnoreCase);
    private readonly object _cerrojo = new();

    /// <summary>El puerto en que escucha (con 0 se elige uno libre).</summary>
    public int Puerto { get; }

    public RegistroLocal(int puerto)
    {
        _escucha = new TcpListener(IPAddress.Loopback, puerto);
        _escucha.Start();
        Puerto = ((IPEndPoint)_escucha.LocalEndpoint).Port;
        _ = Task.Run(AtenderAsync);
    }

    public static async Task Main(string[] args)
    {
        using var registro = new RegistroLocal(args.Length > 0 ? int.Parse(args[0]) : 2129);
        Console.WriteLine($"registro de cuentas de prueba en 127.0.0.1:{registro.Puerto} (Ctrl+C para salir)");
        await Task.Delay(Timeout.Infinite);
    }

    private static X509Certificate2 HacerCertificado()
    {
        using var rsa = RSA.Create(2048);
        var pedido = new CertificateRequest("CN=registro de prueba", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var cert = pedido.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        // Pasado por PFX para que Windows también pueda usar la clave en el servidor TLS.
        return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
    }

    private async Task AtenderAsync()
    {
        while (true)
        {
            TcpClient cliente;
            try { cliente = await _escucha.AcceptTcpClientAsync(); }
            catch { return; }
            _ = Task.Run(() => AtenderUnoAsync(cliente));
        }
    }

    private async Task AtenderUnoAsync(TcpClient cliente)
    {
        try
        {
            using (cliente)
            await using (var tls = new SslStream(cliente.GetStream()))
            {
                await tls.AuthenticateAsServerAsync(_certificado);
                using var lector = new StreamReader(tls, Encoding.UTF8);
                string? linea = await lector.ReadLineAsync();
                if (linea is null) return;
                int r = Crear(JsonDocument.Parse(linea).RootElement);
                await tls.WriteAsync(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { r, espera = 0 }) + "\n"));
            }
        }
        catch (Exception ex) { Console.WriteLine("registro de prueba: " + ex.Message); }
    }

    private int Crear(JsonElement pedido)
    {
        string Campo(string nombre) => pedido.TryGetProperty(nombre, out var v) ? v.GetString() ?? "" : "";
        string nombre = Campo("nombre"), huella = Campo("huella"), email = Campo("email");
        lock (_cerrojo)
        {
            int r = _nombres.Contains(nombre) ? 1 : _huellas.Contains(huella) ? 2 : _emails.Contains(email) ? 4 : 0;
            if (r == 0)
            {
                _nombres.Add(nombre);
                _huellas.Add(huella);
                _emails.Add(email);
            }
            Console.WriteLine($"registro de prueba: {nombre} -> {r}");
            return r;
        }
    }

    public void Dispose()
    {
        _escucha.Stop();
        _certificado.Dispose();
    }
}
