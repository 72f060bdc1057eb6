using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Text.Json;

namespace VallaTo;

/// <summary>
/// El alta de cuentas contra el registro de cuentas: las reglas de los campos y el pedido, por TLS,
/// una línea JSON de ida y una de vuelta.
/// </summary>
public static class Registro
{
    /// <summary>4 a 14 letras o números (ASCII).</summary>
    public static bool NombreValido(string nombre) =>
        nombre.Length is >= 4 and <= 14 && nombre.All(char.IsAsciiLetterOrDigit);

    /// <summary>6 a 16 caracteres ASCII visibles (sin espacios ni acentos), distinta del nombre.</summary>
    public static bool ClaveValida(string clave, string nombre) =>
        clave.Length is >= 6 and <= 16 && clave.All(c => c > ' ' && c < 127)
        && !clave.Equals(nombre, StringComparison.OrdinalIgnoreCase);

    public static bool EmailValido(string email)
    {
        int arroba = email.IndexOf('@');
        string dominio = email[(arroba + 1)..];
        return email.Length <= 254 && arroba > 0 && arroba == email.LastIndexOf('@')
            && email.All(c => c > ' ' && c < 127)
            && dominio.Contains('.') && !dominio.StartsWith('.') && !dominio.EndsWith('.');
    }

    /// <summary>La espera en palabras: "15 min", "40 s".</summary>
    public static string Espera(int segundos) =>
        segundos >= 60 ? (segundos + 59) / 60 + " min" : segundos + " s";

    /// <summary>La clave de Textos de cada respuesta del registro.</summary>
    public static string Clave(int r) => r switch
    {
        0 => "reg_ok",
        1 => "reg_nombre_existe",
        2 => "reg_pc_con_cuenta",
        3 => "reg_demasiados",
        4 => "reg_email_existe",
        5 => "reg_nombre_mal",
        6 => "reg_clave_mal",
        10 => "reg_email_mal",
        12 => "reg_cerrado",
        100 => "reg_sin_conexion",
        101 => "reg_certificado",
        _ => "reg_error",
    };

    /// <summary>
    /// Pide la cuenta. Devuelve la respuesta del registro (<c>r</c>) y cuántos segundos hay que
    /// esperar (<c>espera</c>); 100 si no se pudo conectar, 101 si el certificado no es válido
    /// (y entonces no se manda nada). Con <paramref name="prueba"/> vale el certificado propio del
    /// registro local de prueba.
    /// </summary>
    public static async Task<(int r, int espera)> CrearAsync(string host, int puerto, string clave,
        string nombre, string contrasena, string email, string huella, bool prueba)
    {
        using var tiempo = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        using var tcp = new TcpClient();
        try { await tcp.ConnectAsync(host, puerto, tiempo.Token); }
        catch (Exception ex) when (ex is SocketException or OperationCanceledException or ArgumentException)
        {
            Log.Info($"registro: sin conexion con {host}:{puerto}: {ex.Message}");
            return (100, 0);
        }

        try
        {
            await using var tls = new SslStream(tcp.GetStream(), false,
                (_, _, _, errores) => prueba || errores == SslPolicyErrors.None);
            try { await tls.AuthenticateAsClientAsync(new SslClientAuthenticationOptions { TargetHost = host }, tiempo.Token); }
            catch (AuthenticationException ex)
            {
                Log.Info("registro: certificado rechazado: " + ex.Message);
                return (101, 0);
            }

            string pedido = JsonSerializer.Serialize(new { clave, nombre, contrasena, email, huella }) + "\n";
            await tls.WriteAsync(Encoding.UTF8.GetBytes(pedido), tiempo.Token);
            using var lector = new StreamReader(tls, Encoding.UTF8);
            string? linea = await lector.ReadLineAsync(tiempo.Token);
            if (linea is null) return (100, 0);
            using var respuesta = JsonDocument.Parse(linea);
            var raiz = respuesta.RootElement;
            return (raiz.GetProperty("r").GetInt32(),
                    raiz.TryGetProperty("espera", out var e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : 0);
        }
        catch (Exception ex) when (ex is IOException or OperationCanceledException)
        {
            Log.Info($"registro: se corto la conexion con {host}:{puerto}: {ex.Message}");
            return (100, 0);
        }
    }
}
