using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VallaTo;

// Crear cuenta en el propio launcher. No es una ventana: es un panel que se apoya encima de lo que ya hay.
public sealed class CuentaPanel : Border
{
    private static readonly Brush Oro = new SolidColorBrush(Color.FromRgb(216, 180, 90));
    private static readonly Brush OroOscuro = new SolidColorBrush(Color.FromRgb(140, 111, 42));
    private static readonly Brush Claro = new SolidColorBrush(Color.FromRgb(236, 227, 204));
    private static readonly Brush Tenue = new SolidColorBrush(Color.FromRgb(168, 152, 120));
    private static readonly Brush Rojo = new SolidColorBrush(Color.FromRgb(240, 128, 96));
    private static readonly Brush Verde = new SolidColorBrush(Color.FromRgb(156, 208, 138));
    private static readonly Brush Caja = new SolidColorBrush(Color.FromArgb(192, 8, 7, 10));
    private static readonly Brush Campo = new SolidColorBrush(Color.FromArgb(230, 28, 25, 32));
    private static readonly FontFamily Cuerpo = new("Segoe UI");

    private readonly LauncherConfig _cfg;
    private readonly bool _prueba;
    private readonly string _semilla;
    private readonly Action _alCerrar;
    private readonly Action _abrirWiki;

    private readonly TextBox _nombre = NuevoTexto();
    private readonly PasswordBox _clave = NuevaClave();
    private readonly PasswordBox _clave2 = NuevaClave();
    private readonly TextBox _email = NuevoTexto();
    private readonly TextBox _email2 = NuevoTexto();

    private readonly TextBlock _estado = new()
    {
        FontFamily = Cuerpo, FontSize = 15, TextWrapping = TextWrapping.Wrap,
        MinHeight = 44, Margin = new Thickness(0, 10, 0, 4)
    };

    // Un aviso por campo.
    private readonly TextBlock[] _avisos = new TextBlock[5];

    private Button? _crear;
    private string _estadoClave = "";
    private object[] _estadoArgs = [];
    private bool _estadoError;
    private bool _ocupado;
    private bool _creada;

    // Se calcula una sola vez, cuando hace falta. Así los reintentos se mandan siempre con la misma huella.
    private string? _huella;

    // Cuando el launcher está de prueba, el alta va al registro local.
    private string Host => _prueba ? "127.0.0.1" : _cfg.RegistroHost;
    private int Puerto => _prueba ? 2129 : _cfg.RegistroPort;

    public CuentaPanel(LauncherConfig cfg, bool prueba, string? semilla,
        Action alCerrar, Action abrirWiki)
    {
        _cfg = cfg;
        _prueba = prueba;
        // With no seed given, each panel gets its own random one. Test fingerprints then differ
        // between panels but stay fixed within one panel.
        _semilla = semilla ?? Guid.NewGuid().ToString("N");
        _alCerrar = alCerrar;
        _abrirWiki = abrirWiki;

        Width = 700;
        CornerRadius = new CornerRadius(6);
        Background = new SolidColorBrush(Color.FromArgb(244, 18, 16, 22));
        BorderBrush = Oro;
        BorderThickness = new Thickness(2);
        HorizontalAlignment = HorizontalAlignment.Center;
        VerticalAlignment = VerticalAlignment.Center;

        // Cualquier clic que caiga fuera del recuadro de los campos se para aquí: si no, el panel de atrás
        // reaccionaría detrás de él.
        MouseLeftButtonDown += (_, e) => e.Handled = true;

        // Five warning lines, indexed 0 to 4 in the same order as the rows built in Armar.
        for (int i = 0; i < _avisos.Length; i++)
        {
            _avisos[i] = new TextBlock
            {
                FontFamily = Cuerpo, FontSize = 12.5, TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(2, 3, 0, 0)
            };
        }

        _nombre.MaxLength = 14;
        // The repeat box gets the same limit, so both can hold the same password.
        _clave.MaxLength = 16; // máx. 16, como el registro de cuentas
        _clave2.MaxLength = 16;
        _email.MaxLength = 254;
        _email2.MaxLength = 254;

        // El email se escribe dos veces y tienen que coincidir: que no se pueda ni pegar ni copiar.
        SinPegar(_email);
        SinPegar(_email2);

        _nombre.TextChanged += (_, _) => Revisar(false);
        _clave.PasswordChanged += (_, _) => Revisar(false);
        _clave2.PasswordChanged += (_, _) => Revisar(false);
        _email.TextChanged += (_, _) => Revisar(false);
        _email2.TextChanged += (_, _) => Revisar(false);

        KeyDown += (_, e) =>
        {
            // Handled here, Enter starts creation from any field and Escape closes the panel.
            if (e.Key == Key.Enter) { e.Handled = true; _ = Crear(); }
            else if (e.Key == Key.Escape) { e.Handled = true; Cerrar(); }
        };

        // A language change rebuilds the panel. Unsubscribing on Unloaded stops the static event
        // from keeping this panel alive.
        Textos.IdiomaCambiado += Armar;
        Unloaded += (_, _) => Textos.IdiomaCambiado -= Armar;
        Armar();
    }

    private static TextBox NuevoTexto()
    {
        return new TextBox
        {
            FontFamily = Cuerpo, FontSize = 17, Foreground = Claro, Background = Campo,
            BorderBrush = OroOscuro, BorderThickness = new Thickness(1),
            CaretBrush = Oro, Padding = new Thickness(8, 5, 8, 5), SelectionBrush = Oro
        };
    }

    private static PasswordBox NuevaClave()
    {
        return new PasswordBox
        {
            FontFamily = Cuerpo, FontSize = 17, Foreground = Claro, Background = Campo,
            BorderBrush = OroOscuro, BorderThickness = new Thickness(1),
            CaretBrush = Oro, Padding = new Thickness(8, 5, 8, 5), SelectionBrush = Oro,
            PasswordChar = '•'
        };
    }

    private static void SinPegar(TextBox t)
    {
        DataObject.AddPastingHandler(t, (_, e) => e.CancelCommand());
        DataObject.AddCopyingHandler(t, (_, e) => e.CancelCommand());
        // Disabling CanExecute greys out the commands. The Executed handler below also swallows
        // them when they arrive by keyboard shortcut.
        CommandManager.AddPreviewCanExecuteHandler(t, (_, e) =>
        {
            if (ReferenceEquals(e.Command, ApplicationCommands.Paste)
                || ReferenceEquals(e.Command, ApplicationCommands.Copy)
                || ReferenceEquals(e.Command, ApplicationCommands.Cut))
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        });
        CommandManager.AddPreviewExecutedHandler(t, (_, e) =>
        {
            if (ReferenceEquals(e.Command, ApplicationCommands.Paste)
                || ReferenceEquals(e.Command, ApplicationCommands.Copy)
                || ReferenceEquals(e.Command, ApplicationCommands.Cut))
            {
                e.Handled = true;
            }
        });
        // With no context menu and no drop target, text cannot be moved in or out by mouse either.
        t.ContextMenuOpening += (_, e) => e.Handled = true;
        t.AllowDrop = false;
    }

    public void Abrir()
    {
        // Si la primera vez quedó bien, se preparan campos vacíos para el que quiera abrir otra cuenta sin
        // tener que cerrar el launcher.
        if (_creada)
        {
            // _creada is reset before Armar so the rebuild brings back the create button and
            // "cancel".
            _creada = false;
            _nombre.Text = "";
            _clave.Clear();
            _clave2.Clear();
            _email.Text = "";
            _email2.Text = "";
            Estado("");
            Armar(); // vuelve el botón de crear y cerrar pasa a cancelar
        }

        // Focus is queued at Input priority so it runs after the pending loading and render work
        // for the panel.
        Dispatcher.BeginInvoke(() => _nombre.Focus(), System.Windows.Threading.DispatcherPriority.Input);
    }

    public void MostrarEstado(string clave)
    {
        // Only "reg_ok" is painted as success; every other key, unknown ones included, is shown as
        // an error. Unknown keys get no arguments.
        bool error = clave != "reg_ok";
        Estado(clave, error, clave switch
        {
            "reg_ok" => ["nombre"],
            "reg_demasiados" => [Registro.Espera(900)],
            "reg_error" => [8],
            _ => [],
        });
    }

    // ---------------------------------------------------------------- construcción

    private void Armar()
    {
        // Armar rebuilds the whole tree but reuses the same field controls. A WPF element can have
        // only one parent, so each must be detached from the previous tree before it is added
        // again. This is also why typed text survives a language change.
        Desprender(_nombre); Desprender(_clave); Desprender(_clave2);
        Desprender(_email); Desprender(_email2); Desprender(_estado);
        foreach (var a in _avisos) Desprender(a);

        var sp = new StackPanel { Margin = new Thickness(26, 14, 26, 18) };

        // Barra de título con el botón de cerrar.
        var barra = new Grid();
        barra.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        barra.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        barra.Children.Add(new TextBlock
        {
            Text = Textos.T("reg_titulo"), Foreground = Oro, FontSize = 28,
            FontWeight = FontWeights.Bold, FontFamily = (FontFamily)Application.Current.Resources["TitleFont"],
            VerticalAlignment = VerticalAlignment.Center
        });
        var cerrar = new Button
        {
            Style = (Style)Application.Current.Resources["TitleBarButton"],
            Content = "✕", Width = 34, Height = 30, FontSize = 16, ToolTip = Textos.T("cerrar")
        };
        cerrar.Click += (_, _) => Cerrar();
        Grid.SetColumn(cerrar, 1);
        barra.Children.Add(cerrar);
        sp.Children.Add(barra);

        if (_prueba)
        {
            // Aviso visible dentro del panel: se prueba contra el registro local, no contra producción.
            sp.Children.Add(new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(96, 192, 64, 32)),
                BorderBrush = Rojo, BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(3),
                Padding = new Thickness(8, 4, 8, 4), Margin = new Thickness(0, 6, 0, 0),
                Child = new TextBlock
                {
                    Text = Textos.T("reg_prueba", Host + ":" + Puerto),
                    Foreground = Brushes.White, FontFamily = Cuerpo, FontSize = 13,
                    FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap
                }
            });
        }

        sp.Children.Add(new TextBlock
        {
            Text = Textos.T("reg_intro"), Foreground = Claro, FontFamily = Cuerpo,
            FontSize = 14, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 6),
            LineHeight = 19
        });

        var caja = new Border
        {
            Background = Caja, CornerRadius = new CornerRadius(4),
            BorderBrush = OroOscuro, BorderThickness = new Thickness(1),
            Padding = new Thickness(16, 8, 16, 12)
        };
        var campos = new StackPanel();
        Fila(campos, "reg_nombre", _nombre, 0);
        Fila(campos, "reg_clave", _clave, 1);
        Fila(campos, "reg_clave2", _clave2, 2);
        Fila(campos, "reg_email", _email, 3);
        Fila(campos, "reg_email2", _email2, 4);
        caja.Child = campos;
        sp.Children.Add(caja);

        sp.Children.Add(new TextBlock
        {
            Text = "🔒 " + Textos.T("reg_privacidad"), Foreground = Tenue, FontFamily = Cuerpo,
            FontSize = 12.5, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(2, 8, 0, 0)
        });

        sp.Children.Add(_estado);
        PintarEstado();

        // Abajo: la guía a la izquierda; cancelar y crear, a la derecha.
        var acciones = new Grid();
        acciones.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        acciones.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        acciones.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        var guia = Boton(Textos.T("reg_como"), 180, () => { Cerrar(); _abrirWiki(); });
        guia.Margin = new Thickness(0);
        acciones.Children.Add(guia);

        var derechos = new StackPanel { Orientation = Orientation.Horizontal };
        derechos.Children.Add(Boton(Textos.T(_creada ? "cerrar" : "cancelar"), 130, Cerrar));
        _crear = Boton(Textos.T("reg_crear"), 220, () => _ = Crear());
        _crear.FontSize = 18;
        // The button state comes from the flags, so a rebuild during a request keeps it disabled.
        _crear.IsEnabled = !_ocupado && !_creada;
        derechos.Children.Add(_crear);
        Grid.SetColumn(derechos, 2);
        acciones.Children.Add(derechos);

        sp.Children.Add(acciones);
        Child = sp;
        // After a rebuild, warnings return to typing mode: empty fields show help, not errors.
        Revisar(false);
    }

    private static void Desprender(FrameworkElement e)
    {
        // Decorator covers Border, the other kind of parent used in this tree.
        if (e.Parent is Panel p) p.Children.Remove(e);
        else if (e.Parent is Decorator d) d.Child = null;
    }

    // Una fila: el texto del campo, el hueco donde se escribe y, debajo, la línea de ayuda o de error.
    private void Fila(StackPanel sp, string clave, Control control, int i)
    {
        // The first row gets a smaller top margin than the rest.
        sp.Children.Add(new TextBlock
        {
            Text = Textos.T(clave), Foreground = Oro, FontFamily = Cuerpo, FontSize = 14,
            FontWeight = FontWeights.SemiBold, Margin = new Thickness(2, i == 0 ? 2 : 10, 0, 3)
        });
        sp.Children.Add(control);
        sp.Children.Add(_avisos[i]);
    }

    private Button Boton(string texto, double ancho, Action alApretar)
    {
        var b = new Button
        {
            Style = (Style)Application.Current.Resources["L2Button"],
            Content = texto, Width = ancho, Height = 42, Margin = new Thickness(8, 0, 0, 0)
        };
        b.Click += (_, _) => alApretar();
        return b;
    }

    // Lo va escribiendo y lo repinta todo, sin esperar a que pulse "crear". Así el que no sabe qué debe poner
    // lo ve al momento: cada campo le dice qué hay que escribir.
    //
    // "todos" cambia cuáles avisan de que falta algo: mientras escribe, a los campos todavía vacíos no se les
    // grita nada; pero si ya les ha dado a "crear", ahí ya se le dice a cada uno lo que le falta.
    private bool Revisar(bool todos)
    {
        string nombre = _nombre.Text.Trim();
        string clave = _clave.Password;
        string clave2 = _clave2.Password;
        string email = _email.Text.Trim();
        string email2 = _email2.Text.Trim();

        bool nombreOk = Registro.NombreValido(nombre);
        // Password validity depends on the name, so editing the name rechecks the password as
        // well.
        bool claveOk = Registro.ClaveValida(clave, nombre);
        // An empty repeat never counts as a match, even when the first password is empty too.
        bool claveRep = clave2 == clave && clave2.Length > 0;
        bool emailOk = Registro.EmailValido(email);

        void Aviso(int i, bool vacio, bool ok, string ayuda, string error)
        {
            // A field turns red only when it is invalid and either it has text or a full check was
            // requested. Otherwise it shows its help line, green when valid and dim when not.
            bool aviso = !ok && (todos || !vacio);
            _avisos[i].Text = Textos.T(aviso ? error : ayuda);
            _avisos[i].Foreground = aviso ? Rojo : (ok ? Verde : Tenue);
        }

        Aviso(0, nombre.Length == 0, nombreOk, "reg_nombre_ayuda", "reg_nombre_mal");
        Aviso(1, clave.Length == 0, claveOk, "reg_clave_ayuda", "reg_clave_mal");

        // La repetida solo muestra algo cuando no coincide; si no, su línea desaparece.
        bool aviso2 = !claveRep && (todos || clave2.Length > 0);
        _avisos[2].Text = aviso2 ? Textos.T("reg_claves_distintas") : "";
        _avisos[2].Foreground = Rojo;
        _avisos[2].Visibility = aviso2 ? Visibility.Visible : Visibility.Collapsed;

        Aviso(3, email.Length == 0, emailOk, "reg_email_ayuda", "reg_email_mal");

        // Both emails are trimmed and compared ignoring case. Passwords are compared exactly, with
        // no trimming.
        bool emailRep = email2.Length > 0
            && string.Equals(email2, email, StringComparison.OrdinalIgnoreCase);
        Aviso(4, email2.Length == 0, emailRep, "reg_email2_ayuda", "reg_emails_distintos");

        return nombreOk && claveOk && claveRep && emailOk && emailRep;
    }

    // Guarda los datos en un .txt del escritorio y devuelve su nombre, o null si no se pudo (sin escritorio,
    // sin permisos o con algo como el acceso controlado de Windows). Solo se avisa de que lo hay cuando se
    // guarda de verdad: si no, el aviso prometería un archivo que no existe.
    private static string? GuardarNota(string cuenta, string clave, string email)
    {
        try
        {
            string carpeta = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (string.IsNullOrEmpty(carpeta) || !Directory.Exists(carpeta)) return null;

            string archivo = "Renravo - " + cuenta + ".txt";
            string texto = string.Format(Textos.T("reg_nota_archivo"),
                cuenta, clave, email, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            // Appending means a second account with the same name adds to the existing note rather
            // than replacing it. The file is written as UTF-8 with a BOM.
            File.AppendAllText(Path.Combine(carpeta, archivo), texto, new UTF8Encoding(true));
            Log.Info("registro: datos de la cuenta guardados en el escritorio");
            return archivo;
        }
        catch (Exception ex) { Log.Error("registro (nota)", ex); return null; }
    }

    private async Task Crear()
    {
        // Enter and the button both call Crear. This guard stops a second request while one is in
        // flight, and any request after a successful creation.
        if (_ocupado || _creada) return;

        // Si falta algún campo, se señalan uno por uno y no se llama al registro.
        if (_nombre.Text.Trim().Length == 0 || _clave.Password.Length == 0
            || _clave2.Password.Length == 0 || _email.Text.Trim().Length == 0
            || _email2.Text.Trim().Length == 0)
        {
            Revisar(true);
            Estado("reg_falta", true);
            return;
        }
        if (!Revisar(true))
        {
            // The most specific message is chosen. "Passwords differ" is shown only when the first
            // password is itself valid, and "emails differ" only when the first email is valid.
            // Anything else falls back to the generic message.
            Estado(_clave2.Password != _clave.Password
                      && Registro.ClaveValida(_clave.Password, _nombre.Text.Trim())
                ? "reg_claves_distintas"
                : Registro.EmailValido(_email.Text.Trim())
                  && !string.Equals(_email2.Text.Trim(), _email.Text.Trim(), StringComparison.OrdinalIgnoreCase)
                    ? "reg_emails_distintos"
                    : "reg_falta", true);
            return;
        }

        // The button is disabled before the first await, so it cannot be pressed again while the
        // request runs.
        _ocupado = true;
        if (_crear is not null) _crear.IsEnabled = false;
        Estado("reg_creando");

        string nombre = _nombre.Text.Trim();
        try
        {
            // El hardware no cambia entre intento e intento: se lee una vez y se reutiliza.
            _huella ??= _prueba ? Huella.Simulada(_semilla) : await Task.Run(Huella.Calcular);

            // Cuántos datos de la PC entraron en la huella, en el registro local.
            if (!_prueba) Log.Info("registro: huella de la PC con " + Huella.Componentes + " de 4 datos");

            var (r, espera) = await Registro.CrearAsync(Host, Puerto, "REGISTRO_CLAVE_PLACEHOLDER",
                nombre, _clave.Password, _email.Text.Trim(), _huella, prueba: _prueba);
            Log.Info("registro: " + Registro.Clave(r) + (_prueba ? " (modo prueba)" : ""));

            switch (r)
            {
                case 0:
                    _creada = true;
                    // The note is written only outside test mode. It uses the lowercased name and
                    // reads the password before the boxes are cleared below.
                    string? archivo = _prueba ? null : GuardarNota(nombre.ToLowerInvariant(),
                        _clave.Password, _email.Text.Trim());
                    _clave.Clear();
                    _clave2.Clear();
                    if (archivo is not null) Estado("reg_ok_nota", false, nombre.ToLowerInvariant(), archivo);
                    else Estado("reg_ok", false, nombre.ToLowerInvariant());
                    Armar(); // el botón de crear se apaga y cancelar pasa a cerrar
                    break;
                case 3:
                    // The wait is at least 1. For example, a wait of 0 is shown as 1.
                    Estado("reg_demasiados", true, Registro.Espera(Math.Max(espera, 1)));
                    break;
                default:
                    // Los resultados que tienen su propio mensaje; el resto sale como error con su número.
                    bool conMensaje = r is 1 or 2 or 4 or 5 or 6 or 10 or 12 or 100 or 101;
                    Estado(conMensaje ? Registro.Clave(r) : "reg_error", true, conMensaje ? [] : [r]);
                    break;
            }
        }
        catch (Exception ex)
        {
            Log.Error("registro", ex);
            // An exception has no result code, so "-" fills the code's place in the message.
            Estado("reg_error", true, "-");
        }
        finally
        {
            _ocupado = false;
            // The button is re-enabled on every outcome, including exceptions, unless the account
            // was created.
            if (_crear is not null) _crear.IsEnabled = !_creada;
        }
    }

    private void Estado(string clave, bool error = false, params object[] args)
    {
        _estadoClave = clave;
        _estadoArgs = args;
        _estadoError = error;
        PintarEstado();
    }

    /// <summary>
    /// The key and its arguments are stored rather than the final text, so a rebuild after a
    /// language change translates the message again.
    /// </summary>
    private void PintarEstado()
    {
        _estado.Text = _estadoClave.Length == 0 ? "" : Textos.T(_estadoClave, _estadoArgs);
        // Only "reg_ok" is green and semibold. "reg_ok_nota" and all other non-error keys use the
        // plain light colour.
        _estado.Foreground = _estadoError ? Rojo
            : _estadoClave == "reg_ok" ? Verde : Claro;
        _estado.FontWeight = _estadoClave == "reg_ok" ? FontWeights.SemiBold : FontWeights.Normal;
    }

    // Al cerrar sin haber creado la cuenta se borran las contraseñas escritas.
    private void Cerrar()
    {
        // After a successful creation the passwords were already cleared, so only an unfinished
        // form needs clearing here.
        if (!_creada) { _clave.Clear(); _clave2.Clear(); }
        _alCerrar();
    }
}
