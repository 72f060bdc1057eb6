using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace VallaTo;

/// <summary>
/// La configuración del launcher: <c>launcher.json</c> en su carpeta. Un archivo o una clave que
/// falta deja el valor de siempre.
/// </summary>
public sealed class LauncherConfig
{
    /// <summary>La carpeta del launcher: ahí están launcher.json y launcher.log.</summary>
    public static string BaseDir { get; } = AppContext.BaseDirectory;

    /// <summary>La carpeta del juego ("gameDir"); relativa a la del launcher.</summary>
    [JsonPropertyName("gameDir")] public string GameRoot { get; set; } = BaseDir;
    /// <summary>El ejecutable del juego, relativo a su carpeta.</summary>
    [JsonPropertyName("gameExe")] public string GameExe { get; set; } = "l2.exe";
    /// <summary>El servidor de parches; vacío = sin actualizaciones.</summary>
    [JsonPropertyName("patchUrl")] public string PatchUrl { get; set; } = "";
    /// <summary>El login server, "host:puerto".</summary>
    [JsonPropertyName("loginServer")] public string LoginServer { get; set; } = "";
    /// <summary>El registro de cuentas.</summary>
    [JsonPropertyName("registroHost")] public string RegistroHost { get; set; } = "";
    [JsonPropertyName("registroPort")] public int RegistroPort { get; set; } = 2129;

    /// <summary>Lee <c>launcher.json</c> de <paramref name="carpeta"/> (la del launcher si no se
    /// dice). Si no se puede leer, queda todo como viene.</summary>
    public static LauncherConfig Cargar(string? carpeta = null)
    {
        carpeta ??= BaseDir;
        var cfg = new LauncherConfig();
        string ruta = Path.Combine(carpeta, "launcher.json");
        try
        {
            if (File.Exists(ruta))
                cfg = JsonSerializer.Deserialize<LauncherConfig>(File.ReadAllText(ruta),
                    new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }) ?? cfg;
        }
        catch (Exception ex) { Log.Error("launcher.json", ex); }
        cfg.GameRoot = Path.GetFullPath(Path.Combine(carpeta, cfg.GameRoot ?? ""));
        cfg.GameExe ??= "l2.exe";
        cfg.PatchUrl ??= "";
        cfg.LoginServer ??= "";
        cfg.RegistroHost ??= "";
        return cfg;
    }
}
