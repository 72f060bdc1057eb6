using System.IO;
using System.Globalization;
using System.Management;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace VallaTo;

/// <summary>
/// La PC, leída una vez al arrancar: placa de video, procesador, memoria, monitor y disco.
/// Lo que no se puede leer queda desconocido (0 o ""). La foto queda en Saved/Equipo.json.
/// </summary>
public sealed class Equipo
{
    public string Placa { get; set; } = "";
    public uint VendorId { get; set; }
    public uint DeviceId { get; set; }
    public long MemoriaVideoMB { get; set; }
    public string Procesador { get; set; } = "";
    public int Hilos { get; set; }
    public long RamMB { get; set; }
    public int MonitorAncho { get; set; }
    public int MonitorAlto { get; set; }
    public int MonitorHz { get; set; }
    /// <summary>"SSD" o "HDD", el del disco del juego; "" si no se sabe.</summary>
    public string Disco { get; set; } = "";
    /// <summary>Si DirectX 12 llegó a arrancar en esta PC; null = no se sabe.</summary>
    public bool? DirectX12Arranco { get; set; }

    public static string RutaArchivo(string raiz) => Path.Combine(Juego.CarpetaSaved(raiz), "Equipo.json");

    public static Equipo Detectar(string raiz)
    {
        var e = new Equipo();
        if (OperatingSystem.IsWindows()) LeerWindows(e, raiz);
        (e.MonitorAncho, e.MonitorAlto, e.MonitorHz) = Monitor.Actual();

        string ruta = RutaArchivo(raiz);
        try
        {
            // Lo que se supo de DirectX 12 no se vuelve a medir acá: pasa de la foto anterior.
            if (File.Exists(ruta))
                e.DirectX12Arranco = JsonSerializer.Deserialize<Equipo>(File.ReadAllText(ruta))?.DirectX12Arranco;
            Directory.CreateDirectory(Path.GetDirectoryName(ruta)!);
            File.WriteAllText(ruta, JsonSerializer.Serialize(e, new JsonSerializerOptions { WriteIndented = true }));
        }
        catch (Exception ex) { Log.Error("equipo: " + ruta, ex); }
        Log.Info($"equipo: {e.Placa} ({e.VendorId:X4}:{e.DeviceId:X4}, {e.MemoriaVideoMB} MB) · {e.Procesador} · {e.Hilos} hilos · {e.RamMB} MB · {e.MonitorAncho}x{e.MonitorAlto} {e.MonitorHz} Hz · {e.Disco}");
        return e;
    }

    /// <summary>El <c>*.log</c> más nuevo de <c>lili/&lt;carpeta&gt;/Logs</c>, o null.</summary>
    public static string? UltimoRegistro(string raiz, string carpeta)
    {
        try
        {
            var dir = new DirectoryInfo(Path.Combine(raiz, "lili", carpeta, "Logs"));
            return dir.Exists ? dir.EnumerateFiles("*.log").OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()?.FullName : null;
        }
        catch { return null; }
    }

    // Cada lectura por su lado: la que falla deja su dato desconocido y no frena a las demás.
    private static void Probar(string que, Action leer)
    {
        try { leer(); }
        catch (Exception ex) { Log.Info($"equipo: no se pudo leer {que}: {ex.Message}"); }
    }

    [SupportedOSPlatform("windows")]
    private static void LeerWindows(Equipo e, string raiz)
    {
        Probar("la placa de video", () =>
        {
            // Con dos placas (integrada y dedicada) se queda la de más memoria.
            foreach (var o in Todos("SELECT Name, PNPDeviceID, AdapterRAM FROM Win32_VideoController"))
            {
                string nombre = o["Name"] as string ?? "";
                long mb = MemoriaDeVideo(nombre, Convert.ToInt64(o["AdapterRAM"] ?? 0L));
                if (e.Placa.Length > 0 && mb <= e.MemoriaVideoMB) continue;
                var ids = Regex.Match(o["PNPDeviceID"] as string ?? "", @"VEN_([0-9A-F]{4})&DEV_([0-9A-F]{4})", RegexOptions.IgnoreCase);
                e.Placa = nombre.Trim();
                e.MemoriaVideoMB = mb;
                e.VendorId = ids.Success ? uint.Parse(ids.Groups[1].Value, NumberStyles.HexNumber) : 0;
                e.DeviceId = ids.Success ? uint.Parse(ids.Groups[2].Value, NumberStyles.HexNumber) : 0;
            }
        });
        Probar("el procesador", () =>
        {
            var o = Primero("SELECT Name, NumberOfLogicalProcessors FROM Win32_Processor");
            e.Procesador = (o?["Name"] as string ?? "").Trim();
            e.Hilos = Convert.ToInt32(o?["NumberOfLogicalProcessors"] ?? 0);
        });
        Probar("la memoria", () =>
            e.RamMB = Convert.ToInt64(Primero("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem")?["TotalPhysicalMemory"] ?? 0L) / (1024 * 1024));
        Probar("el disco", () =>
            e.Disco = Convert.ToInt32(DiscoFisico(raiz)?["MediaType"] ?? 0) switch { 3 => "HDD", 4 => "SSD", _ => "" });
    }

    // AdapterRAM no pasa de 4 GB: el registro de la placa tiene el número entero.
    [SupportedOSPlatform("windows")]
    private static long MemoriaDeVideo(string nombre, long adapterRam)
    {
        const string Clase = @"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}";
        try
        {
            using var clase = Registry.LocalMachine.OpenSubKey(Clase);
            foreach (var sub in clase?.GetSubKeyNames() ?? [])
            {
                using var k = clase!.OpenSubKey(sub);
                if (k?.GetValue("DriverDesc") as string == nombre && k.GetValue("HardwareInformation.qwMemorySize") is long bytes)
                    return bytes / (1024 * 1024);
            }
        }
        catch { }
        return (adapterRam & 0xFFFFFFFFL) / (1024 * 1024);
    }

    /// <summary>El disco físico (MSFT_PhysicalDisk) donde está la carpeta dada.</summary>
    [SupportedOSPlatform("windows")]
    internal static ManagementBaseObject? DiscoFisico(string carpeta)
    {
        const string Almacenamiento = @"root\Microsoft\Windows\Storage";
        char letra = char.ToUpperInvariant(Path.GetPathRoot(Path.GetFullPath(carpeta))?.FirstOrDefault() ?? ' ');
        if (!char.IsAsciiLetter(letra)) return null;
        var particion = Primero($"SELECT DiskNumber FROM MSFT_Partition WHERE DriveLetter = '{letra}'", Almacenamiento);
        return particion is null ? null
            : Primero($"SELECT MediaType, SerialNumber FROM MSFT_PhysicalDisk WHERE DeviceId = '{Convert.ToUInt32(particion["DiskNumber"])}'", Almacenamiento);
    }

    [SupportedOSPlatform("windows")]
    internal static ManagementBaseObject? Primero(string consulta, string ambito = @"root\cimv2") =>
        Todos(consulta, ambito).FirstOrDefault();

    [SupportedOSPlatform("windows")]
    private static List<ManagementBaseObject> Todos(string consulta, string ambito = @"root\cimv2")
    {
        using var buscador = new ManagementObjectSearcher(ambito, consulta);
        return buscador.Get().Cast<ManagementBaseObject>().ToList();
    }
}
