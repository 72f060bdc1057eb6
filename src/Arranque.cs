using System.IO;

namespace VallaTo;

/// <summary>Cómo se abre el juego.</summary>
public static class Arranque
{
    /// <summary>El lanzador de Easy Anti-Cheat, en la carpeta del juego.</summary>
    public const string LanzadorEac = "start_protected_game.exe";

    /// <summary>
    /// Los argumentos de base del juego, y en <paramref name="exe"/> lo que hay que abrir
    /// (relativo a la carpeta del juego): el lanzador de Easy Anti-Cheat cuando está, que abre
    /// el juego protegido; si no, el ejecutable del juego.
    /// </summary>
    public static string ArgumentosBase(LauncherConfig cfg, out string exe)
    {
        exe = File.Exists(Path.Combine(cfg.GameRoot, LanzadorEac)) ? LanzadorEac : cfg.GameExe;
        return "";
    }
}
