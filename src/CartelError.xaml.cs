using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace VallaTo;

public partial class CartelError : Window
{
    private readonly string _codigo;
    private readonly string _copia;
    private readonly Func<Window, Task>? _crearReporte;
    private readonly Func<int>? _cerrarJuego;
    private readonly string? _fotoAuto;

    // noEntro: la sesión ni arrancó → título de "no pude entrar", no el del
    //          ciclo del juego.
    public CartelError(string codigo, bool noEntro, string motivo, string queHacer,
                       string detalle, Func<Window, Task>? crearReporte,
                       Func<int>? cerrarJuego, string? fotoAuto = null)
    {
        InitializeComponent();
        _codigo       = codigo;
        _crearReporte = crearReporte;
        _cerrarJuego  = cerrarJuego;
        _fotoAuto     = fotoAuto;

        // The time is taken once, so the screen and the copied text show the same stamp.
        var fecha = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
        // Three parts, e.g. "1.4.2".
        var ver   = App.Version.ToString(3);
        Title = "Renravo - " + codigo;

        TituloText.Text = Textos.T(noEntro ? "ce_titulo_entrar" : "ce_titulo_cerro");
        CodigoText.Text = Textos.T("ce_codigo", codigo);
        MotivoText.Text = motivo;
        QueHacerText.Text = Textos.T("ce_que_hacer", queHacer);
        DetalleText.Text = detalle.Length > 0
                         ? Textos.T("ce_detalle", detalle)
                         : "";
        // An empty detail hides its line on screen and leaves it out of the copy.
        DetalleText.Visibility = detalle.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
        FechaText.Text = Textos.T("ce_fecha", fecha, ver);

        CopiarTxt.Text    = Textos.T("ce_copiar");
        CopiarImgTxt.Text = Textos.T("ce_copiar_img");
        GuardarImgBtn.Content  = Textos.T("ce_guardar_img");
        ReporteBtn.Content      = Textos.T("ce_reporte");
        CerrarJuegoBtn.Content  = Textos.T("ce_cerrar_juego");
        CerrarBtn.Content       = Textos.T("ce_cerrar");
        CerrarJuegoBtn.Visibility = cerrarJuego == null ? Visibility.Collapsed : Visibility.Visible;
        ReporteBtn.Visibility     = crearReporte == null ? Visibility.Collapsed : Visibility.Visible;

        var lineas = new[]
        {
            Textos.T(noEntro ? "ce_copia_entrar" : "ce_copia_cerro"),
            Textos.T("ce_codigo", codigo),
            motivo,
            Textos.T("ce_que_hacer", queHacer),
            detalle.Length > 0 ? Textos.T("ce_detalle", detalle) : null,
            $"{fecha} - " + Textos.T("ce_version", ver),
        };
        // Lines that come out null or empty are dropped, so a missing detail leaves no blank line.
        // The rest are joined with CRLF, e.g. five lines become one string with four "\r\n".
        _copia = string.Join("\r\n", lineas.Where(s => !string.IsNullOrEmpty(s)));

        // El pibe va a mandar un texto del cartel — que el log diga cuál era.
        Log.Info($"cartel de error {codigo}: {_copia.Replace("\r\n", " | ")}");

        // El texto se copia solo al abrir; un destello topmost al cargarse le da
        // el foco al cartel.
        EstadoText.Text = PonerTexto() ? Textos.T("ce_copiado") : Textos.T("ce_copiar_a_mano");
        Loaded += (_, _) =>
        {
            // Briefly going topmost and back lets the dialog take focus from a game window that is
            // in the foreground, where Activate alone does not.
            Topmost = true; Activate(); Topmost = false;   // asegura el FOCO (Activate a secas NO le gana a la ventana-juego foreground)
        };
        // Prueba automática: con fotoAuto el cartel se saca la foto solo cuando
        // ya está pintado y se cierra.
        if (fotoAuto is not null)
            ContentRendered += (_, _) => PruebaAuto();
    }

    // El código del cartel.
    public string Codigo => _codigo;

    // El portapapeles se cuelga si otra app lo está usando: se reintenta un ratito.
    private static bool Reintentar(Action a, out string error)
    {
        error = "";
        // Up to 8 tries with a 60 ms pause between them blocks the UI thread for at most about
        // half a second. The error keeps the last failure's message.
        for (int i = 0; i < 8; i++)
        {
            try { a(); return true; } catch (Exception ex) { error = ex.Message; Thread.Sleep(60); }
        }
        return false;
    }

    private bool PonerTexto()
    {
        var ok = Reintentar(() => Clipboard.SetDataObject(_copia, true), out var e);
        if (!ok) Log.Info("cartel: no se pudo copiar el texto: " + e);
        return ok;
    }

    // La "captura de la ventana": lo mismo que se VE (texto, códigos, fecha),
    // para pegarlo en un chat que no acepta texto — recortado justo a la ficha.
    private BitmapSource Foto()
    {
        Ficha.UpdateLayout();
        var dpi = VisualTreeHelper.GetDpi(Ficha);
        double w = Ficha.ActualWidth, h = Ficha.ActualHeight;
        // Pixel size follows the screen scale so the picture stays sharp. For example, 300×200
        // units at 150% gives 450×300 pixels at 144 dpi.
        var rt = new RenderTargetBitmap((int)Math.Ceiling(w * dpi.DpiScaleX), (int)Math.Ceiling(h * dpi.DpiScaleY),
                                        96 * dpi.DpiScaleX, 96 * dpi.DpiScaleY, PixelFormats.Pbgra32);
        var dv = new DrawingVisual();
        using (var dc = dv.RenderOpen())
        {
            // La ficha se pinta tal cual, sin estirar, desde la esquina de arriba
            // a la izquierda.
            var brocha = new VisualBrush(Ficha) { Stretch = Stretch.None,
                                                  AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top };
            // Drawing through a VisualBrush puts the ficha at 0,0 wherever it sits in the window,
            // so the picture is cropped to it alone.
            dc.DrawRectangle(brocha, null, new Rect(0, 0, w, h));
        }
        rt.Render(dv);
        rt.Freeze();
        return rt;
    }

    private static byte[] Png(BitmapSource b)
    {
        var enc = new PngBitmapEncoder();
        enc.Frames.Add(BitmapFrame.Create(b));
        using var ms = new MemoryStream();
        enc.Save(ms);
        return ms.ToArray();
    }

    // El portapapeles "con foto": la imagen (para pegar en un chat o en un mail) Y
    // el PNG — los dos de una: lo que usen los dos.
    private bool PonerImagen(out string error)
    {
        var foto = Foto();
        var png = Png(foto);
        return Reintentar(() =>
        {
            var datos = new DataObject();
            datos.SetImage(foto);
            // A new stream is built on every try, so each attempt reads the PNG from its start.
            datos.SetData("PNG", new MemoryStream(png), false);
            // With true, the data stays on the clipboard after the launcher exits.
            Clipboard.SetDataObject(datos, true);
        }, out error);
    }

    // El escritorio del pibe; si no existe, la carpeta del launcher.
    private static string Escritorio()
    {
        var d = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        return string.IsNullOrEmpty(d) || !Directory.Exists(d) ? LauncherConfig.BaseDir : d;
    }

    private string GuardarPng(string? ruta = null)
    {
        // The name uses dashes in the time because colons are not allowed in Windows file names.
        // Two saves in the same second write to the same file.
        ruta ??= Path.Combine(Escritorio(), $"Renravo error {_codigo} {DateTime.Now:yyyy-MM-dd HH-mm-ss}.png");
        // GetFullPath lets a relative path still yield a folder to create.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ruta))!);
        File.WriteAllBytes(ruta, Png(Foto()));
        return ruta;
    }

    private void Copiar_Click(object sender, RoutedEventArgs e)
    {
        EstadoText.Text = PonerTexto() ? Textos.T("ce_ok_copiar") : Textos.T("ce_copiar_a_mano");
        Log.Info("cartel: Copiar");
    }

    private void CopiarImagen_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (PonerImagen(out var e2))
            {
                EstadoText.Text = Textos.T("ce_ok_img");
                Log.Info("cartel: Copiar imagen");
            }
            else
            {
                EstadoText.Text = Textos.T("ce_fallo_portapapeles", e2);
                Log.Info("cartel: Copiar imagen fallo: " + e2);
            }
        }
        catch (Exception ex)
        {
            Log.Error("cartel: Copiar imagen", ex);
            EstadoText.Text = Textos.T("ce_fallo_portapapeles", ex.Message);
        }
    }

    private void GuardarImagen_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var ruta = GuardarPng();
            EstadoText.Text = Textos.T("ce_ok_guardar", Path.GetFileName(ruta));
            Log.Info("cartel: imagen guardada " + ruta);
            // Failing to open Explorer is ignored, since the file is already saved.
            try { Process.Start(new ProcessStartInfo("explorer.exe", $"/select,\"{ruta}\"") { UseShellExecute = true }); }
            catch { }
        }
        catch (Exception ex)
        {
            Log.Error("cartel: Guardar imagen", ex);
            EstadoText.Text = Textos.T("ce_fallo_guardar", ex.Message);
        }
    }

    private async void Reporte_Click(object sender, RoutedEventArgs e)
    {
        if (_crearReporte == null) return;
        // The button stays off while the report is being built, so a second click cannot start
        // another one. The finally turns it back on even after a failure.
        ReporteBtn.IsEnabled = false;
        EstadoText.Text = Textos.T("ce_reporte_armando");
        try
        {
            await _crearReporte(this);
            EstadoText.Text = Textos.T("ce_reporte_listo");
        }
        catch (Exception ex)
        {
            Log.Error("cartel: Crear reporte", ex);
            EstadoText.Text = Textos.T("reporte_fallo", ex.Message);
        }
        finally { ReporteBtn.IsEnabled = true; }
    }

    private void CerrarJuego_Click(object sender, RoutedEventArgs e)
    {
        if (_cerrarJuego == null) return;
        var n = _cerrarJuego();
        EstadoText.Text = n > 0 ? Textos.T("ce_juego_cerrado", n) : Textos.T("ce_juego_no_cerrado");
        // Only one attempt is allowed, whatever the result. A count of zero or less shows the
        // not-closed message.
        CerrarJuegoBtn.IsEnabled = false;
    }

    private void Cerrar_Click(object sender, RoutedEventArgs e) => Close();
    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape) Close();
        else if (e.Key == Key.C && Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) Copiar_Click(this, new());
    }

    // El cartel se arrastra con el botón izquierdo en cualquier parte.
    private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ButtonState != MouseButtonState.Pressed) return;
        // DragMove throws if the button is no longer pressed by the time it runs, and that is
        // ignored.
        try { DragMove(); } catch { }
    }

    // Prueba automática: guarda la foto de la ficha, la de la ventana entera y un
    // `.txt` al lado con lo que quedó en el portapapeles y los botones visibles,
    // y cierra el cartel.
    private void PruebaAuto()
    {
        var rep = new StringBuilder();
        try
        {
            var png = GuardarPng(_fotoAuto);
            rep.AppendLine("foto: " + png + " (" + new FileInfo(png).Length + " bytes)");
            // La ventana entera también.
            if (Content is FrameworkElement rootEl)
            {
                rootEl.UpdateLayout();
                // This capture uses 96 dpi and logical size, unlike the ficha photo, so it is not
                // scaled to the screen.
                var rtV = new RenderTargetBitmap((int)Math.Ceiling(rootEl.ActualWidth),
                                                 (int)Math.Ceiling(rootEl.ActualHeight),
                                                 96, 96, PixelFormats.Pbgra32);
                rtV.Render(rootEl);
                File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(png)!,
                                                Path.GetFileNameWithoutExtension(png) + "-ventana.png"), Png(rtV));
            }
            // El portapapeles: si quedó el texto exacto del cartel.
            string enPortapapeles = "";
            // Reports NO if anything else wrote to the clipboard after the dialog opened.
            Reintentar(() => enPortapapeles = Clipboard.GetText(), out _);
            rep.AppendLine("texto copiado al abrir: " + (enPortapapeles == _copia ? "SI, igual al cartel" : "NO"));
            // This replaces the clipboard text with the image, so the text check above must run
            // first.
            var okImg = PonerImagen(out var eImg);
            bool hayImg = false, hayPng = false;
            Reintentar(() => { hayImg = Clipboard.ContainsImage(); hayPng = Clipboard.ContainsData("PNG"); }, out _);
            rep.AppendLine("copiar imagen: " + (okImg ? "bien" : "FALLO " + eImg)
                           + "; en el portapapeles: imagen " + (hayImg ? "SI" : "NO") + ", PNG " + (hayPng ? "SI" : "NO"));
            rep.AppendLine("estado: " + EstadoText.Text);
            rep.AppendLine("botones: " + string.Join(", ", new[] { CopiarBtn, CopiarImgBtn, GuardarImgBtn, ReporteBtn, CerrarJuegoBtn, CerrarBtn }
                .Where(b => b.Visibility == Visibility.Visible).Select(b => b.Name)));
            rep.AppendLine();
            rep.AppendLine("---- texto ----");
            rep.AppendLine(_copia);
        }
        catch (Exception ex) { rep.AppendLine("ERROR: " + ex); }
        // The summary is written even when a step above failed, with the error in it, as UTF-8
        // without a BOM. The dialog always closes afterwards.
        try { File.WriteAllText(Path.ChangeExtension(_fotoAuto!, ".txt"), rep.ToString(), new UTF8Encoding(false)); } catch { }
        Close();
    }
}
