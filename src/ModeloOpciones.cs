/*
 * Builds the launcher's settings rows for the video, audio, game and DirectX tabs, loads their
 * starting values from the game files through ArchivosJuego, and writes back only what moved. Each
 * Opcion keeps an index into its labels, an Original baseline and optional AlCambiar and Escribir
 * callbacks. The constructor fills Lista through Cargar, the UI goes through Elegir, and Guardar
 * runs the writer of each changed row. Scalability levels live apart in _sg, with _sgOriginal as
 * their baseline and the resolution scale alongside. The overall quality row, the per-group rows
 * and the minimum-framerate switch all edit _sg and keep each other in step; EscribirGraficos
 * writes that state only when it or the screen rows changed.
 */
namespace VallaTo;

public sealed class ModeloOpciones
{
    /// <summary>
    /// Scalability keys of the ten per-group rows. Position i pairs with IdDeGrupo[i] and with
    /// gruposOpcion[i] in Cargar, and GrupoVegetacion relies on this order, so reordering one array
    /// without the others points rows at the wrong key.
    /// </summary>
    public static readonly string[] SgDeGrupo =
    [
        "sg.TextureQuality",
        "sg.ShadingQuality",
        "sg.ViewDistanceQuality",
        "sg.FoliageQuality",
        "sg.EffectsQuality",
        "sg.GlobalIlluminationQuality",
        "sg.ReflectionQuality",
        "sg.ShadowQuality",
        "sg.PostProcessQuality",
        "sg.AntiAliasingQuality",
    ];

    /// <summary>
    /// Row ids in the same order as SgDeGrupo; CambiarMinFrame and PonerCalidad walk both arrays by
    /// the same index.
    /// </summary>
    public static readonly string[] IdDeGrupo =
    {
        "texturas", "sombreadores", "distancia", "vegetacion", "efectos",
        "iluminacion", "reflejos", "sombras", "postproceso", "suavizado",
    };

    /// <summary>
    /// Every key that is loaded, compared and saved: the ten group keys plus sg.LandscapeQuality,
    /// which has no row and only follows PonerCalidad.
    /// </summary>
    private static readonly string[] SgTodos =
    [
        "sg.ViewDistanceQuality", "sg.AntiAliasingQuality", "sg.ShadowQuality",
        "sg.GlobalIlluminationQuality", "sg.ReflectionQuality", "sg.PostProcessQuality",
        "sg.TextureQuality", "sg.EffectsQuality", "sg.FoliageQuality", "sg.ShadingQuality",
        "sg.LandscapeQuality",
    ];

    /// <summary>
    /// Index of sg.FoliageQuality in SgDeGrupo; that row stays disabled and CalidadMostrada skips
    /// it.
    /// </summary>
    private const int GrupoVegetacion = 3;
    private const int GrupoPost = 8;

    /// <summary>
    /// Resolution scale that PonerCalidad sets for level 0; levels 1 to 3 set 1.
    /// </summary>
    private const float EscalaBaja = 0.85f;

    /// <summary>
    /// Rows store only an index: these tables turn it into the value written, and Cerca maps a
    /// stored value back to the nearest entry.
    /// </summary>
    private static readonly float[] OpFps   = [30, 60, 90, 120, 144, 0];  // 0 sin limite
    private static readonly float[] OpEscala = [0f, 50f, 70f, 85f, 100f]; // 0 automatica
    /// <summary>
    /// Descending, so index 0 is full density, which Fabrica picks.
    /// </summary>
    private static readonly float[] OpDensPasto = [1f, 0.75f, 0.5f, 0.25f];
    private static readonly float[] OpDesenf    = [0f, 0.25f, 0.5f, 0.75f, 1f];
    private static readonly float[] OpVolumen   = [0f, 0.2f, 0.4f, 0.6f, 0.8f, 1f];

    /// <summary>
    /// L2Interfaz keys for the advanced audio rows; each row gets the id "av_" plus its key.
    /// </summary>
    public static readonly string[] AudioAvanzado =
    [
        "GeneralVolume", "AmbientMasterVolume", "AmbientVolume", "AnimalVolume",
        "WindVolume", "WaterVolume", "FireVolume", "RainVolume", "SkillVolume",
        "CombatVolume", "MonsterVolume", "CharVoiceVolume", "StepVolume",
        "ItemVolume", "UiVolume", "AlertVolume",
    ];

    /// <summary>
    /// Eleven steps of 0.1 from silent to full.
    /// </summary>
    private static readonly float[] OpAvanzado =
        [0f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f];

    /// <summary>
    /// Each entry is the row id, the key passed to VentanaBool and PonerVentana, and the fallback
    /// given to VentanaBool. Ids starting with "nombre_" go to g_nombres.
    /// </summary>
    private static readonly (string Id, string Clave, bool Pred)[] CasillasJuego =
    {
        ("sin_consejos", "ShowGameTipMsg", false),
        ("ocultar_capa", "Renravo.OcultarCapa", false),
        ("cursor",       "Video.UseColorCursor", true),
        ("transparente", "TransparencyMode", true),
        ("flecha3d",     "ArrowMode", true),
        ("camara",       "AutoTrackingPawn", false),
        ("nombre_mio",   "MyName", true),
        ("nombre_npc",   "NPCName", true),
        ("nombre_otros", "GroupName", true),
        ("nombre_clan",  "PledgeMemberName", true),
        ("nombre_party", "PartyMemberName", true),
        ("nombre_general", "OtherPCName", true),
    };

    public ArchivosJuego Archivos { get; }
    public Equipo Equipo { get; }
    public Recomendacion Rec { get; }
    public List<Opcion> Lista { get; } = [];
    /// <summary>
    /// First throws when no row has the id, so every id named inside a lambda must be added by the
    /// end of Cargar; with duplicate ids the earliest row wins.
    /// </summary>
    public Opcion this[string id] => Lista.First(o => o.Id == id);

    /// <summary>
    /// Current level per key, compared case-insensitively; _sgOriginal holds the level at load or
    /// at the last save.
    /// </summary>
    private readonly Dictionary<string, int> _sg = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, int> _sgOriginal = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Resolution scale as a fraction, 1 meaning 100 %.
    /// </summary>
    private float _escala, _escalaOriginal;
    private bool _minFrameOriginal;
    /// <summary>
    /// Unique resolutions sorted by width then height; the "resolucion" row index points into this
    /// list.
    /// </summary>
    private readonly List<(int w, int h)> _resoluciones = [];
    /// <summary>
    /// Comma-separated levels of the ten groups, saved when the minimum framerate is switched on
    /// and read back when it is switched off.
    /// </summary>
    private string _antesMinFrame = "";

    public ModeloOpciones(string raiz, Equipo equipo)
    {
        // Archivos must be open before Cargar, which reads every value through it; Rec feeds
        // UsarRecomendado and RecomendadoPara.
        Equipo = equipo;
        Rec = Recomendacion.Calcular(equipo);
        Archivos = ArchivosJuego.Abrir(raiz);

        Cargar();
    }

    /// <summary>
    /// Invariant culture keeps the text stable in every locale, for example 0.75 becomes "75 %".
    /// </summary>
    private static string Pct(float v) =>
        Math.Round(v * 100f).ToString(System.Globalization.CultureInfo.InvariantCulture) + " %";

    /// <summary>
    /// Linear search for the nearest entry; the strict comparison keeps the earlier index on a tie,
    /// and an empty table gives 0. For example, 100 in OpFps is 10 from 90 and 20 from 120, so the
    /// result is index 2.
    /// </summary>
    private static int Cerca(float[] tabla, float v)
    {
        var mejor = 0;
        for (var i = 1; i < tabla.Length; i++)
            if (Math.Abs(tabla[i] - v) < Math.Abs(tabla[mejor] - v)) mejor = i;

        return mejor;
    }

    /// <summary>
    /// Tolerance for comparing a stored float with a table entry.
    /// </summary>
    private static bool Igual(float a, float b) => Math.Abs(a - b) < 0.001f;

    /// <summary>
    /// Four labels for levels 0 to 3, matching the clamp in LeerSg.
    /// </summary>
    private static List<string> Niveles() =>
        [Textos.Nivel(0), Textos.Nivel(1), Textos.Nivel(2), Textos.Nivel(3)];

    /// <summary>
    /// Index 0 is no and 1 is yes; every yes/no row treats Indice == 1 as on.
    /// </summary>
    private static List<string> SiNo() => [Textos.T("no"), Textos.T("si")];

    private int LeerSg(string sg)
    {
        // A missing or non-integer value gives 3, and others clamp, so "5" becomes 3 and "-1"
        // becomes 0.
        var v = Archivos.LeerGrafico(sg, "ScalabilityGroups", sg);

        return v != null && int.TryParse(v, out var n) ? Math.Clamp(n, 0, 3) : 3;
    }

    // el nivel que muestra el combo. -1 si los grupos no estan de acuerdo y el
    // combo queda a la vista sin marcar nada
    public int CalidadMostrada()
    {
        // -2 means no group seen yet. If every checked group is at 2 the result is 2 whatever
        // foliage holds; one group at 1 makes it -1.
        var primero = -2;
        for (var i = 0; i < SgDeGrupo.Length; i++)
        {
            if (i == GrupoVegetacion)
                continue; // sin pasto el nivel quedaria en bajo para siempre

            var n = _sg[SgDeGrupo[i]];
            if (primero == -2) primero = n;
            else if (primero != n) return -1;
        }

        return primero >= 0 ? primero : -1;
    }

    /// <summary>
    /// Read through the row, so it only works once Cargar has added fps_minimo; the lambdas that
    /// use it run later.
    /// </summary>
    private bool MinFrameMarcado => this["fps_minimo"].Indice == 1;

    private void Cargar()
    {
        var a = Archivos;

        // All keys are loaded before any row is built, because the group rows and the quality row
        // take their index from _sg.
        foreach (var sg in SgTodos)
        {
            _sg[sg] = LeerSg(sg);
            _sgOriginal[sg] = _sg[sg];
        }

        // The launcher's own fraction wins; otherwise the GUS percent is divided by 100 (85 gives
        // 0.85); otherwise 1.
        if (a.Renravo.Leer("RenravoGraficos", "ResolucionEscala") is { } crudo &&
            float.TryParse(crudo, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var esc))
            _escala = esc;
        else if (a.Gus.Leer("ScalabilityGroups", "sg.ResolutionQuality") is { } leido &&
                 float.TryParse(leido, System.Globalization.NumberStyles.Float,
                     System.Globalization.CultureInfo.InvariantCulture, out var gusEsc))
            _escala = gusEsc / 100f;
        else
            _escala = 1f;

        // Baseline that GraficosCambiaron compares _escala against.
        _escalaOriginal = _escala;

        // Empty when absent, so a later restore finds no levels and changes nothing.
        _antesMinFrame = a.Leer("L2Interfaz", "NivelesAntesDeMinFrame") ?? "";
        _minFrameOriginal = a.LeerBool("L2Interfaz", "IsKeepMinFrameRate");

        // Falls back to PreferredFullscreenMode and then to 1.
        var pantalla = LeerEntero(
            a.LeerGrafico("PantallaCompleta", "/Script/Engine.GameUserSettings", "FullscreenMode")
            ?? a.Gus.Leer("/Script/Engine.GameUserSettings", "PreferredFullscreenMode"), 1);

        // Mode 2 shows as no and any other mode as yes; EscribirGraficos maps yes back to 1 and no
        // to 2.
        Agregar(new Opcion
        {
            Id = "pantalla", Pestana = "video", Grupo = "g_pantalla",
            Etiquetas = SiNo, Indice = pantalla == 2 ? 0 : 1,
        });

        // A missing size reads as 0, and a non-positive width or height falls back to the monitor
        // size, then to 1920 x 1080.
        var anc = LeerEntero(a.LeerGrafico("ResolucionX", "/Script/Engine.GameUserSettings", "ResolutionSizeX"), 0);
        var alt = LeerEntero(a.LeerGrafico("ResolucionY", "/Script/Engine.GameUserSettings", "ResolutionSizeY"), 0);
        if (anc <= 0 || alt <= 0)
        {
            anc = Equipo.MonitorAncho > 0 ? Equipo.MonitorAncho : 1920;
            alt = Equipo.MonitorAlto > 0 ? Equipo.MonitorAlto : 1080;
        }

        // las que soporta el monitor y la que ya tiene el juego aunque el monitor
        // ya no la ofrezca
        foreach (var r in Monitor.Resoluciones())
            if (!_resoluciones.Contains(r)) _resoluciones.Add(r);

        // Adding the current size keeps the IndexOf below from returning -1.
        if (!_resoluciones.Contains((anc, alt))) _resoluciones.Add((anc, alt));
        _resoluciones.Sort();

        Agregar(new Opcion
        {
            Id = "resolucion", Pestana = "video", Grupo = "g_pantalla",
            Etiquetas = () => _resoluciones.Select(r => $"{r.w} x {r.h}").ToList(),
            Indice = _resoluciones.IndexOf((anc, alt)),
        });

        // Placeholder rows, disabled and never written.
        Agregar(Gris("escala_ui", "g_pantalla"));
        Agregar(Gris("gamma", "g_pantalla"));
        Agregar(Gris("dist_personajes", "g_pantalla"));
        Agregar(Gris("limite_personajes", "g_pantalla"));

        // The writer saves the switch and, only when it is on, the levels kept in _antesMinFrame
        // so a later session can restore them.
        Agregar(new Opcion
        {
            Id = "fps_minimo", Pestana = "video", Grupo = "g_nivel", Etiquetas = SiNo,
            Indice = _minFrameOriginal ? 1 : 0,
            AlCambiar = i => CambiarMinFrame(i == 1),
            Escribir = ar =>
            {
                ar.PonerBool("L2Interfaz", "IsKeepMinFrameRate", MinFrameMarcado);
                if (MinFrameMarcado) ar.Poner("L2Interfaz", "NivelesAntesDeMinFrame", _antesMinFrame);
            },
        });

        // When the groups disagree, the index falls back to 0 and TextoFijo shows the custom label
        // instead. This row has no writer: its effect reaches the files through _sg in
        // EscribirGraficos.
        Agregar(new Opcion
        {
            Id = "calidad", Pestana = "video", Grupo = "g_nivel", Etiquetas = Niveles,
            Indice = Math.Max(0, CalidadMostrada()),
            TextoFijo = () => CalidadMostrada() < 0 ? Textos.T("a_medida") : null,
            Habil = () => !MinFrameMarcado,
            AlCambiar = PonerCalidad,
        });

        // Indexed by group index i, not by loop position.
        string[] gruposOpcion =
        {
            "g_detalle", "g_mas", "g_detalle", "g_detalle", "g_detalle",
            "g_mas", "g_mas", "g_detalle", "g_mas", "g_suavizado",
        };

        // Display order of the groups. The foreach variable is fresh on each pass, so every lambda
        // keeps its own i.
        foreach (var i in new[] { 0, 4, 2, 7, 3, 9, 1, 5, 6, 8 })
        {
            // The shadows row is preceded by a placeholder.
            if (SgDeGrupo[i] == "sg.ShadowQuality")
                Agregar(Gris("resplandor", "g_detalle"));

            Agregar(new Opcion
            {
                Id = IdDeGrupo[i], Pestana = "video", Grupo = gruposOpcion[i],
                Etiquetas = Niveles, Indice = _sg[SgDeGrupo[i]],
                Habil = () => !MinFrameMarcado && i != GrupoVegetacion,
                AlCambiar = v =>
                {
                    // Updates the level first so RefrescarCalidad measures the new state.
                    _sg[SgDeGrupo[i]] = v;
                    RefrescarCalidad();
                },
            });

            if (SgDeGrupo[i] == "sg.FoliageQuality")
            {
                Agregar(new Opcion
                {
                    Id = "pasto3d", Pestana = "video", Grupo = "g_detalle", Etiquetas = SiNo,
                    Indice = a.VentanaBool("Renravo.Pasto3D", true) ? 1 : 0,
                    Escribir = ar => ar.PonerVentana("Renravo.Pasto3D", this["pasto3d"].Indice == 1),
                });

                // A missing stored density reads as 1, which is index 0.
                Agregar(new Opcion
                {
                    Id = "densidad_pasto", Pestana = "video", Grupo = "g_detalle",
                    Etiquetas = () => OpDensPasto.Select(Pct).ToList(),
                    Indice = Cerca(OpDensPasto, a.LeerReal("L2Interfaz", "DensidadPasto", 1f)),
                    Escribir = ar => ar.PonerReal("L2Interfaz", "DensidadPasto",
                        OpDensPasto[this["densidad_pasto"].Indice]),
                });
            }

            if (SgDeGrupo[i] == "sg.AntiAliasingQuality")
                Agregar(Gris("profundidad", "g_suavizado"));
        }

        Agregar(new Opcion
        {
            Id = "resol_interna", Pestana = "video", Grupo = "g_mas",
            Etiquetas = () => OpEscala.Select(v => v == 0 ? Textos.T("automatica")
                : v.ToString(System.Globalization.CultureInfo.InvariantCulture) + " %").ToList(),
            Indice = a.LeerReal("L2Interfaz", "EscalaResolucion", -1f) is var em && em >= 0
                ? Cerca(OpEscala, em) : 0,
            Escribir = ar => ar.PonerReal("L2Interfaz", "EscalaResolucion",
                OpEscala[this["resol_interna"].Indice]),
        });

        var lim = a.LeerGrafico("LimiteFps", "/Script/Engine.GameUserSettings", "FrameRateLimit");
        // Missing or unreadable gives 0, which selects the last entry, no limit; a stored 100 maps
        // to index 2, 90.
        var limite = lim != null && float.TryParse(lim,
            System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : 0f;

        Agregar(new Opcion
        {
            Id = "limite_fps", Pestana = "video", Grupo = "g_mas",
            Etiquetas = () => OpFps.Select(v => v == 0 ? Textos.T("sin_limite")
                : v.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToList(),
            Indice = limite <= 0 ? OpFps.Length - 1 : Cerca(OpFps, limite),
        });

        var vs = a.LeerGrafico("VSync", "/Script/Engine.GameUserSettings", "bUseVSync");
        Agregar(new Opcion
        {
            Id = "vsync", Pestana = "video", Grupo = "g_mas", Etiquetas = SiNo,
            Indice = vs != null && vs.Equals("True", StringComparison.OrdinalIgnoreCase) || vs == "1" ? 1 : 0,
        });

        Agregar(new Opcion
        {
            Id = "mostrar_fps", Pestana = "video", Grupo = "g_mas", Etiquetas = SiNo,
            Indice = a.Renravo.LeerBool("RenravoLanzador", "MostrarFps") ? 1 : 0,
            Escribir = ar => ar.PonerPropio("RenravoLanzador", "MostrarFps",
                this["mostrar_fps"].Indice == 1 ? "True" : "False"),
        });

        Agregar(new Opcion
        {
            Id = "efecto_armas", Pestana = "video", Grupo = "g_mas", Etiquetas = SiNo,
            Indice = a.LeerBool("L2Interfaz", "EfectoArmas", true) ? 1 : 0,
            Escribir = ar => ar.PonerBool("L2Interfaz", "EfectoArmas", this["efecto_armas"].Indice == 1),
        });
        Agregar(new Opcion
        {
            Id = "efecto_ropa", Pestana = "video", Grupo = "g_mas", Etiquetas = SiNo,
            Indice = a.LeerBool("L2Interfaz", "EfectoRopa", true) ? 1 : 0,
            Escribir = ar => ar.PonerBool("L2Interfaz", "EfectoRopa", this["efecto_ropa"].Indice == 1),
        });

        {
            // Defaults follow the post-process level: 0 turns blur off, 1 turns it on at 0.5, and
            // 2 or 3 turn it on at 1.
            var desenf = _sg["sg.PostProcessQuality"] != 0;
            var intensidad = _sg["sg.PostProcessQuality"] >= 2 ? 1f : 0.5f;
            Agregar(new Opcion
            {
                Id = "desenfoque", Pestana = "video", Grupo = "g_mas", Etiquetas = SiNo,
                Indice = a.LeerBool("L2Interfaz", "Desenfoque", desenf) ? 1 : 0,
                Escribir = EscribirDesenfoque,
            });

            Agregar(new Opcion
            {
                Id = "desenfoque_int", Pestana = "video", Grupo = "g_mas",
                Etiquetas = () => OpDesenf.Select(Pct).ToList(),
                Indice = Cerca(OpDesenf, a.LeerReal("L2Interfaz", "DesenfoqueIntensidad", intensidad)),
                Habil = () => this["desenfoque"].Indice == 1,
                Escribir = EscribirDesenfoque,
            });
        }

        // vol_efectos is built before silenciar, but its Habil lambda only looks the row up when
        // called.
        AgregarVolumen("vol_efectos", "SoundVolume",
            a.LeerReal("L2Interfaz", "SoundVolume", 1f), 1f, "g_volumen");
        Agregar(new Opcion
        {
            Id = "silenciar", Pestana = "audio", Grupo = "g_volumen", Etiquetas = SiNo,
            Indice = a.LeerBool("L2Interfaz", "AudioMuteOn") ? 1 : 0,
            Escribir = ar => ar.PonerBool("L2Interfaz", "AudioMuteOn", this["silenciar"].Indice == 1),
        });
        AgregarVolumen("vol_musica", "MusicVolume",
            a.LeerReal("L2Interfaz", "MusicVolume", 0.6f), 0.6f, "g_musica");
        AgregarVolumen("voz_sistema", "WavVoiceVolume",
            a.LeerReal("L2Interfaz", "WavVoiceVolume", 0.6f), 0.6f, "g_musica");
        AgregarVolumen("voz_tutorial", "OggVoiceVolume",
            a.LeerReal("L2Interfaz", "OggVoiceVolume", 0f), 0f, "g_musica");
        // Placeholder on the audio tab.
        Agregar(Gris("voz_npc", "g_musica", "audio"));

        foreach (var clave in AudioAvanzado)
        {
            // Clamped to 0..1. A stored 0.57 selects index 6 (0.6), and TextoFijo shows "57 %"
            // until the row is changed.
            var v = Math.Clamp(a.LeerReal("L2Interfaz", clave, 1f), 0f, 1f);
            // id, clave and v are captured per pass, so each row reads and writes its own key.
            var id = "av_" + clave;

            Agregar(new Opcion
            {
                Id = id, Pestana = "audio", Grupo = "g_avanzado",
                Etiquetas = () => OpAvanzado.Select(Pct).ToList(), Indice = Cerca(OpAvanzado, v),
                TextoFijo = () => Igual(OpAvanzado[Cerca(OpAvanzado, v)], v) ? null : Pct(v),
                Escribir = ar => ar.PonerReal("L2Interfaz", clave, OpAvanzado[this[id].Indice]),
            });
        }

        // codigo del idioma en el orden del combo
        {
            // Index order matches the labels below.
            var codigos = new[] { "es", "en", "pt" };
            Agregar(new Opcion
            {
                Id = "idioma", Pestana = "juego", Grupo = "g_juego",
                Etiquetas = () => ["Español", "English", "Português"],
                Indice = Math.Max(0, Array.IndexOf(codigos, Textos.Idioma)),
                AlCambiar = i => Textos.PonerIdioma(codigos[i]),
                Escribir = ar => ar.Poner("L2Interfaz", "Language", codigos[this["idioma"].Indice]),
            });

            foreach (var (id, clave, pred) in CasillasJuego)
            {
                Agregar(new Opcion
                {
                    Id = id, Pestana = "juego",
                    Grupo = id.StartsWith("nombre_") ? "g_nombres" : "g_juego", Etiquetas = SiNo,
                    Indice = a.VentanaBool(clave, pred) ? 1 : 0,
                    Habil = id is "nombre_clan" or "nombre_party" or "nombre_general"
                        ? () => this["nombre_otros"].Indice == 1
                        : () => true,
                    Escribir = ar => ar.PonerVentana(clave, this[id].Indice == 1),
                });
            }

            Agregar(new Opcion
            {
                Id = "directx", Pestana = "directx", Grupo = "g_directx",
                Etiquetas = () => [Textos.T("dx_auto", DirectXRegla.Automatico(Equipo, Archivos) == DirectXRegla.DX11 ? "11" : "12"), "DirectX 12", "DirectX 11"],
                Indice = DirectXRegla.Elegido(a),
                Escribir = ar => DirectXRegla.Poner(ar, Equipo, this["directx"].Indice),
            });

            // Placeholder that is always disabled and has no writer.
            Agregar(new Opcion
            {
                Id = "vulkan", Pestana = "directx", Grupo = "g_directx", Gris = true,
                Etiquetas = () => [Textos.T("proximamente")], Habil = () => false,
            });
        }

        // la base para saber que se movio
        foreach (var o in Lista) o.Original = o.Indice;
        // The language baseline comes from the saved key, not from Textos.Idioma, and a missing
        // key compares against "en", index 1. For example, with no key and the interface in
        // Spanish, Original is 1, Indice is 0 and the row is marked Tocada.
        var idioma = a.Leer("L2Interfaz", "Language")?.ToLowerInvariant();
        var opIdioma = this["idioma"];
        opIdioma.Original = Math.Max(0, Array.IndexOf(new[] { "es", "en", "pt" }, idioma ?? "en"));
        opIdioma.Tocada = idioma == null && opIdioma.Indice != opIdioma.Original;
    }

    private static int LeerEntero(string? v, int def) =>
        v != null && int.TryParse(v, out var n) ? n : def;

    private void Agregar(Opcion o) => Lista.Add(o);

    /// <summary>
    /// One label, always disabled and no writer, so Guardar never writes these rows.
    /// </summary>
    private static Opcion Gris(string id, string grupo, string pestana = "video") => new()
    {
        Id = id, Pestana = pestana, Grupo = grupo, Gris = true, Habil = () => false,
        Etiquetas = () => [Textos.T("todavia_no")],
    };

    private void AgregarVolumen(string id, string clave, float v, float def, string grupo)
    {
        // el valor guardado puede estar fuera de la tabla. 0.7 no es ninguna de las que
        // ofrece el combo y el indice 0 le cambiaba el valor al aplicar aunque no se
        // hubiera tocado nada. el texto dice el que hay y solo al tocarlo pasa a valer
        v = Math.Clamp(v, 0f, 1f);

        Agregar(new Opcion
        {
            Id = id, Pestana = "audio", Grupo = grupo,
            Etiquetas = () => OpVolumen.Select(Pct).ToList(), Indice = Cerca(OpVolumen, v),
            TextoFijo = () => Igual(OpVolumen[Cerca(OpVolumen, v)], v) ? null : Pct(v),
            Habil = id == "vol_efectos" || id.StartsWith("vo")
                ? () => this["silenciar"].Indice == 0 : () => true,
            Escribir = ar => ar.PonerReal("L2Interfaz", clave, OpVolumen[this[id].Indice]),
        });
    }

    private void EscribirDesenfoque(ArchivosJuego ar)
    {
        // Writes the window flag first, then the current values of both blur rows.
        ar.PonerVentana("Renravo.DesenfoqueFabrica", true);
        ar.PonerBool("L2Interfaz", "Desenfoque", this["desenfoque"].Indice == 1);
        ar.PonerReal("L2Interfaz", "DesenfoqueIntensidad", OpDesenf[this["desenfoque_int"].Indice]);
    }

    // el nivel y su escala juntos
    private void PonerCalidad(int nivel)
    {
        // Sets every key including sg.LandscapeQuality, then mirrors the level into the group rows
        // and marks them Tocada. Elegir sets the quality index itself, so RefrescarCalidad is not
        // needed here.
        foreach (var sg in SgTodos)
            _sg[sg] = nivel;

        _escala = nivel == 0 ? EscalaBaja : 1f;

        for (var i = 0; i < SgDeGrupo.Length; i++)
        {
            var o = this[IdDeGrupo[i]];
            o.Indice = nivel;
            o.Tocada = true;
        }
    }

    private void RefrescarCalidad()
    {
        // When the groups agree, the quality row follows them. When they disagree, its index
        // stays, Tocada is cleared and TextoFijo shows the custom label. For example, changing
        // shadows from 2 to 1 with everything else at 2 leaves the index at 2 and shows custom.
        var calidad = this["calidad"];
        var medido = CalidadMostrada();

        if (medido >= 0)
            calidad.Indice = medido;

        calidad.Tocada = calidad.Tocada && medido >= 0;
    }

    private void CambiarMinFrame(bool poner)
    {
        // Switching on saves the ten group levels, such as "3,3,2,3,3,3,3,3,3,3", then zeroes
        // those groups; sg.LandscapeQuality keeps its level.
        if (poner)
        {
            _antesMinFrame = string.Join(",",
                SgDeGrupo.Select(sg => _sg[sg].ToString(System.Globalization.CultureInfo.InvariantCulture)));

            for (var i = 0; i < SgDeGrupo.Length; i++)
            {
                _sg[SgDeGrupo[i]] = 0;
                this[IdDeGrupo[i]].Indice = 0;
                this[IdDeGrupo[i]].Tocada = true;
            }
        }
        else if (SgDeGrupo.All(sg => _sg[sg] == 0))
        {
            var v = _antesMinFrame.Split(',', StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < SgDeGrupo.Length && i < v.Length; i++)
                if (int.TryParse(v[i], out var n) && n >= 0)
                {
                    _sg[SgDeGrupo[i]] = Math.Clamp(n, 0, 3);
                    this[IdDeGrupo[i]].Indice = _sg[SgDeGrupo[i]];
                    this[IdDeGrupo[i]].Tocada = true;
                }
        }

        RefrescarCalidad();
    }

    public void UsarRecomendado()
    {
        // Como en Fabrica: la casilla se saca antes, así calidad y los grupos vuelven a estar habilitados.
        if (this["fps_minimo"].Indice == 1) Elegir("fps_minimo", 0);

        Elegir("calidad", Rec.Nivel);
        // Only a DirectX 11 recommendation forces DirectX 11. Anything else stays automatic.
        Elegir("directx", Rec.DirectX == DirectXRegla.DX11 ? DirectXRegla.DX11 : DirectXRegla.Auto);

        // Exact match against the scale table; a value not in it falls back to index 0, automatic.
        var esc = Array.IndexOf(OpEscala, Rec.EscalaInterna);
        Elegir("resol_interna", esc >= 0 ? esc : 0);
        Elegir("pasto3d", Rec.Pasto3D ? 1 : 0);
    }

    public void Fabrica()
    {
        if (this["fps_minimo"].Indice == 1) Elegir("fps_minimo", 0);

        // Through PonerCalidad this sets all keys to 3 and the scale to 1. The indices follow the
        // tables: last fps entry means no limit, density 0 is 100 % and blur strength 4 is full.
        Elegir("calidad", 3);
        Elegir("pantalla", 1);
        Elegir("resol_interna", 0);
        Elegir("limite_fps", OpFps.Length - 1);
        Elegir("vsync", 0);
        Elegir("mostrar_fps", 0);
        Elegir("pasto3d", 1);
        Elegir("densidad_pasto", 0);
        Elegir("efecto_armas", 1);
        Elegir("efecto_ropa", 1);
        Elegir("desenfoque", 1);
        Elegir("desenfoque_int", 4);
        Elegir("directx", 0);
    }

    public void Elegir(string id, int indice)
    {
        // Clamps to the label count, so 7 on a four-label row becomes 3; a row with no labels is
        // left as it is.
        var o = this[id];
        var n = o.Etiquetas().Count;
        if (n == 0) return;

        o.Indice = Math.Clamp(indice, 0, n - 1);
        o.Tocada = true;
        // Runs after the index is stored, so the callback sees the new value.
        o.AlCambiar?.Invoke(o.Indice);
    }

    public bool HayCambios =>
        Lista.Any(o => o.Cambio) || GraficosCambiaron;

    /// <summary>
    /// Compares every level and the scale against their baselines, and checks the rows that only
    /// EscribirGraficos writes.
    /// </summary>
    private bool GraficosCambiaron =>
        SgTodos.Any(sg => _sg[sg] != _sgOriginal[sg]) ||
        !Igual(_escala, _escalaOriginal) ||
        this["pantalla"].Cambio || this["resolucion"].Cambio ||
        this["limite_fps"].Cambio || this["vsync"].Cambio;

    /// <summary>
    /// Returns the number of row writers that ran, plus one when the graphics block was written.
    /// </summary>
    public int Guardar()
    {
        var a = Archivos;
        var n = 0;

        foreach (var o in Lista.Where(o => o.Cambio && o.Escribir != null))
        {
            o.Escribir!(a);
            n++;
            Log.Info($"opciones: {o.Id} = {o.Texto}");
        }

        if (GraficosCambiaron)
        {
            EscribirGraficos(a);
            n++;
        }

        // Values are written first and persisted here together in one step.
        a.Guardar();

        // Resets every baseline, so HayCambios stays false until the next edit.
        foreach (var o in Lista) { o.Original = o.Indice; o.Tocada = false; }
        foreach (var sg in SgTodos) _sgOriginal[sg] = _sg[sg];
        _escalaOriginal = _escala;

        return n;
    }

    private void EscribirGraficos(ArchivosJuego a)
    {
        // Yes maps to 1 and no to 2. When the row is untouched and the file holds mode 0, 0 is
        // kept so a save caused by other graphics changes does not rewrite it.
        var ventana = this["pantalla"].Indice == 1 ? 1 : 2;
        if (!this["pantalla"].Cambio &&
            LeerEntero(a.LeerGrafico("PantallaCompleta", "/Script/Engine.GameUserSettings", "FullscreenMode"), 1) == 0)
            ventana = 0;
        // The index is clamped to the list, so it always selects a listed size.
        var (anc, alt) = _resoluciones[Math.Clamp(this["resolucion"].Indice, 0, _resoluciones.Count - 1)];
        var limite = OpFps[this["limite_fps"].Indice];
        var vsync = this["vsync"].Indice == 1;

        // Copied from the interface keys into the launcher's graphics section, empty when absent.
        var fecha = a.Leer("L2Interfaz", "AjusteFecha") ?? "";
        a.PonerPropio("RenravoGraficos", "AjusteFecha", fecha);

        // Each level goes to both the launcher's own section and the GUS scalability section.
        foreach (var sg in SgTodos)
        {
            a.PonerPropio("RenravoGraficos", sg, _sg[sg].ToString(System.Globalization.CultureInfo.InvariantCulture));
            a.Gus.Poner("ScalabilityGroups", sg, _sg[sg].ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // Stored as a fraction in the launcher's section and as a whole percent in GUS, so 0.85
        // becomes "85".
        a.PonerPropio("RenravoGraficos", "ResolucionEscala", ArchivosJuego.Real(_escala));
        a.Gus.Poner("ScalabilityGroups", "sg.ResolutionQuality",
            Math.Round(_escala * 100f).ToString(System.Globalization.CultureInfo.InvariantCulture));

        a.PonerPropio("RenravoGraficos", "PantallaCompleta", ventana.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.PonerPropio("RenravoGraficos", "ResolucionX", anc.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.PonerPropio("RenravoGraficos", "ResolucionY", alt.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.PonerPropio("RenravoGraficos", "LimiteFps", ArchivosJuego.Real(limite));
        a.PonerPropio("RenravoGraficos", "VSync", vsync ? "True" : "False");

        a.Gus.Poner("/Script/Engine.GameUserSettings", "FullscreenMode", ventana.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.Gus.Poner("/Script/Engine.GameUserSettings", "LastConfirmedFullscreenMode", ventana.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.Gus.Poner("/Script/Engine.GameUserSettings", "PreferredFullscreenMode", ventana.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.Gus.Poner("/Script/Engine.GameUserSettings", "ResolutionSizeX", anc.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.Gus.Poner("/Script/Engine.GameUserSettings", "ResolutionSizeY", alt.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.Gus.Poner("/Script/Engine.GameUserSettings", "LastUserConfirmedResolutionSizeX", anc.ToString(System.Globalization.CultureInfo.InvariantCulture));
        a.Gus.Poner("/Script/Engine.GameUserSettings", "LastUserConfirmedResolutionSizeY", alt.ToString(System.Globalization.CultureInfo.InvariantCulture));
        // Written with six decimals, so 144 becomes "144.000000".
        a.Gus.Poner("/Script/Engine.GameUserSettings", "FrameRateLimit", limite.ToString("0.000000", System.Globalization.CultureInfo.InvariantCulture));
        a.Gus.Poner("/Script/Engine.GameUserSettings", "bUseVSync", vsync ? "True" : "False");

        // Set on every graphics save.
        a.PonerVentana("Renravo.IluminacionRepuesta", true);

        // Set only when the fps limit or vsync rows changed.
        if (this["limite_fps"].Cambio || this["vsync"].Cambio)
            a.PonerVentana("Renravo.SinLimiteFps", true);

        Log.Info($"opciones: graficos {string.Join(",", SgTodos.Select(s => _sg[s]))} "
               + $"escala {_escala} pantalla {ventana} {anc}x{alt} fps {limite} vsync {vsync}");
    }

    // el recomendado de cada fila para marcarlo sin poner la misma frase en cada opcion
    public string? RecomendadoPara(string id)
    {
        // Calidad and the group rows show the recommended level, except foliage, which shows none.
        if (id == "calidad" || IdDeGrupo.Contains(id)) return id == "vegetacion" ? null : Textos.Nivel(Rec.Nivel);

        // Recommended density depends on the level: level 0 gives "50 %", any other level "100 %";
        // ids not listed get null.
        return id switch
        {
            "directx" => Rec.DirectX == DirectXRegla.DX11 ? "DirectX 11" : Textos.T("dx_auto", DirectXRegla.Automatico(Equipo, Archivos) == DirectXRegla.DX11 ? "11" : "12"),
            "resol_interna" => Rec.EscalaInterna > 0 ? Rec.EscalaInterna + " %" : Textos.T("automatica"),
            "pasto3d" => Rec.Pasto3D ? Textos.T("si") : Textos.T("no"),
            "densidad_pasto" => Rec.Nivel > 0 ? "100 %" : "50 %",
            _ => null,
        };
    }
}
