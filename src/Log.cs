using System.IO;

namespace VallaTo;

/// <summary>
/// El registro del launcher: <c>launcher.log</c> en su propia carpeta, una línea con la hora por
/// cada cosa. El reporte de error lo adjunta. Nunca tira: si no se puede escribir, se pierde la línea.
/// </summary>
public static class Log
{
    private static readonly object Cerrojo = new();

    public static void Info(string texto) => Escribir("INFO ", texto);

    public static void Error(string texto, Exception ex) => Escribir("ERROR", texto + ": " + ex);

    private static void Escribir(string nivel, string texto)
    {
        try
        {
            lock (Cerrojo)
                File.AppendAllText(Path.Combine(LauncherConfig.BaseDir, "launcher.log"),
                    $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {nivel} {texto}{Environment.NewLine}");
        }
        catch { }
    }
}
