using System.Diagnostics;
using Xunit;

namespace VallaTo.Tests;

// Procesos de verdad de esta máquina hacen de juego: cada arranque se juzga unos 5 s después de
// cerrarse, como en el launcher.
public class VigilanciaTests
{
    private static (Vigilancia, Process) Arrancar(Carpeta juego, string script, TimeSpan? limite = null)
    {
        var foto = Vigilancia.SacarFoto(juego.Ruta);
        var p = Process.Start(new ProcessStartInfo("/bin/sh", ["-c", script]) { WorkingDirectory = juego.Ruta })!;
        return (new Vigilancia(p, "sh", juego.Ruta, foto, limite ?? TimeSpan.FromMinutes(2)), p);
    }

    private static string Linea(DateTime cuando, string codigo, string motivo) =>
        $"[{cuando:dd/MM HH:mm:ss}] puerta: NO ARRANCA [{codigo}]: {motivo}\n";

    [Fact]
    public async Task UnaSalidaConTresEsArchivosCambiados()
    {
        using var juego = new Carpeta();
        var (v, _) = Arrancar(juego, "exit 3");
        var r = await v.EsperarAsync(true);
        Assert.Equal(("S-050", true, 3), (r.Codigo, r.NoEntro, r.SalidaJuego));
    }

    [Fact]
    public async Task ElMotivoQueEscribeElJuegoMandaYUnaLineaViejaNoCuenta()
    {
        using var juego = new Carpeta();
        var (v, _) = Arrancar(juego, "sleep 1");
        // La línea más nueva del registro tiene hora de antes del arranque: se saltea.
        juego.Escribir("lili/Saved/Logs/Renravo.log",
            Linea(DateTime.Now, "S-123", "falta el archivo de datos") + Linea(DateTime.Now.AddMinutes(-10), "S-124", "de otro día"));
        var r = await v.EsperarAsync(true);
        Assert.Equal(("S-123", "falta el archivo de datos", true), (r.Codigo, r.MotivoDelJuego, r.NoEntro));
    }

    [Fact]
    public async Task UnaCarpetaDeCrashNuevaEsS900()
    {
        using var juego = new Carpeta();
        juego.Escribir("lili/Saved/Crashes/Vieja/nota.txt", "de antes");
        var (v, _) = Arrancar(juego, "sleep 1");
        juego.Escribir("lili/Saved/Crashes/Nueva/nota.txt", "de ahora");
        var r = await v.EsperarAsync(true);
        Assert.Equal(("S-900", "Nueva"), (r.Codigo, Path.GetFileName(r.Crash)));
    }

    [Fact]
    public async Task TrabadoSinVentanaEsS901YCerrarloNoVuelveAAvisar()
    {
        using var juego = new Carpeta();
        var (v, p) = Arrancar(juego, "sleep 60", TimeSpan.FromSeconds(1));
        var r = await v.EsperarAsync(true);
        Assert.Equal(("S-901", true, true), (r.Codigo, r.SigueVivo, r.NoEntro));

        Assert.Equal(1, v.CerrarVivos());
        Assert.True(p.WaitForExit(5000));
        // Lo cerró el jugador desde el cartel: el final se juzga sin otro cartel.
        Assert.Null((await v.EsperarAsync(false)).Codigo);
    }
}
