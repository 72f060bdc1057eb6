/*
 * Builds the paths of the game's saved files under lili/Saved, and tells whether a process with
 * one of the game's names is running.
 */
using System.IO;
using System.Diagnostics;

namespace VallaTo;

/// <summary>Dónde guarda sus cosas el juego y si está abierto.</summary>
public static class Juego
{
    /// <summary>Los nombres de proceso del juego.</summary>
    public static readonly string[] NombresJuego = ["l2", "lili-Win64-Shipping"];

    public static bool Abierto()
    {
        foreach (var nombre in NombresJuego)
        {
            // A lookup that throws counts as not found, and the next name is still tried.
            try
            {
                var procs = Process.GetProcessesByName(nombre);
                // Only the count is needed, so each handle is released before checking it.
                foreach (var p in procs) p.Dispose();
                if (procs.Length > 0) return true;
            }
            catch { }
        }
        return false;
    }

    public static string CarpetaSaved(string raiz) => Path.Combine(raiz, "lili", "Saved");

    public static string RutaRenravoOpciones(string raiz) => Path.Combine(CarpetaSaved(raiz), "RenravoOpciones.ini");

    public static string RutaGus(string raiz) => Path.Combine(CarpetaSaved(raiz), "Config", "Windows", "GameUserSettings.ini");

    public static string RutaVentanas(string raiz) => Path.Combine(CarpetaSaved(raiz), "L2Ventanas.ini");
}
