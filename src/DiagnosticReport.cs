using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace VallaTo;

/// <summary>
/// "Reporte de error": el launcher recolecta, en UN paso, todo lo que el soporte del
/// servidor necesita saber sobre por qué no abre el juego: la máquina (Windows, procesadores,
/// disco, idioma), el launcher (versión, ruta, si está en una carpeta rara), el juego (qué
/// versión tiene, si l2.ini está presente y cuándo se modificó por última vez), la red (si llega al
/// servidor de parches y al login server, cuánto tarda, qué DNS resuelve) y los logs. Deja una carpeta en
/// el escritorio y la comprime en un .zip para que el jugador mande UN archivo
/// en vez de pedirle que busque rutas por su cuenta.
/// Solo lee y copia; no toca nada del juego.
/// </summary>
public static class DiagnosticReport
{
    public sealed class Result
    {
        public string Folder { get; init; } = "";
        public string ReportFile { get; init; } = "";
        public string ZipFile { get; init; } = "";
    }

    /// <summary>
    /// <paramref name="reason"/> describe qué triggeó el reporte: "manual" (menú) o un motivo
    /// concreto tipo "el juego crasheó con EXCEPTION_ACCESS_VIOLATION". Se escribe al
    /// principio del reporte.
    /// </summary>
    public static async Task<Result> GenerateAsync(LauncherConfig cfg, Manifest? manifest,
        Updater updater, string reason,
        IProgress<string> progress, CancellationToken ct)
    {
        string gameRoot = cfg.GameRoot;
        string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        // If the desktop path is empty or missing, the report folder goes under the game root
        // instead, and the zip at the end lands next to it.
        if (string.IsNullOrEmpty(desktop) || !Directory.Exists(desktop)) desktop = gameRoot;

        // The stamp has minute resolution, so two reports in the same minute share one folder.
        // CreateDirectory accepts an existing folder, and the copied files overwrite the earlier
        // ones.
        string stamp = DateTime.Now.ToString("yyyyMMdd_HHmm");
        string folder = Path.Combine(desktop, $"RenravoReporte_{stamp}");
        Directory.CreateDirectory(folder);

        var sb = new StringBuilder();
        // H puts a blank line before every section header so the sections stay apart in the text
        // file.
        void H(string t) { sb.AppendLine(); sb.AppendLine("==== " + t + " ===="); }
        void L(string t) => sb.AppendLine(t);

        L("REPORTE DE ERROR - VallaTo");
        L("Generado: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        if (!string.IsNullOrWhiteSpace(reason)) L("Motivo: " + reason);

        // ---------- Sistema ----------
        H("Sistema");
        L("Windows: " + Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " x64" : " x86"));
        L("Usuario: " + Environment.UserName + "   PC: " + Environment.MachineName);
        L("Procesadores: " + Environment.ProcessorCount);
        try
        {
            // If the game root does not resolve to a drive, this throws and the disk line is left
            // out instead of stopping the report.
            var di = new DriveInfo(Path.GetPathRoot(gameRoot)!);
            L($"Disco {di.Name}  libre: {Updater.FormatBytes(di.AvailableFreeSpace)} de {Updater.FormatBytes(di.TotalSize)}");
        }
        catch { }
        L("Idioma: " + System.Globalization.CultureInfo.CurrentCulture.Name);
        L("Admin: " + IsAdmin());

        // ---------- Launcher ----------
        H("Launcher");
        L("Version launcher: " + App.Version.ToString(3));
        L("Carpeta cliente: " + gameRoot);
        // Any character above 127 counts as non-ASCII, such as an accented letter in a user folder
        // name.
        L("Ruta con caracteres raros: " + (gameRoot.Any(c => c > 127) ? "SI (puede dar problemas)" : "no"));
        L("patchUrl: " + (cfg.PatchUrl.Length > 0 ? cfg.PatchUrl : "(sin actualizaciones)"));
        L("launcher.json presente: " + File.Exists(Path.Combine(LauncherConfig.BaseDir, "launcher.json")));
        L("Version cliente (manifest): " + (manifest?.Version ?? "(no se pudo bajar el manifest)"));

        // ---------- Juego ----------
        H("Cliente");
        // The manifest's executable wins when it is non-empty, and otherwise the config's is used.
        // Both use '/' separators, which are turned into '\'.
        string exeRel = manifest?.GameExe is { Length: > 0 } ? manifest.GameExe : cfg.GameExe;
        string exe = Path.Combine(gameRoot, exeRel.Replace('/', '\\'));
        L($"Ejecutable: {exeRel}  existe: {File.Exists(exe)}" +
          (File.Exists(exe) ? $"  ({new FileInfo(exe).Length} bytes)" : ""));
        // l2.ini: el archivo del que dependen resolución y crashes. Su fecha de modificación
        // dice mucho ("me borró la resolución", "cambió y crasheó").
        foreach (var rel in new[] { "system/l2.ini", "system/Option.ini", "system/user.ini" })
        {
            string p = Path.Combine(gameRoot, rel.Replace('/', '\\'));
            if (File.Exists(p)) L($"{rel}: {new FileInfo(p).Length} bytes, modificado {File.GetLastWriteTime(p):yyyy-MM-dd HH:mm}");
        }
        try
        {
            // Process names carry no extension, hence GetFileNameWithoutExtension. Each Process
            // holds a handle, so they are disposed once counted.
            var procs = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeRel));
            L($"{Path.GetFileName(exeRel)} corriendo ahora: {procs.Length}");
            foreach (var p in procs) p.Dispose();
        }
        catch { }

        // ---------- Red ----------
        H("Conectividad");
        progress.Report("Probando conexión al servidor de parches...");
        // PatchUrl is concatenated as-is, so it must end in '/'. An empty PatchUrl leaves a
        // relative URL, and that probe shows as FALLO.
        L(await ProbeHttpAsync(cfg.PatchUrl + "manifest.json", ct));

        // login server (sacado del manifest si está, si no del launcher.json):
        // si no responde, el crash es DE INICIO aunque la placa sea impecable.
        string login = manifest?.Login is { Length: > 0 } ? manifest.Login : cfg.LoginServer;
        if (!string.IsNullOrWhiteSpace(login))
        {
            progress.Report("Probando conexión al login server...");
            L(await ProbeTcpAsync(login, ct));
        }
        else L("Login server: (no configurado, no se prueba)");

        // DNS/conectividad general: distingue "internet cortado" de "el server de parches está caído"
        L(await ProbeHttpAsync("https://www.google.com/generate_204", ct, "Internet general"));

        // ---------- Integridad de archivos ----------
        H("Integridad de archivos");
        if (manifest != null)
        {
            progress.Report("Verificando archivos del cliente...");
            try
            {
                // Any exception from the check is caught below and recorded, so the rest of the
                // report is still built.
                var distintos = await updater.VerifyAsync(manifest, false, new Progress<UpdateProgress>(p => progress.Report(p.Message)), ct);
                L($"Archivos en manifest: {manifest.Files.Count}   faltantes/distintos: {distintos.Count}");
                // At most 300 paths are listed to keep the text readable. With 450 differences,
                // 300 lines are shown plus "... y 150 más".
                foreach (var m in distintos.Take(300))
                {
                    string local = Path.Combine(gameRoot, m.Path.Replace('/', '\\'));
                    // The file's existence separates a missing file from one that is present but
                    // differs.
                    L("  " + (File.Exists(local) ? "DISTINTO " : "FALTA    ") + m.Path);
                }
                if (distintos.Count > 300) L($"  ... y {distintos.Count - 300} más");
            }
            catch (Exception ex) { L("No se pudo verificar: " + ex.Message); }
        }
        else L("(sin manifest: no se puede verificar)");

        // ---------- Archivos adjuntos ----------
        H("Archivos adjuntos");
        progress.Report("Copiando logs...");
        CopyIfExists(Path.Combine(LauncherConfig.BaseDir, "launcher.log"), folder, sb);
        CopyIfExists(Path.Combine(LauncherConfig.BaseDir, "launcher.json"), folder, sb);
        string systemDir = Path.Combine(gameRoot, "system");
        if (Directory.Exists(systemDir))
        {
            // Logs y dumps de crash del juego, y l2.ini. Solo los modificados
            // en los últimos 7 días y con tamaño razonable, para no volcar GB.
            var desde = DateTime.Now.AddDays(-7);
            foreach (string f in Directory.EnumerateFiles(systemDir))
            {
                string ext = Path.GetExtension(f).ToLowerInvariant();
                var fi = new FileInfo(f);
                bool util = ext is ".log" or ".txt" or ".dmp"; // logs y minidumps
                // Only logs, text files and minidumps modified in the last 7 days and under
                // 5,000,000 bytes (about 4.8 MiB) are copied.
                if (util && fi.LastWriteTime > desde && fi.Length < 5_000_000)
                    CopyIfExists(f, Path.Combine(folder, "system"), sb);
            }
            // l2.ini son unos KB y es de lo más útil para diagnosticar resolución/crash.
            CopyIfExists(Path.Combine(systemDir, "l2.ini"), Path.Combine(folder, "system"), sb);
        }
        // El snapshot del equipo y el registro más reciente generado.
        CopyIfExists(Equipo.RutaArchivo(gameRoot), folder, sb);
        string? crash = Equipo.UltimoRegistro(gameRoot, "Saved");
        // The crash record is attached only when it is under 50,000,000 bytes.
        if (crash != null && new FileInfo(crash).Length < 50_000_000)
        {
            try
            {
                // The share flags let this open the file even while another process keeps it open
                // for writing or deleting.
                using var src = new FileStream(crash, FileMode.Open, FileAccess.Read,
                    FileShare.Read | FileShare.Write | FileShare.Delete);
                using var dst = File.Create(Path.Combine(folder, Path.GetFileName(crash)));
                src.CopyTo(dst);
                L("adjunto: " + Path.GetFileName(crash));
            }
            catch (Exception e) { L("no se pudo copiar " + crash + ": " + e.Message); }
        }

        // Archivos de config del juego que importan para diagnosticar crashes.
        CopyIfExists(DirectXRegla.RutaGus(gameRoot), folder, sb);
        CopyIfExists(Juego.RutaRenravoOpciones(gameRoot), folder, sb);
        CopyIfExists(Juego.RutaVentanas(gameRoot), folder, sb);

        L(""); L("Enviá el archivo .zip (o la carpeta entera) al administrador del servidor.");
        string reportPath = Path.Combine(folder, "reporte.txt");
        // UTF-8 with a byte order mark lets editors detect the encoding, so accented text shows
        // correctly. It is written last so it lists every attached file.
        await File.WriteAllTextAsync(reportPath, sb.ToString(), new UTF8Encoding(true), ct);

        // ---------- ZIP en el escritorio ----------
        string zip = Path.Combine(desktop, $"RenravoReporte_{stamp}.zip");
        // CreateFromDirectory throws if the zip already exists, so a zip from the same minute is
        // removed first.
        if (File.Exists(zip)) File.Delete(zip);
        // With includeBaseDirectory the zip holds the report folder itself at its top level.
        System.IO.Compression.ZipFile.CreateFromDirectory(folder, zip,
            System.IO.Compression.CompressionLevel.Optimal, includeBaseDirectory: true);

        return new Result { Folder = folder, ReportFile = reportPath, ZipFile = zip };
    }

    private static void CopyIfExists(string src, string dstDir, StringBuilder sb)
    {
        try
        {
            if (!File.Exists(src)) return;
            Directory.CreateDirectory(dstDir);
            File.Copy(src, Path.Combine(dstDir, Path.GetFileName(src)), overwrite: true);
            sb.AppendLine("  + " + Path.GetFileName(src));
        }
        catch (Exception ex) { sb.AppendLine("  (no se pudo copiar " + Path.GetFileName(src) + ": " + ex.Message + ")"); }
    }

    private static async Task<string> ProbeHttpAsync(string url, CancellationToken ct, string label = "Servidor de parches")
    {
        var sw = Stopwatch.StartNew();
        try
        {
            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            // Only the headers are read, so the body is never downloaded. Any status code counts
            // as reached, and it is printed as is.
            using var resp = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct);
            return $"{label}: HTTP {(int)resp.StatusCode} en {sw.ElapsedMilliseconds} ms  ({url})";
        }
        catch (Exception e)
        {
            // GetBaseException surfaces the inner cause, such as a DNS or TLS error, instead of
            // the generic wrapper message.
            return $"{label}: FALLO ({e.GetBaseException().Message})  ({url})";
        }
    }

    /// <summary>
    /// "host:puerto" → IP que resuelve + intento de TCP. Si el login server cayó, l2.exe
    /// no llega ni a mostrar la pantalla de login: crash de INICIO que solo lo arregla el admin.
    /// </summary>
    private static async Task<string> ProbeTcpAsync(string hostPort, CancellationToken ct)
    {
        string host = hostPort;
        int port = 2106; // puerto de L2 Interlude
        int c = hostPort.LastIndexOf(':');
        // This splits at the last ':' as long as it is not the first character. "host:7777" gives
        // host and port 7777. Without a colon, or with a non-numeric port, the whole string stays
        // the host and 2106 is used.
        if (c > 0 && int.TryParse(hostPort[(c + 1)..], out var p)) { host = hostPort[..c]; port = p; }

        string dns;
        try
        {
            var ips = await Dns.GetHostAddressesAsync(host, ct);
            dns = string.Join(", ", ips.Select(a => a.ToString()));
        }
        catch (Exception e) { return $"Login server {host}:{port}: DNS FALLO ({e.Message})"; }

        var sw = Stopwatch.StartNew();
        try
        {
            using var tcp = new System.Net.Sockets.TcpClient();
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            // This is linked to the caller's token, so either the 8 s cap or the caller's
            // cancellation stops the connect.
            cts.CancelAfter(TimeSpan.FromSeconds(8));
            await tcp.ConnectAsync(host, port, cts.Token);
            return $"Login server {host}:{port} ({dns}): CONECTA en {sw.ElapsedMilliseconds} ms";
        }
        catch (Exception e)
        {
            return $"Login server {host}:{port} ({dns}): NO CONECTA ({e.GetBaseException().Message}) - servidor caído, firewall o IP mal en l2.ini";
        }
    }

    private static bool IsAdmin()
    {
        try
        {
            using var id = System.Security.Principal.WindowsIdentity.GetCurrent();
            return new System.Security.Principal.WindowsPrincipal(id)
                .IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }
        catch { return false; }
    }
}
