using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace VallaTo;

/// <summary>
/// La huella de la PC para la regla de una cuenta por PC: un SHA-256 de hasta cuatro datos que la
/// identifican. Los datos no salen de la PC; solo el hash.
/// </summary>
public static class Huella
{
    /// <summary>Cuántos datos entraron en la última huella calculada.</summary>
    public static int Componentes { get; private set; }

    public static string Calcular()
    {
        var datos = new List<string>();
        if (OperatingSystem.IsWindows()) LeerWindows(datos);
        Componentes = datos.Count;
        return Hash(string.Join("|", datos));
    }

    /// <summary>Una huella inventada a partir de la semilla (modo prueba).</summary>
    public static string Simulada(string semilla) => Hash("simulada|" + semilla);

    private static string Hash(string texto) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(texto)));

    [SupportedOSPlatform("windows")]
    private static void LeerWindows(List<string> datos)
    {
        // Cada dato por su lado: el que no se puede leer no entra.
        void Agregar(Func<object?> leer)
        {
            try { if (leer()?.ToString()?.Trim() is { Length: > 0 } v) datos.Add(v); }
            catch { }
        }
        Agregar(() => Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography", "MachineGuid", null));
        Agregar(() => Equipo.Primero("SELECT SerialNumber FROM Win32_BaseBoard")?["SerialNumber"]);
        Agregar(() => Equipo.Primero("SELECT ProcessorId FROM Win32_Processor")?["ProcessorId"]);
        Agregar(() => Equipo.DiscoFisico(Environment.GetFolderPath(Environment.SpecialFolder.System))?["SerialNumber"]);
    }
}
