/*
 * Shows an in-window settings panel for the client's option files and redraws it from scratch
 * whenever anything changes. The panel keeps only a little state of its own: the current tab, the
 * selected id, a status message with its error flag, and a ModeloOpciones instance. That model
 * holds the option values, pending changes, the recommendation and the file reader. Clicks on
 * arrows, rows, cards or terms update that state or call into the model (Elegir, Fabrica,
 * UsarRecomendado) and then call Armar, which rebuilds the whole visual tree. Nothing reaches disk
 * until Guardar, which refuses while the game is running. Cerrar asks before discarding pending
 * changes, puts back the language captured at open or last save, and then runs the host's close
 * callback.
 */
using System.IO;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VallaTo;

/// <summary>
/// Las opciones avanzadas: los ajustes del cliente sobre sus INI — RenravoOpciones.ini,
/// GameUserSettings.ini y L2Ventanas.ini.
///
/// Categorías a la izquierda, las opciones al centro y la explicación de la elegida a la derecha,
/// con los mandos bien conocidos (L2Button). Cada fila tiene un botón "i" que salta a la
/// explicación. Mirar no compromete: sólo el botón Guardar escribe, y con el juego cerrado.
/// </summary>
public sealed class ConfigPanel : Border
{
    // Oro = #d8b45a.
    private static readonly Brush Oro = new SolidColorBrush(Color.FromRgb(216, 180, 90));
    /// <summary>
    /// Static brushes shared by every instance; the ones built with FromArgb carry alpha, so the
    /// dark panel background shows through selection, hover and box fills.
    /// </summary>
    private static readonly Brush OroOscuro = new SolidColorBrush(Color.FromRgb(140, 111, 42));
    private static readonly Brush Claro = new SolidColorBrush(Color.FromRgb(236, 227, 204));
    private static readonly Brush Tenue = new SolidColorBrush(Color.FromRgb(168, 152, 120));
    private static readonly Brush Rojo = new SolidColorBrush(Color.FromRgb(240, 128, 96));
    private static readonly Brush Verde = new SolidColorBrush(Color.FromRgb(156, 208, 138));
    private static readonly Brush FilaSel = new SolidColorBrush(Color.FromArgb(80, 216, 180, 90));
    private static readonly Brush FilaHover = new SolidColorBrush(Color.FromArgb(34, 255, 255, 255));
    private static readonly Brush Caja = new SolidColorBrush(Color.FromArgb(192, 8, 7, 10));
    private static readonly FontFamily Cuerpo = new("Segoe UI");

    /// <summary>
    /// Supplies GameRoot to the model and the tools tab, and GameExe to the launch line shown
    /// there.
    /// </summary>
    private readonly LauncherConfig _cfg;
    private readonly Equipo _equipo;
    private readonly Action _alCerrar;
    private readonly Action _reparar;
    private readonly Action _reporte;
    /// <summary>
    /// Not readonly because Recargar swaps in a fresh model; every builder reads this field at
    /// build time, so the next Armar shows whatever model is current.
    /// </summary>
    private ModeloOpciones _m;
    /// <summary>
    /// Tab id, one of the six ids listed in Armar; it picks which builder fills the middle column.
    /// </summary>
    private string _pestana = "video";
    /// <summary>
    /// Id shown in the info column; besides option ids it can hold wiki-only ids such as "dx12",
    /// "dx11" or "crear_cuenta", which ArmarInfo handles because its option lookup may return null.
    /// </summary>
    private string _sel = "calidad";
    /// <summary>
    /// Empty means no explicit message, and the footer then falls back to a computed text; a
    /// non-empty value wins over every fallback.
    /// </summary>
    private string _estado = "";
    // Idioma como estaba al abrir: si la persona lo cambia y cierra sin guardar, vuelve atrás.
    private string _idiomaAlAbrir;
    /// <summary>
    /// Forces the footer text red; Mover and Recargar reset it together with _estado.
    /// </summary>
    private bool _estadoError;

    /// <summary>
    /// Read-only view of the tab id; it changes only through IrA.
    /// </summary>
    public string PestanaActual => _pestana;

    /// <param name="reparar">Cerrar el panel y abrir la ventana de daños, que ya sabe arreglar.</param>
    /// <param name="reporte">Cerrar el panel y mandar un reporte de falla.</param>
    public ConfigPanel(LauncherConfig cfg, Equipo equipo, Action alCerrar, Action reparar, Action reporte)
    {
        // Everything Armar reads (config, equipment, callbacks, model, language baseline) is
        // assigned before the first build at the end of the constructor.
        _cfg = cfg;
        _equipo = equipo;
        _alCerrar = alCerrar;
        _reparar = reparar;
        _reporte = reporte;
        // The model is built from the game folder and the detected equipment before the first
        // Armar, which reads it for values, the recommendation and the pending-changes flag.
        _m = new ModeloOpciones(cfg.GameRoot, equipo);
        // Baseline for Cerrar: if the language differs from this when the panel closes without a
        // save, it is set back.
        _idiomaAlAbrir = Textos.Idioma;

        // Grande para mostrar bien todo el panel: tablas, selectores e info al lado.
        Width = 1330;
        Height = 736;
        CornerRadius = new CornerRadius(6);
        Background = new SolidColorBrush(Color.FromArgb(244, 18, 16, 22));
        BorderBrush = Oro;
        BorderThickness = new Thickness(2);
        HorizontalAlignment = HorizontalAlignment.Center;
        VerticalAlignment = VerticalAlignment.Center;

        // El panel se dibuja encima de todo lo que hay detrás y se usa con el mouse, como si fuera
        // una ventana propia: un clic adentro no tiene que llegarle a la ventana de atrás.
        MouseLeftButtonDown += (_, e) => e.Handled = true;

        // Al cambiar el idioma se rearma el panel. Hay que desengancharse al descargarlo: si no,
        // el evento lo mantendría vivo.
        Textos.IdiomaCambiado += Armar;
        Unloaded += (_, _) => Textos.IdiomaCambiado -= Armar;

        // Initial build; later builds happen only through the handlers, IrA, Recargar, Estado and
        // the language event.
        Armar();
    }

    /// <summary>
    /// Throws away pending in-memory changes by building a new model, and clears the status. It
    /// also moves the language baseline to the current language, so a language picked before the
    /// reload is no longer undone on close. _pestana and _sel are kept, so the same tab and info
    /// stay in view.
    /// </summary>
    public void Recargar()
    {
        // Relee el disco, vuelve a detectar y rearma el panel.
        _m = new ModeloOpciones(_cfg.GameRoot, _equipo);
        _idiomaAlAbrir = Textos.Idioma;
        _estado = "";
        _estadoError = false;
        Armar();
    }

    /// <summary>
    /// Used by the tab buttons with no sel. In that case PrimeraDe picks the selection, so
    /// switching tabs usually moves the info column to the first usable option of that tab.
    /// </summary>
    public void IrA(string pestana, string? sel = null)
    {
        _pestana = pestana;
        _sel = sel ?? PrimeraDe(pestana);
        Armar();
    }

    /// <summary>
    /// Example: "herr" keeps the current selection; "video" gives the id of the first non-grey
    /// option whose Pestana is "video". If a tab has no such option the selection is left
    /// unchanged.
    /// </summary>
    private string PrimeraDe(string pestana) => pestana switch
    {
        // Enciclopedia y herramientas no llevan opciones que elegir.
        "wiki" => "calidad",
        "herr" => _sel,
        _ => _m.Lista.FirstOrDefault(o => o.Pestana == pestana && !o.Gris)?.Id ?? _sel,
    };

    /// <summary>
    /// Builds a brand-new grid and assigns it as Child, dropping the previous tree and its
    /// handlers. Each handler closes over the state as it was at build time, and every change ends
    /// in another call here. Rows: title bar, equipment plate, the three-column body, then the
    /// footer.
    /// </summary>
    private void Armar()
    {
        var grid = new Grid { Margin = new Thickness(16, 10, 16, 12) };
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // título
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // placa y recomendado
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); // categorías | opciones | info
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto }); // guardar

        var top = new Grid();
        top.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        top.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        top.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        var titulo = new TextBlock
        {
            Text = Textos.T("cfg_titulo"), Foreground = Oro, FontSize = 26, FontWeight = FontWeights.Bold,
            FontFamily = (FontFamily)Application.Current.Resources["TitleFont"], VerticalAlignment = VerticalAlignment.Center,
        };
        top.Children.Add(titulo);

        // El idioma va al lado del título, no en la tabla de opciones: es una decisión de quien
        // mira la ventana, no un ajuste del juego.
        var selIdioma = Selector(_m["idioma"], 150, compacto: true);
        Grid.SetColumn(selIdioma, 1);
        top.Children.Add(selIdioma);

        var cerrar = new Button
        {
            Style = (Style)Application.Current.Resources["TitleBarButton"],
            Content = "✕",
            Width = 34, Height = 30, FontSize = 16, Margin = new Thickness(12, 0, 0, 0),
            ToolTip = Textos.T("cerrar"),
        };
        cerrar.Click += (_, _) => Cerrar();
        Grid.SetColumn(cerrar, 2);
        top.Children.Add(cerrar);
        grid.Children.Add(top);

        var placa = ArmarPlaca();
        Grid.SetRow(placa, 1);
        grid.Children.Add(placa);

        var cuerpo = new Grid { Margin = new Thickness(0, 8, 0, 8) };
        cuerpo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(168) });
        cuerpo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        cuerpo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(420) });

        var tabs = new StackPanel();
        // Each tuple is a tab id and its text key; the loop variable is fresh per iteration, so
        // each button's click goes to its own tab.
        foreach (var (id, clave) in new[]
        {
            ("video", "tab_video"), ("audio", "tab_audio"), ("juego", "tab_juego"),
            ("directx", "tab_directx"), ("wiki", "tab_wiki"), ("herr", "tab_herr"),
        })
        {
            var b = new Button
            {
                Style = (Style)Application.Current.Resources["L2Button"],
                Content = Textos.T(clave),
                Height = 44,
                Margin = new Thickness(0, 0, 10, 8),
                FontSize = 17,
                Opacity = id == _pestana ? 1 : 0.62,
            };
            if (id == _pestana) b.Foreground = Brushes.White;
            b.Click += (_, _) => IrA(id);
            tabs.Children.Add(b);
        }
        var nota = new TextBlock
        {
            Text = Textos.T("info_tip"),
            Foreground = Tenue, FontFamily = Cuerpo, FontSize = 12.5, TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(2, 10, 12, 0),
        };
        tabs.Children.Add(nota);
        cuerpo.Children.Add(tabs);

        var panelOpciones = new Border
        {
            Background = Caja, CornerRadius = new CornerRadius(4),
            BorderBrush = OroOscuro, BorderThickness = new Thickness(1),
            Padding = new Thickness(10, 6, 6, 6),
        };
        // Wiki builds its own scroll area so its header stays fixed; tools has no scroll wrapper;
        // the other tabs scroll as a whole.
        panelOpciones.Child = _pestana switch
        {
            "wiki" => ArmarWiki(),
            "herr" => ArmarHerramientas(),
            // DirectX lleva además las tarjetas y la tabla comparativa.
            "directx" => Desplazable(ArmarDirectX()),
            _ => Desplazable(ArmarFilas(_pestana)),
        };
        Grid.SetColumn(panelOpciones, 1);
        cuerpo.Children.Add(panelOpciones);

        var panelInfo = new Border
        {
            Background = Caja, CornerRadius = new CornerRadius(4),
            BorderBrush = OroOscuro, BorderThickness = new Thickness(1),
            Padding = new Thickness(14, 10, 8, 10), Margin = new Thickness(10, 0, 0, 0),
        };
        // The info column follows _sel whatever tab is open, so a selection made on one tab stays
        // explained after switching to a tab that has no options.
        panelInfo.Child = Desplazable(ArmarInfo(_sel));
        Grid.SetColumn(panelInfo, 2);
        cuerpo.Children.Add(panelInfo);

        Grid.SetRow(cuerpo, 2);
        grid.Children.Add(cuerpo);

        var pie = new Grid();
        pie.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        pie.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        // Priority: an explicit message, then the game-open warning, then the pending-changes
        // notice, then where files are saved. Example: after Mover clears the message with the
        // game closed and a value changed, the footer shows "hay_cambios".
        var textoEstado = _estado is { Length: > 0 } ? _estado
                : Juego.Abierto() ? Textos.T("juego_abierto")
                : _m.HayCambios ? Textos.T("hay_cambios")
                : Textos.T("donde_guarda", Path.Combine("lili", "Saved", "RenravoOpciones.ini") + " + GameUserSettings.ini + L2Ventanas.ini");
        var estado = new TextBlock
        {
            Text = textoEstado,
            FontFamily = Cuerpo, FontSize = 13.5, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(2, 0, 12, 0),
            Foreground = _estadoError || textoEstado == Textos.T("juego_abierto") ? Rojo :
                _estado.Length > 0 ? Verde : Tenue,
        };
        pie.Children.Add(estado);

        var botones = new StackPanel { Orientation = Orientation.Horizontal };
        // Factory reset only changes the model; the message says it is pending, and files change
        // only on Guardar.
        botones.Children.Add(Boton(Textos.T("fabrica"), 130, () => { _m.Fabrica(); Estado(Textos.T("pendiente_fabrica")); }));
        botones.Children.Add(Boton(Textos.T("cancelar"), 130, Cerrar));
        var guardar = Boton(Textos.T("guardar"), 160, Guardar);
        guardar.FontSize = 18;
        botones.Children.Add(guardar);
        Grid.SetColumn(botones, 1);
        pie.Children.Add(botones);
        Grid.SetRow(pie, 3);
        grid.Children.Add(pie);

        Child = grid;
    }

    /// <summary>
    /// Horizontal scrolling is disabled, so wrapped text takes the column width instead of growing
    /// sideways.
    /// </summary>
    private static ScrollViewer Desplazable(UIElement e) => new()
    {
        Content = e,
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
        HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
    };

    /// <summary>
    /// Fixed 40-pixel height and an 8-pixel left margin, which spaces the footer buttons apart in
    /// their horizontal stack.
    /// </summary>
    private Button Boton(string texto, double ancho, Action alApretar)
    {
        var b = new Button
        {
            Style = (Style)Application.Current.Resources["L2Button"],
            Content = texto, Width = ancho, Height = 40, Margin = new Thickness(8, 0, 0, 0),
        };
        b.Click += (_, _) => alApretar();
        return b;
    }

    /// <summary>La placa encima de todo: lo que se detectó del equipo y la recomendación para
    /// él, con el botón que la aplica al lado.</summary>
    private UIElement ArmarPlaca()
    {
        // Three stacked lines on the left (card and series, the rest of the machine, the
        // recommendation) and the apply button on the right.
        var rec = _m.Rec;
        var fila = new Grid { Margin = new Thickness(0, 6, 0, 0) };
        fila.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        fila.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var izq = new StackPanel();
        // Example: 6144 MB gives 6.0, printed "6" by the "0.#" format; 1536 MB gives "1.5". The
        // invariant culture keeps a dot as the separator, and zero or less leaves the part out.
        var vram = _equipo.MemoriaVideoMB > 0
            ? " · " + (_equipo.MemoriaVideoMB / 1024.0).ToString("0.#", CultureInfo.InvariantCulture) + " GB"
            : "";
        izq.Children.Add(new TextBlock
        {
            Text = Textos.T("tu_placa", _equipo.Placa + vram + "  ·  " + Textos.T("serie", NombreSerie(rec.Serie))),
            Foreground = Claro, FontFamily = Cuerpo, FontSize = 15, FontWeight = FontWeights.SemiBold,
        });
        izq.Children.Add(new TextBlock
        {
            Text = Textos.T("tu_equipo",
                _equipo.Procesador, _equipo.Hilos, Math.Round(_equipo.RamMB / 1024.0),
                _equipo.MonitorAncho + "x" + _equipo.MonitorAlto + " " + _equipo.MonitorHz
                + " Hz · " + _equipo.Disco),
            Foreground = Tenue, FontFamily = Cuerpo, FontSize = 12.5,
        });
        // El DirectX recomendado: 11 si la recomendación lo fija; si no, el automático según el equipo.
        var dx = rec.DirectX == DirectXRegla.DX11 ? "DirectX 11"
            : Textos.T("dx_auto", DirectXRegla.Automatico(_equipo, _m.Archivos) == DirectXRegla.DX11 ? "11" : "12");
        // Example: EscalaInterna 75 and Pasto3D false append " · <scale title> 75 % · <grass
        // title>: <no>"; a scale of zero or less adds nothing.
        var cola = rec.EscalaInterna > 0 ? $" · {Wiki.Titulo("resol_interna")} {rec.EscalaInterna} %" : "";
        if (!rec.Pasto3D) cola += " · " + Wiki.Titulo("pasto3d") + ": " + Textos.T("no");
        izq.Children.Add(new TextBlock
        {
            Text = Textos.T("recomendado", Textos.Nivel(rec.Nivel), dx + cola) + "  " + Textos.T(rec.Medido ? "rec_medido" : "rec_estimado"),
            Foreground = Oro, FontFamily = Cuerpo, FontSize = 14.5, FontWeight = FontWeights.SemiBold,
            Margin = new Thickness(0, 3, 0, 0),
        });
        fila.Children.Add(izq);

        // Applies the recommendation to the model only; as with factory reset, the footer says it
        // is pending until saved.
        var btnRec = Boton(Textos.T("usar_recomendado"), 230, () =>
        {
            _m.UsarRecomendado();
            Estado(Textos.T("pendiente_rec"));
        });
        btnRec.VerticalAlignment = VerticalAlignment.Center;
        Grid.SetColumn(btnRec, 1);
        fila.Children.Add(btnRec);
        return fila;
    }

    /// <summary>Los nombres de cara al usuario para las series que Recomendacion nombra con
    /// detalle técnico.</summary>
    public static string NombreSerie(Serie s) => s switch
    {
        Serie.IntelIntegrada => Textos.T("serie_intel_int"),
        Serie.AmdIntegrada => Textos.T("serie_amd_int"),
        Serie.NvVieja => Textos.T("serie_vieja"),
        Serie.Desconocida => Textos.T("serie_desconocida"),
        _ => Recomendacion.NombreSerie(s),
    };

    /// <summary>
    /// Walks the model list in its own order and inserts a group heading whenever Grupo differs
    /// from the previous option's. Options of one group therefore share a heading only when they
    /// are adjacent. The first heading gets a 2-pixel top margin and later ones 12.
    /// </summary>
    private UIElement ArmarFilas(string pestana)
    {
        var panel = new StackPanel { Margin = new Thickness(0, 0, 8, 0) };
        string grupoActual = "";
        foreach (var o in _m.Lista.Where(x => x.Pestana == pestana))
        {
            if (o.Grupo != grupoActual)
            {
                grupoActual = o.Grupo;
                panel.Children.Add(new TextBlock
                {
                    Text = Textos.T(grupoActual), Foreground = Oro, FontSize = 17, FontWeight = FontWeights.Bold,
                    FontFamily = (FontFamily)Application.Current.Resources["TitleFont"],
                    Margin = new Thickness(4, panel.Children.Count == 0 ? 2 : 12, 0, 4),
                });
            }
            panel.Children.Add(Fila(o));
        }
        return panel;
    }

    /// <summary>
    /// One row: the title with " *" when the option has a pending change, the value stepper, and
    /// the "i" button; disabled options show grey titles.
    /// </summary>
    private UIElement Fila(Opcion o)
    {
        var habil = o.Habil();
        var fila = new Border
        {
            CornerRadius = new CornerRadius(3),
            Padding = new Thickness(8, 3, 4, 3),
            Margin = new Thickness(0, 1, 0, 1),
            Background = o.Id == _sel ? FilaSel : Brushes.Transparent,
            Cursor = Cursors.Hand,
        };
        var celda = new Grid();
        celda.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        celda.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        celda.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        var etiqueta = new TextBlock
        {
            Text = Wiki.Titulo(o.Id) + (o.Cambio ? "  *" : ""),
            Foreground = habil ? Claro : Tenue, FontFamily = Cuerpo, FontSize = 15,
            VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis,
        };
        celda.Children.Add(etiqueta);
        var sel = Selector(o, 250);
        Grid.SetColumn(sel, 1);
        celda.Children.Add(sel);

        var info = new Button
        {
            Style = (Style)Application.Current.Resources["L2Button"],
            Content = "i", Width = 30, Height = 30, FontSize = 16, Margin = new Thickness(8, 0, 0, 0),
            ToolTip = Wiki.Titulo(o.Id),
        };
        // The "i" button only changes the selection; the value is untouched.
        info.Click += (_, _) => { _sel = o.Id; Armar(); };
        Grid.SetColumn(info, 2);
        celda.Children.Add(info);

        fila.Child = celda;
        // Clicking anywhere on the row selects it; marking the event handled keeps it from going
        // any further up.
        fila.MouseLeftButtonDown += (_, e) => { _sel = o.Id; Armar(); e.Handled = true; };
        // Hover colouring skips the selected row so its highlight stays. After a click, Armar
        // rebuilds and the new selected row starts with FilaSel.
        fila.MouseEnter += (_, _) => { if (o.Id != _sel) fila.Background = FilaHover; };
        fila.MouseLeave += (_, _) => { if (o.Id != _sel) fila.Background = Brushes.Transparent; };
        return fila;
    }

    /// <summary>
    /// Left arrow, value box and right arrow; when the option is not enabled both arrows are
    /// disabled and the whole stepper is dimmed. compacto only lowers the font size for the
    /// title-bar use.
    /// </summary>
    private UIElement Selector(Opcion o, double ancho, bool compacto = false)
    {
        var habil = o.Habil();
        var grid = new Grid { Width = ancho };
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

        var izq = new Button
        {
            Style = (Style)Application.Current.Resources["L2Button"],
            Content = "◀", Height = 30, FontSize = 12, IsEnabled = habil,
        };
        var der = new Button
        {
            Style = (Style)Application.Current.Resources["L2Button"],
            Content = "▶", Height = 30, FontSize = 12, IsEnabled = habil,
        };
        var marco = new Border
        {
            Background = new SolidColorBrush(Color.FromArgb(176, 0, 0, 0)),
            BorderBrush = OroOscuro, BorderThickness = new Thickness(1),
            Margin = new Thickness(3, 0, 3, 0), Height = 30,
        };
        // Changed values are bold and white, unchanged ones use the normal light colour, and
        // disabled ones are grey.
        marco.Child = new TextBlock
        {
            Text = o.Texto,
            Foreground = habil ? (o.Cambio ? Brushes.White : Claro) : Tenue,
            FontFamily = Cuerpo, FontSize = compacto ? 14 : 14.5,
            FontWeight = o.Cambio ? FontWeights.Bold : FontWeights.Normal,
            HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center,
            TextTrimming = TextTrimming.CharacterEllipsis,
        };

        izq.Click += (_, _) => Mover(o, -1);
        der.Click += (_, _) => Mover(o, 1);
        grid.Children.Add(izq);
        Grid.SetColumn(marco, 1);
        grid.Children.Add(marco);
        Grid.SetColumn(der, 2);
        grid.Children.Add(der);

        if (!habil) grid.Opacity = 0.55;
        return grid;
    }

    /// <summary>
    /// Steps the option's index with wrap-around. Example: n = 4 and Indice 0 with paso -1 gives (0
    /// - 1 + 4) % 4 = 3, the last label; Indice 3 with paso +1 gives 0. Adding n keeps the left
    /// side non-negative, since C# % keeps the dividend's sign, as long as Indice is between 0 and
    /// n - 1.
    /// </summary>
    private void Mover(Opcion o, int paso)
    {
        var n = o.Etiquetas().Count;
        // With one label or none there is nothing to step to, so the selection and status are left
        // as they are.
        if (n <= 1) return;
        // Stepping also selects the option, so the info column explains the value just chosen.
        _sel = o.Id;
        var nuevo = (o.Indice + paso + n) % n;
        // Cambiar una opción borra el mensaje de "guardado": ya no es el mismo estado del
        // archivo, y dejar el aviso sería mentir.
        _estado = "";
        _estadoError = false;
        _m.Elegir(o.Id, nuevo);
        Armar();
    }

    /// <summary>
    /// Starts from the regular "directx" rows, then appends the live status line, the two version
    /// cards and the comparison table; the cast works because ArmarFilas builds a StackPanel.
    /// </summary>
    private UIElement ArmarDirectX()
    {
        var panel = (StackPanel)ArmarFilas("directx");

        // El DirectX EN USO no es info suelta: es la verdad medida. El mod la publica aparte
        // (L2Interfaz\DirectXEnUso), porque la configuración pudo fallar o ser revertida. Sirve
        // para no adivinar y verificar que el cambio se aplicó.
        string enUso = _m.Archivos.Leer("L2Interfaz", "DirectXEnUso") ?? "";
        // A missing value gives "" and shows "-"; the comparison ignores case, so "DX11" also
        // reads as DirectX 11.
        string vivo = enUso.Equals("dx11", StringComparison.OrdinalIgnoreCase) ? "DirectX 11"
                    : enUso.Equals("dx12", StringComparison.OrdinalIgnoreCase) ? "DirectX 12" : "-";
        panel.Children.Add(new TextBlock
        {
            Text = Textos.T("dx_en_uso", vivo) + "   ·   " + Textos.T("dx_vale_prox"),
            Foreground = Tenue, FontFamily = Cuerpo, FontSize = 13, Margin = new Thickness(8, 6, 0, 4),
            TextWrapping = TextWrapping.Wrap,
        });

        // Arriba de la tabla, una tarjeta por versión: qué hace y cómo anda. Un clic la elige y
        // muestra su explicación al lado.
        foreach (var id in new[] { "dx12", "dx11" })
        {
            // A card is highlighted when _sel equals its id, and clicking it puts that id into
            // _sel, so the info column then shows the wiki entry for that version.
            var card = new Border
            {
                BorderBrush = OroOscuro, BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(3), Padding = new Thickness(10, 6, 10, 6),
                Margin = new Thickness(4, 6, 4, 0),
                Cursor = Cursors.Hand,
                Background = _sel == id ? FilaSel : Brushes.Transparent,
            };
            var st = new StackPanel();
            st.Children.Add(new TextBlock { Text = Wiki.Titulo(id), Foreground = Oro, FontSize = 15, FontWeight = FontWeights.Bold, FontFamily = Cuerpo });
            st.Children.Add(new TextBlock { Text = Wiki.Que(id), Foreground = Claro, FontSize = 13, FontFamily = Cuerpo, TextWrapping = TextWrapping.Wrap });
            st.Children.Add(new TextBlock { Text = Textos.T("w_anda") + ": " + Wiki.Anda(id), Foreground = Verde, FontSize = 13, FontFamily = Cuerpo, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2, 0, 0) });
            card.Child = st;
            card.MouseLeftButtonDown += (_, e) => { _sel = id; Armar(); e.Handled = true; };
            panel.Children.Add(card);
        }

        // Debajo, con un título aparte: la tabla de comparación, con tu placa marcada.
        panel.Children.Add(new TextBlock
        {
            Text = Textos.T("dx_tabla"), Foreground = Oro, FontSize = 17, FontWeight = FontWeights.Bold,
            FontFamily = (FontFamily)Application.Current.Resources["TitleFont"], Margin = new Thickness(4, 14, 0, 4),
        });

        // Four star columns sharing the width in the ratio 2.1 : 1.3 : 2.0 : 2.2.
        var t = new Grid { Margin = new Thickness(4, 0, 4, 4) };
        foreach (var w in new[] { 2.1, 1.3, 2.0, 2.2 })
            t.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(w, GridUnitType.Star) });
        // Shared by the local celda, which always writes into row fila. The header uses row 0, and
        // each data row increments fila and adds its RowDefinition before its four cells.
        int fila = 0;
        void celda(string texto, int col, Brush color, bool negrita = false, Brush? fondo = null)
        {
            var b = new Border { Background = fondo ?? Brushes.Transparent,
                BorderBrush = new SolidColorBrush(Color.FromArgb(64, 216, 180, 90)),
                BorderThickness = new Thickness(0, 0, 0, 1), Padding = new Thickness(5, 4, 5, 4) };
            b.Child = new TextBlock { Text = texto, Foreground = color, FontFamily = Cuerpo,
                FontSize = 12.5, TextWrapping = TextWrapping.Wrap,
                FontWeight = negrita ? FontWeights.Bold : FontWeights.Normal };
            Grid.SetRow(b, fila); Grid.SetColumn(b, col);
            t.Children.Add(b);
        }
        t.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        celda(Textos.T("dx_col_serie"), 0, Oro, true);
        celda(Textos.T("dx_col_dx"), 1, Oro, true);
        celda(Textos.T("dx_col_nivel"), 2, Oro, true);
        celda(Textos.T("dx_col_nota"), 3, Oro, true);
        // Each row lists the Serie values it stands for; the row holding the recommendation's
        // series is highlighted and tagged. A series found in no row, such as Desconocida,
        // highlights nothing. Both integrated series share one row named with the Intel text.
        var filas = new (Serie[] series, string nombre, string dx, string nivel, string nota)[]
        {
            (new[]{ Serie.NvGtx900, Serie.NvVieja }, "NVIDIA GTX 900 (950-980)", "11", Textos.Nivel(0), Textos.T("nota_estimado")),
            (new[]{ Serie.NvGtx1000 }, "NVIDIA GTX 1000 (1050-1080)", "11", Textos.T("niv_baja_7080"), Textos.T("nota_estimado")),
            (new[]{ Serie.NvGtx1600 }, "NVIDIA GTX 1600 (1650-1660 Ti)", Textos.T("dx_12_11_ram"), Textos.T("niv_gtx16"), Textos.T("nota_medido")),
            (new[]{ Serie.NvRtx }, "NVIDIA RTX 20 / 30 / 40 / 50", "12", Textos.T("niv_rtx"), Textos.T("nota_estimado")),
            (new[]{ Serie.AmdPolaris }, "AMD RX 400 / 500 / 600 (+ Vega)", "11", Textos.Nivel(0), Textos.T("nota_rx580")),
            (new[]{ Serie.AmdRdna }, "AMD RX 5000 / 6000 / 7000 / 9000", "12", Textos.T("niv_rdna"), Textos.T("nota_estimado")),
            (new[]{ Serie.IntelIntegrada, Serie.AmdIntegrada }, Textos.T("serie_intel_int"), "11", Textos.T("niv_integrada"), Textos.T("nota_uhd")),
            (new[]{ Serie.IntelArc }, "Intel Arc (A / B)", "12", Textos.T("niv_arc"), Textos.T("nota_estimado")),
        };
        foreach (var f in filas)
        {
            fila++;
            t.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            bool tuya = f.series.Contains(_m.Rec.Serie);
            Brush? fondo = tuya ? FilaSel : null;
            celda(f.nombre + (tuya ? "   " + Textos.T("tu_serie") : ""), 0, tuya ? Brushes.White : Claro, negrita: tuya, fondo: fondo);
            celda("DirectX " + f.dx, 1, Claro, false, fondo);
            celda(f.nivel, 2, Claro, false, fondo);
            // Notes are green when they are the measured note or the rx580 note, compared by their
            // translated text, and grey otherwise.
            celda(f.nota, 3, f.nota == Textos.T("nota_medido") || f.nota == Textos.T("nota_rx580") ? Verde : Tenue, false, fondo);
        }
        panel.Children.Add(t);

        return panel;
    }

    /// <summary>
    /// Two rows: a fixed header and a star-sized row holding the scrolling term list.
    /// </summary>
    private UIElement ArmarWiki()
    {
        var grid = new Grid();
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

        // Cabecera FIJA, fuera de la lista deslizable: lo primero —el texto grande— NO se corta
        // al bajar.
        var cabecera = new StackPanel { Margin = new Thickness(4, 2, 8, 6) };
        cabecera.Children.Add(new TextBlock
        {
            Text = Textos.T("wiki_intro"),
            Foreground = Claro, FontFamily = Cuerpo, FontSize = 13, TextWrapping = TextWrapping.Wrap,
        });
        cabecera.Children.Add(new TextBlock
        {
            Text = Textos.T("wiki_contador", Wiki.Cantidad),
            Foreground = Oro, FontFamily = Cuerpo, FontSize = 13, FontWeight = FontWeights.SemiBold,
            Margin = new Thickness(0, 4, 0, 0),
        });
        grid.Children.Add(cabecera);

        // Sólo la lista de términos va en el visor de abajo.
        (string clave, IEnumerable<string> ids)[] grupos =
        {
            (Textos.T("tab_video"), _m.Lista.Where(o => o.Pestana == "video").Select(o => o.Id)),
            (Textos.T("tab_audio"), _m.Lista.Where(o => o.Pestana == "audio").Select(o => o.Id)),
            (Textos.T("tab_juego"), _m.Lista.Where(o => o.Pestana == "juego").Select(o => o.Id)),
            (Textos.T("tab_directx"), new[] { "directx", "dx12", "dx11", "vulkan" }),
            (Textos.T("tab_cuenta"), new[] { "crear_cuenta" }),
        };

        var panel = new StackPanel();
        foreach (var (grupo, ids) in grupos)
        {
            panel.Children.Add(new TextBlock
            {
                Text = grupo, Foreground = Oro, FontSize = 16, FontWeight = FontWeights.Bold,
                FontFamily = (FontFamily)Application.Current.Resources["TitleFont"],
                Margin = new Thickness(4, 8, 0, 2),
            });
            var fila = new WrapPanel();
            // Ids with no wiki entry are skipped, so a group can show its heading above an empty
            // wrap panel.
            foreach (var id in ids.Where(Wiki.Tiene))
            {
                // The fixed width makes terms line up in columns as the wrap panel fills.
                var term = new Border
                {
                    Width = 236,
                    Padding = new Thickness(6, 3, 6, 3), Margin = new Thickness(0, 0, 4, 2), CornerRadius = new CornerRadius(3),
                    Cursor = Cursors.Hand,
                    Background = id == _sel ? FilaSel : Brushes.Transparent,
                };
                term.Child = new TextBlock
                {
                    Text = "• " + Wiki.Titulo(id), Foreground = id == _sel ? Brushes.White : Claro,
                    FontFamily = Cuerpo, FontSize = 13.5, TextTrimming = TextTrimming.CharacterEllipsis,
                };
                // Selecting a term only changes the info column; the tab stays "wiki".
                term.MouseLeftButtonDown += (_, e) => { _sel = id; Armar(); e.Handled = true; };
                term.MouseEnter += (_, _) => { if (id != _sel) term.Background = FilaHover; };
                term.MouseLeave += (_, _) => { if (id != _sel) term.Background = Brushes.Transparent; };
                fila.Children.Add(term);
            }
            panel.Children.Add(fila);
        }
        var visor = Desplazable(panel);
        Grid.SetRow(visor, 1);
        grid.Children.Add(visor);

        return grid;
    }

    /// <summary>
    /// Title, then the live value only when the id is a model option that is not grey. After that
    /// come the described fields, each skipped when blank, and the recommendation block when the
    /// model has one for this id.
    /// </summary>
    private UIElement ArmarInfo(string id)
    {
        var sp = new StackPanel { Margin = new Thickness(0, 0, 8, 0) };
        sp.Children.Add(new TextBlock
        {
            Text = Wiki.Titulo(id), Foreground = Oro, FontSize = 22, FontWeight = FontWeights.Bold,
            FontFamily = (FontFamily)Application.Current.Resources["TitleFont"], TextWrapping = TextWrapping.Wrap,
        });
        // Lo actual, en vivo: el valor que tiene ahora la opción.
        var hoy = _m.Lista.FirstOrDefault(o => o.Id == id);
        if (hoy != null && !hoy.Gris)
            sp.Children.Add(new TextBlock { Text = "▸ " + hoy.Texto, Foreground = Brushes.White, FontFamily = Cuerpo, FontSize = 14, Margin = new Thickness(0, 2, 0, 4) });

        // Adds a grey bold heading from the text key and the body below it; blank or whitespace
        // text adds nothing.
        void campo(string clave, string texto, Brush? color = null)
        {
            if (string.IsNullOrWhiteSpace(texto)) return;
            sp.Children.Add(new TextBlock { Text = Textos.T(clave), Foreground = Tenue, FontFamily = Cuerpo, FontSize = 12.5, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 8, 0, 1) });
            sp.Children.Add(new TextBlock { Text = texto, Foreground = color ?? Claro, FontFamily = Cuerpo, FontSize = 14, TextWrapping = TextWrapping.Wrap, LineHeight = 19 });
        }
        campo("w_que", Wiki.Que(id));
        campo("w_fps", Wiki.Fps(id));
        campo("w_ve", Wiki.Ve(id));
        var anda = Wiki.Anda(id);
        // Shown in green, unlike the other fields.
        if (anda is not null) campo("w_anda", anda, Verde);
        // Y lo que saldría al pulsar Recomendado con TU placa: sigue siendo recomendación — dice
        // por qué, y deja elegir.
        var aparte = _m.RecomendadoPara(id);
        if (aparte is not null)
        {
            // El porqué concreto, y el aviso de memoria cuando la RAM es poca.
            var motivo = Textos.T(_m.Rec.ClaveMotivo);
            // In GB. 8192 MB gives 8, below 12, so the low-memory note is
            // added for every option. 16384 MB gives 16, which gets the medium note only on
            // "calidad". 0 means unknown and adds nothing.
            var gb = _equipo.RamMB / 1024.0;
            if (gb > 0 && gb < 12) motivo += " " + Textos.T("rec_ram", Math.Round(gb), Textos.T("rec_ram_poca"));
            else if (gb > 0 && gb < 24 && id == "calidad") motivo += " " + Textos.T("rec_ram", Math.Round(gb), Textos.T("rec_ram_media"));
            // The "measured" tag is only used for "calidad" and "directx" when the recommendation
            // is measured; every other option is tagged as estimated. The reason text follows on
            // its own line.
            campo("w_rec", $"{aparte}  {Textos.T(_m.Rec.Medido && (id == "calidad" || id == "directx") ? "rec_medido" : "rec_estimado")}\n{motivo}", Oro);
        }
        return sp;
    }

    /// <summary>
    /// Four action buttons, then plain lines with the game folder, the launch command and the
    /// launcher version.
    /// </summary>
    private UIElement ArmarHerramientas()
    {
        var sp = new StackPanel { Margin = new Thickness(8), MaxWidth = 520, HorizontalAlignment = HorizontalAlignment.Left };
        // The local helper adds the button to the stack in call order and returns it, which fixes
        // the order of the four actions.
        Button boton(string clave, Action a)
        {
            var b = new Button
            {
                Style = (Style)Application.Current.Resources["L2Button"],
                Content = Textos.T(clave), Height = 42, Margin = new Thickness(0, 0, 0, 10),
            };
            b.Click += (_, _) => a();
            sp.Children.Add(b);
            return b;
        }

        // Cerrar runs first, with its discard prompt and language restore, and the host callback
        // runs after it.
        boton("h_reparar", () => { Cerrar(); _reparar(); });
        boton("h_carpeta", () => Abrir(_cfg.GameRoot));
        boton("h_opciones", () => Abrir(Juego.CarpetaSaved(_cfg.GameRoot)));
        boton("h_reporte", () => { Cerrar(); _reporte(); });

        sp.Children.Add(new TextBlock
        {
            Text = Textos.T("h_carpeta_juego", _cfg.GameRoot),
            Foreground = Tenue, FontFamily = Cuerpo, FontSize = 13, TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0, 8, 0, 0),
        });
        // Only the out value is used here; it is shown after the configured GameExe.
        Arranque.ArgumentosBase(_cfg, out var exe);
        sp.Children.Add(new TextBlock
        {
            Text = Textos.T("h_arranque", _cfg.GameExe + " · " + exe), Foreground = Tenue, FontFamily = Cuerpo, FontSize = 13, TextWrapping = TextWrapping.Wrap,
            Margin = new Thickness(0, 6, 0, 0),
        });
        sp.Children.Add(new TextBlock
        {
            Text = "Launcher v" + App.Version.ToString(3), Foreground = Tenue, FontFamily = Cuerpo, FontSize = 12,
            Margin = new Thickness(0, 6, 0, 0),
        });
        return sp;
    }

    /// <summary>Abre una carpeta en el Explorador, si existe.</summary>
    private static void Abrir(string carpeta)
    {
        // Does nothing when the folder is missing. Quotes the path so folders with spaces reach
        // the Explorer process as one argument, and swallows any exception from starting it.
        try { if (Directory.Exists(carpeta)) System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer.exe", "\"" + carpeta + "\"") { UseShellExecute = true }); } catch { }
    }

    /// <summary>
    /// The message stays until Mover clears it, another Estado replaces it, or Recargar resets it;
    /// each Armar rebuild shows it again.
    /// </summary>
    private void Estado(string texto, bool error = false)
    {
        _estado = texto;
        _estadoError = error;
        Armar();
    }

    /// <summary>
    /// Checks come in order: game running, then no changes, then the write. Both early exits leave
    /// the files and the language baseline untouched.
    /// </summary>
    private void Guardar()
    {
        // Con el juego abierto no se guarda: el jugador se entera antes, como con las reparaciones.
        if (Juego.Abierto()) { Estado(Textos.T("juego_abierto"), error: true); return; }
        // Sin cambios, los archivos quedan intactos.
        if (!_m.HayCambios) { Estado(Textos.T("nada_cambio")); return; }
        try
        {
            // The count returned by the model is put into the saved message.
            var n = _m.Guardar();
            // Lo ya guardado es la verdad: desde ahí, cerrar no se echa atrás.
            _idiomaAlAbrir = Textos.Idioma;
            Estado(Textos.T("guardado", n));
        }
        catch (Exception e)
        {
            Log.Error("opciones: guardar", e);
            // The exception is logged and its message is shown in red in the footer; the panel
            // stays open.
            Estado(Textos.T("error_actualizar", e.Message), error: true);
        }
    }

    /// <summary>
    /// Asks only when changes are pending, and any answer other than Yes keeps the panel open. When
    /// there are no changes it closes without asking.
    /// </summary>
    private void Cerrar()
    {
        if (_m.HayCambios &&
            System.Windows.MessageBox.Show(Window.GetWindow(this), Textos.T("descartar"), "Renravo", MessageBoxButton.YesNo, MessageBoxImage.Question)
                != MessageBoxResult.Yes)
            return;
        // Cerró sin guardar: el idioma vuelve como estaba.
        if (Textos.Idioma != _idiomaAlAbrir) Textos.PonerIdioma(_idiomaAlAbrir);
        _alCerrar();
    }
}
