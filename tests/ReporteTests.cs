/*
 * Exercises the diagnostic report and the choice of executable at launch, both against a throwaway
 * game folder. The first test seeds config and log files under lili/Saved. It builds a manifest
 * that lists a file that is never written, then generates a report with an updater aimed at a
 * loopback port with no server. It then opens the resulting zip and checks the summary's sections,
 * the client version, the missing file and the attachments. The second test checks which
 * executable ArgumentosBase reports before and after start_protected_game.exe appears in the game
 * root.
 */
using System.IO.Compression;
using Xunit;

namespace VallaTo.Tests;

public class ReporteTests
{
    [Fact]
    public async Task ElReporteDejaUnZipConSusSeccionesYLosArchivosDelJuego()
    {
        using var c = new Carpeta();
        // These four files are the ones the report is expected to pick up: the three .ini names
        // must appear as zip entries and the log as an "adjunto:" line.
        c.Escribir("lili/Saved/RenravoOpciones.ini", "[L2Interfaz]\nLanguage=es\n");
        c.Escribir("lili/Saved/Config/Windows/GameUserSettings.ini", "[ScalabilityGroups]\n");
        c.Escribir("lili/Saved/L2Ventanas.ini", "[Ventanas]\n");
        c.Escribir("lili/Saved/Logs/Renravo.log", "registro del juego\n");
        // Writes an entry through Log before the report is built; launcher.log is among the
        // attachments checked below.
        Log.Info("prueba: reporte");
        var cfg = new LauncherConfig { GameRoot = c.Ruta };
        // falta.pak is never written into the folder, so the integrity section is expected to list
        // it as "FALTA".
        var manifest = new Manifest { Version = "7", Files = { new ManifestFile { Path = "falta.pak", Hash = "00", Size = 3 } } };

        // The updater points at loopback port 9 with nothing serving, yet the report must still
        // finish and include a Conectividad section; "S-900" comes back as "Motivo: S-900".
        var r = await DiagnosticReport.GenerateAsync(cfg, manifest, new Updater(c.Ruta, "http://127.0.0.1:9/"), "S-900",
            new Progress<string>(), CancellationToken.None);
        try
        {
            using var zip = ZipFile.OpenRead(r.ZipFile);
            using var lector = new StreamReader(zip.Entries.Single(e => e.Name == "reporte.txt").Open());
            string texto = lector.ReadToEnd();
            Assert.Contains("Motivo: S-900", texto);
            foreach (var seccion in new[] { "Sistema", "Launcher", "Cliente", "Conectividad", "Integridad de archivos", "Archivos adjuntos" })
                Assert.Contains("==== " + seccion + " ====", texto);
            Assert.Contains("Version cliente (manifest): 7", texto);
            Assert.Contains("FALTA    falta.pak", texto);
            foreach (var adjunto in new[] { "launcher.log", "GameUserSettings.ini", "RenravoOpciones.ini", "L2Ventanas.ini" })
            {
                Assert.Contains("  + " + adjunto, texto);
                Assert.Contains(zip.Entries, e => e.Name == adjunto);
            }
            Assert.Contains("adjunto: Renravo.log", texto);
        }
        finally
        {
            // The report leaves both a folder and a zip; the finally block removes both even when
            // an assert fails.
            Directory.Delete(r.Folder, true);
            File.Delete(r.ZipFile);
        }
    }

    [Fact]
    public void ElJuegoSeAbrePorEasyAntiCheatSoloCuandoEstaEnSuCarpeta()
    {
        using var c = new Carpeta();
        var cfg = new LauncherConfig { GameRoot = c.Ruta, GameExe = "bin/l2.exe" };
        // With no start_protected_game.exe present, exe comes back as the configured GameExe
        // unchanged.
        Arranque.ArgumentosBase(cfg, out var exe);
        Assert.Equal("bin/l2.exe", exe);

        // An empty file is enough, since only its presence in the game root changes the chosen
        // exe.
        c.Escribir("start_protected_game.exe", "");
        Arranque.ArgumentosBase(cfg, out exe);
        Assert.Equal("start_protected_game.exe", exe);
    }
}
