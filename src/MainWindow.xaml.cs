using System.IO;
using System.Diagnostics;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;

namespace VallaTo;

/// <summary>
/// La ventana principal: JUGAR, CUENTA, OPCIONES y ACTUALIZAR, la línea de estado con su barra de
/// progreso, y la capa donde se abren el panel de opciones y el de la cuenta.
/// </summary>
public partial class MainWindow : Window
{
    private readonly LauncherConfig _cfg;
    private readonly Equipo _equipo;
    private readonly bool _prueba;
    private readonly string? _semilla;
    private readonly Updater _updater;
    // El último manifest bajado: lo usan el reporte de error y el cartel.
    private Manifest? _manifest;
    // El panel de la cuenta es siempre el mismo: al volver a abrirlo sabe si ya creó una.
    private CuentaPanel? _cuenta;
    private bool _actualizando;
    private bool _jugando;

    public MainWindow(LauncherConfig cfg, Equipo equipo, bool prueba, string? semilla)
    {
        InitializeComponent();
        _cfg = cfg;
        _equipo = equipo;
        _prueba = prueba;
        _semilla = semilla;
        _updater = new Updater(cfg.GameRoot, cfg.PatchUrl);

        Textos.IdiomaCambiado += Pintar;
        Closed += (_, _) => Textos.IdiomaCambiado -= Pintar;
        Pintar();
        Estado(Textos.T("iniciando"));
        Loaded += async (_, _) => await ActualizarAsync(false);
    }

    private void Pintar()
    {
        // El panel de la cuenta deja de escuchar el idioma al cerrarse: con otro idioma se arma de nuevo.
        _cuenta = null;
        Title = TituloText.Text = Textos.T("titulo");
        MinimizarBtn.ToolTip = Textos.T("minimizar");
        CerrarBtn.ToolTip = Textos.T("cerrar");
        JugarBtn.Content = Textos.T("jugar");
        CuentaBtn.Content = Textos.T("cuenta");
        OpcionesBtn.Content = Textos.T("opciones");
        ActualizarBtn.Content = Textos.T("actualizar");
    }

    private void Estado(string texto) => EstadoText.Text = texto;

    // ---------------------------------------------------------------- paneles

    private void Mostrar(UIElement panel)
    {
        Capa.Children.Clear();
        Capa.Children.Add(panel);
        Capa.Visibility = Visibility.Visible;
    }

    private void CerrarPanel()
    {
        Capa.Children.Clear();
        Capa.Visibility = Visibility.Collapsed;
    }

    public ConfigPanel AbrirOpciones()
    {
        var panel = new ConfigPanel(_cfg, _equipo, CerrarPanel, () => _ = ActualizarAsync(true), () => _ = ReporteAsync());
        Mostrar(panel);
        return panel;
    }

    public CuentaPanel AbrirCuenta()
    {
        _cuenta ??= new CuentaPanel(_cfg, _prueba, _semilla, CerrarPanel, () => AbrirOpciones().IrA("wiki", "crear_cuenta"));
        Mostrar(_cuenta);
        _cuenta.Abrir();
        return _cuenta;
    }

    // ---------------------------------------------------------------- reporte de error

    private Task<DiagnosticReport.Result> Reporte(string motivo) =>
        DiagnosticReport.GenerateAsync(_cfg, _manifest, _updater, motivo, new Progress<string>(Estado), CancellationToken.None);

    private async Task ReporteAsync()
    {
        try
        {
            var r = await Reporte("manual");
            Estado(Textos.T("reporte_estado", Path.GetFileName(r.ZipFile)));
            MessageBox.Show(this, Textos.T("reporte_listo", r.ZipFile), Textos.T("titulo"), MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            Log.Error("reporte", ex);
            MessageBox.Show(this, Textos.T("reporte_fallo", ex.Message), Textos.T("titulo"), MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    // ---------------------------------------------------------------- actualizar

    /// <summary>Pone los archivos del juego como dice el manifest del servidor de parches;
    /// <paramref name="completa"/> revisa todo sin confiar en el cache (reparar).</summary>
    private async Task ActualizarAsync(bool completa)
    {
        if (_actualizando) { Estado(Textos.T("esperar_act")); return; }
        if (_cfg.PatchUrl.Length == 0) { Estado(Textos.T("listo_jugar")); return; }
        Estado(Textos.T("conectando"));
        if (Juego.Abierto()) { Estado(Textos.T("juego_abierto_act")); return; }

        _actualizando = true;
        try
        {
            var m = await _updater.FetchManifestAsync(CancellationToken.None);
            _manifest = m;
            if (m.Urls.Count > 0) _updater.PonerFirmadas(m.Urls);
            if (_updater.LauncherUpdateAvailable(m))
            {
                await ReemplazarLauncherAsync(m);
                return;
            }
            var r = await _updater.UpdateAsync(m, completa, new Progress<UpdateProgress>(p =>
            {
                Estado(p.Message);
                Progreso.Value = p.Percent;
            }), CancellationToken.None);
            Estado(r.Updated == 0 ? Textos.T("al_dia") : Textos.T("actualizado", r.Updated, Updater.FormatBytes(r.DownloadedBytes)));
        }
        catch (Exception ex) when (ex is HttpRequestException { HttpRequestError: HttpRequestError.ConnectionError or HttpRequestError.NameResolutionError }
                                       or TaskCanceledException)
        {
            // Sin el servidor de parches se puede jugar igual.
            Log.Error("actualizar: sin conexion", ex);
            Estado(Textos.T("sin_conexion"));
        }
        catch (Exception ex)
        {
            Log.Error("actualizar", ex);
            Estado(Textos.T("error_actualizar", ex.Message));
        }
        finally
        {
            _actualizando = false;
            Progreso.Value = 0;
        }
    }

    // El launcher nuevo toma el lugar del que corre: Windows deja renombrar un exe abierto pero no
    // pisarlo, así que el viejo queda como .old (se borra al próximo arranque).
    private async Task ReemplazarLauncherAsync(Manifest m)
    {
        Estado(Textos.T("launcher_nuevo"));
        string nuevo = await _updater.DownloadLauncherAsync(m, CancellationToken.None);
        // La descarga queda al lado del exe que corre, como <exe>.new.
        string exe = Path.ChangeExtension(nuevo, null);
        File.Move(exe, exe + ".old", overwrite: true);
        File.Move(nuevo, exe);
        Log.Info($"launcher: actualizado a {m.Launcher!.Version}, reiniciando");
        Estado(Textos.T("reiniciando"));
        Process.Start(new ProcessStartInfo(exe) { UseShellExecute = false });
        Application.Current.Shutdown();
    }

    // ---------------------------------------------------------------- jugar

    /// <summary>El cartel de error de un código, con su motivo y qué hacer: lo que escribió el
    /// juego, o los textos <c>ce_</c> del código, o los genéricos.</summary>
    internal static CartelError Cartel(string codigo, bool noEntro, bool vivo, string motivoJuego, string detalle,
        Func<Window, Task>? crearReporte, Func<int>? cerrarJuego, string? fotoAuto = null, params object[] args)
    {
        string clave = "ce_" + codigo.Replace("-", "").ToLowerInvariant() + (vivo ? "_vivo" : "");
        string motivo = motivoJuego.Length > 0 ? motivoJuego
            : Textos.Existe(clave) ? Textos.T(clave, args) : Textos.T("ce_motivo_generico");
        string queHacer = Textos.Existe(clave + "_que") ? Textos.T(clave + "_que") : Textos.T("ce_que_generico");
        return new CartelError(codigo, noEntro, motivo, queHacer, detalle, crearReporte, cerrarJuego, fotoAuto);
    }

    private void MostrarCartel(string codigo, bool noEntro, bool vivo, string motivoJuego, string detalle,
        Func<int>? cerrarJuego, params object[] args)
    {
        Estado(Textos.T("ce_estado", codigo));
        var cartel = Cartel(codigo, noEntro, vivo, motivoJuego, detalle, _ => Reporte(codigo), cerrarJuego, null, args);
        cartel.Owner = this;
        cartel.Show();
    }

    private async Task JugarAsync()
    {
        if (_actualizando) { Estado(Textos.T("esperar_act")); return; }
        if (_jugando || Juego.Abierto()) { Estado(Textos.T("ya_abierto")); return; }

        DirectXRegla.PrepararAntesDeJugar(_cfg.GameRoot, _equipo);
        string argumentos = Arranque.ArgumentosBase(_cfg, out var exe);
        string ruta = Path.Combine(_cfg.GameRoot, exe);
        if (!File.Exists(ruta))
        {
            MostrarCartel("S-902", true, false, "", "", null, ruta);
            return;
        }

        var foto = Vigilancia.SacarFoto(_cfg.GameRoot);
        Process? proceso;
        try
        {
            Estado(Textos.T("abriendo"));
            proceso = Process.Start(new ProcessStartInfo(ruta, argumentos) { WorkingDirectory = _cfg.GameRoot, UseShellExecute = true });
        }
        catch (Exception ex)
        {
            Log.Error("jugar: " + ruta, ex);
            MostrarCartel("S-903", true, false, "", "", null, ex.Message);
            return;
        }

        _jugando = true;
        try
        {
            var vigilancia = new Vigilancia(proceso, exe, _cfg.GameRoot, foto, TimeSpan.FromMinutes(2));
            var r = await vigilancia.EsperarAsync(true);
            while (r.Codigo is not null)
            {
                MostrarCartel(r.Codigo, r.NoEntro, r.SigueVivo, r.MotivoDelJuego, r.Detalle(),
                    r.SigueVivo ? vigilancia.CerrarVivos : null);
                // Trabado sin ventana: se sigue mirando hasta que se cierre, y se juzga ese cierre.
                if (r.Codigo != "S-901" || !r.SigueVivo) return;
                r = await vigilancia.EsperarAsync(false);
            }
            Estado(Textos.T("listo_jugar"));
        }
        finally { _jugando = false; }
    }

    // ---------------------------------------------------------------- botones y barra

    private async void Jugar_Click(object sender, RoutedEventArgs e) => await JugarAsync();

    private async void Actualizar_Click(object sender, RoutedEventArgs e) => await ActualizarAsync(false);

    private void Opciones_Click(object sender, RoutedEventArgs e) => AbrirOpciones();

    private void Cuenta_Click(object sender, RoutedEventArgs e) => AbrirCuenta();

    private void Minimizar_Click(object sender, RoutedEventArgs e) => WindowState = WindowState.Minimized;

    private void Cerrar_Click(object sender, RoutedEventArgs e) => Close();

    private void Barra_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ButtonState == MouseButtonState.Pressed) DragMove();
    }
}
