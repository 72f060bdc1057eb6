using System.IO;
using System.Windows;

namespace VallaTo;

/// <summary>
/// El arranque: lee launcher.json, elige el idioma, mira la PC y abre la ventana principal.
/// Línea de comandos: <c>--prueba [SEMILLA]</c> (alta de cuentas contra el registro local de
/// prueba), <c>--cuenta ESTADO</c> (abre el panel de la cuenta con ese estado) y
/// <c>--cartel CODIGO [FOTO.png]</c> (solo el cartel de error de ese código; con la foto, se la
/// saca solo y se cierra).
/// </summary>
public partial class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        DispatcherUnhandledException += (_, ev) =>
        {
            Log.Error("error inesperado", ev.Exception);
            MessageBox.Show(Textos.T("error_inesperado", ev.Exception.Message), Textos.T("titulo"),
                MessageBoxButton.OK, MessageBoxImage.Error);
            ev.Handled = true;
        };

        // El launcher viejo que quedó de la última actualización de sí mismo.
        try { if (Environment.ProcessPath is { } exe) File.Delete(exe + ".old"); } catch { }

        var cfg = LauncherConfig.Cargar();
        Log.Info($"launcher {Version.ToString(3)} · juego en {cfg.GameRoot}");
        Textos.ElegirIdioma(cfg.GameRoot);
        var equipo = Equipo.Detectar(cfg.GameRoot);

        var args = e.Args;
        // El valor que sigue a una opción, si lo hay.
        string? Valor(string opcion, int salto = 1)
        {
            int i = Array.IndexOf(args, opcion) + salto;
            return i > salto - 1 && i < args.Length && !args[i].StartsWith("--") ? args[i] : null;
        }

        if (Valor("--cartel") is { } codigo)
        {
            // Se cierra el cartel y termina el launcher.
            var updater = new Updater(cfg.GameRoot, cfg.PatchUrl);
            VallaTo.MainWindow.Cartel(codigo, true, false, "", "",
                _ => DiagnosticReport.GenerateAsync(cfg, null, updater, codigo, new Progress<string>(), CancellationToken.None),
                null, Valor("--cartel", 2)).Show();
            return;
        }

        var ventana = new MainWindow(cfg, equipo, args.Contains("--prueba"), Valor("--prueba"));
        ventana.Show();
        if (Valor("--cuenta") is { } estado) ventana.AbrirCuenta().MostrarEstado(estado);
    }
}
