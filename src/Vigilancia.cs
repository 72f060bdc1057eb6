// Vigilancia.cs - Vigila lo que paso durante y despues de cada arranque: si el
// juego abrio su ventana, si se cerro por su cuenta y con que codigo, si la
// puerta anoto un cartel de error, y si el anti-cheat (EasyAntiCheat) cerro el
// juego. El launcher elige el cartel de salida con esto: un codigo concreto si
// se entiende lo que paso, y uno generico si no.
//
// Que se puede y que no: cuando el juego arranca por start_protected_game, los
// procesos del juego pueden quedar cerrados incluso para el administrador
// ("Acceso denegado"): no siempre se ve si abrieron su ventana, ni se puede leer
// con que codigo se cerraron. Lo que si se puede es ver cuando aparecen y
// cuando se cierran (ver el comentario de Seguido), y sobre todo lo que queda
// escrito: el registro del juego y los crashes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;

namespace VallaTo
{
    public sealed class Vigilancia
    {
        private const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
        private const uint SYNCHRONIZE = 0x100000;
        private const uint STILL_ACTIVE = 259;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern SafeProcessHandle OpenProcess(uint access, bool inherit, int pid);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetExitCodeProcess(SafeProcessHandle h, out uint code);

        public sealed class Foto
        {
            public HashSet<int> Pids { get; } = new HashSet<int>();
            public HashSet<string> Crashes { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Set when the photo is taken. Segundos and the freshness checks on logs count from
            /// here.
            /// </summary>
            public DateTime Cuando { get; } = DateTime.Now;
        }

        public sealed class Resultado
        {
            public string? Codigo { get; set; }        // null = cierre sin problema
            public bool NoEntro { get; set; }          // hay que escudar de antivirus
            // Por que no entro, tal como lo escribio el juego en su registro.
            // El cartel lo muestra para que el jugador no tenga que abrir el
            // registro a mano.
            public string MotivoDelJuego { get; set; } = "";
            public bool VentanaVista { get; set; }
            // Codigo con que se cerro el juego, y el de EasyAntiCheat
            // (start_protected_game).
            public int? SalidaJuego { get; set; }
            public int? SalidaEac { get; set; }
            public double Segundos { get; set; }
            public string? Crash { get; set; }
            // El juego no se cerro: quedo abierto pasado el limite de espera.
            public bool SigueVivo { get; set; }

            // Deja el codigo con que se cerro cada proceso en palabras, para que
            // llegue al informe del error.
            public string Detalle()
            {
                List<string> partes = new List<string>();
                if (SalidaJuego is int j)
                    partes.Add(Textos.T("ce_det_salida", SalidaEnTexto(j)));
                if (SalidaEac is int e)
                    partes.Add(Textos.T("ce_det_eac", SalidaEnTexto(e)));
                partes.Add(Textos.T("ce_det_segundos", Segundos.ToString("0", System.Globalization.CultureInfo.InvariantCulture)));
                partes.Add(Textos.T(VentanaVista ? "ce_det_ventana_si" : "ce_det_ventana_no"));
                if (Crash != null)
                    partes.Add(Textos.T("ce_det_crash", Path.GetFileName(Crash)));
                return string.Join(" · ", partes);
            }
            /// <summary>
            /// Codes 0 to 999 print in decimal. Anything else prints as 8 hex digits of the
            /// unsigned value. Example: 5 gives "5", 1000 gives "0x000003E8", -1 gives
            /// "0xFFFFFFFF".
            /// </summary>
            internal static string SalidaEnTexto(int c) =>
                c is >= 0 and < 1000 ? c.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                     : "0x" + ((uint)c).ToString("X8");
        }

        // Proceso del juego que se esta mirando. El launcher lo conoce porque fue
        // quien lo lanzo (el Process de Start), o lo encuentra por aparicion. El
        // handle (proceso con permiso de consulta) se abre por separado y a veces
        // falla: sin el, solo se ve si el proceso sigue existiendo.
        private sealed class Seguido
        {
            public int Pid;
            public string Nombre = "";
            public bool EsEac;
            public SafeProcessHandle? Manija;
            public Process? Raiz;
            public int? Salida;
        }
        /// <summary>
        /// Keyed by pid. Entries are never removed, so a closed process keeps its Salida until
        /// Decidir.
        /// </summary>
        private readonly Dictionary<int, Seguido> _seguidos = new Dictionary<int, Seguido>();

        private readonly Foto _antes;
        private readonly TimeSpan _limite;
        private readonly string _raiz;
        private bool _ventana;
        private bool _cerradoPorNosotros;
        private int _sinNadie;

        // Procesos del juego y carpetas de Crashes que ya habia antes de lanzar.
        public static Foto SacarFoto(string raiz)
        {
            var foto = new Foto();
            foreach (string nombre in Nombres())
            {
                // A name that cannot be enumerated is skipped, and the other names still run.
                try
                {
                    foreach (var p in Process.GetProcessesByName(nombre))
                    {
                        foto.Pids.Add(p.Id);
                        // Only the ids are kept. Each Process is disposed right away.
                        p.Dispose();
                    }
                }
                catch { }
            }
            foreach (string carpeta in CarpetasCrashes(raiz))
            {
                try
                {
                    if (Directory.Exists(carpeta))
                        foreach (string dir in Directory.EnumerateDirectories(carpeta))
                            foto.Crashes.Add(dir);
                }
                catch { }
            }
            return foto;
        }

        // Nombres de los procesos del juego, mas el de EAC.
        private static IEnumerable<string> Nombres() =>
            Juego.NombresJuego.Append("start_protected_game");

        public static IEnumerable<string> CarpetasCrashes(string raiz)
        {
            // Crashes are looked for in the game folder first, then under LocalApplicationData
            // when that path is known.
            yield return Path.Combine(raiz, "lili", "Saved", "Crashes");
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (local.Length > 0)
                yield return Path.Combine(local, "lili", "Saved", "Crashes");
        }

        public static IEnumerable<string> RegistrosDelJuego(string raiz)
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Logs go in the opposite order: LocalApplicationData first, then the game folder.
            if (local.Length > 0)
                yield return Path.Combine(local, "lili", "Saved", "Logs", "Renravo.log");
            yield return Path.Combine(raiz, "lili", "Saved", "Logs", "Renravo.log");
        }

        // Se llama despues de lanzar el juego, con las fotos de los procesos y los
        // crashes que ya habia. No abre el juego: solo mira.
        // raizProc es el Process del juego tal como lo saco Start.
        public Vigilancia(Process? raizProc, string exe, string raizJuego, Foto antes,
                          TimeSpan limite, string? registroExtra = null)
        {
            _antes = antes;
            _limite = limite;
            _raiz = raizJuego;
            _registroExtra = registroExtra;
            if (raizProc != null)
            {
                string nombre = Path.GetFileNameWithoutExtension(exe);
                // Keyed by its pid, so the name scan in Revisar finds it already tracked and does
                // not open a second handle for it.
                _seguidos[raizProc.Id] = new Seguido
                {
                    Pid = raizProc.Id, Nombre = nombre,
                    EsEac = nombre.Equals("start_protected_game", StringComparison.OrdinalIgnoreCase),
                    Raiz = raizProc
                };
                Log.Info($"vigilancia: arrancado {nombre}.exe pid {raizProc.Id}");
            }
            else Log.Info("vigilancia: Windows no devolvio el proceso arrancado; se busca el juego por nombre");
        }

        private double Segundos => (DateTime.Now - _antes.Cuando).TotalSeconds;

        // --- Juego y EAC por separado:
        // El juego y el EAC (start_protected_game.exe) se miran aparte.
        // El codigo se elige recien al final (Decidir), con todo lo observado. ---
        public async Task<Resultado> EsperarAsync(bool avisar901)
        {
            while (true)
            {
                // Revisar runs first so processes that appeared during the delay are already
                // counted as alive.
                bool ventanaWin32 = Revisar();
                int vivos = _seguidos.Values.Count(s => s.Salida == null);
                if (vivos == 0)
                {
                    // Decides after five passes in a row with nothing tracked alive, about 5 s at
                    // one pass per second. Any live process resets the count. This also counts
                    // while nothing has been tracked yet, so if the game never shows up the
                    // decision comes after about 5 s.
                    if (++_sinNadie >= 5)
                        return Decidir();
                }
                else
                {
                    _sinNadie = 0;
                }
                // Aviso (solo si el arranque lo pidio): algo sigue abierto pasado
                // el limite sin ventana del juego. Sale S-901 marcado como que no
                // entro, y el arranque decide que hacer.
                if (avisar901 && !_ventana && vivos > 0 && !ventanaWin32 && Segundos >= _limite.TotalSeconds)
                {
                    string quienes = string.Join(", ", _seguidos.Values.Where(s => s.Salida == null)
                        .Select(s => $"{s.Nombre}.exe pid {s.Pid}"));
                    Log.Info($"vigilancia: {Segundos:0} s sin ventana del juego y sigue vivo ({quienes}) -> S-901");
                    return new Resultado { Codigo = "S-901", NoEntro = true, SigueVivo = true,
                                           Segundos = Segundos, VentanaVista = false };
                }
                await Task.Delay(1000);
            }
        }

        // Registro extra que se lee antes que los del juego (ver LeerRegistro).
        private readonly string? _registroExtra;

        // Una pasada por los procesos: mira si el juego ya abrio su ventana y va
        // guardando la salida de cada proceso del juego que se cierra.
        private bool Revisar()
        {
            bool ventana = false;
            foreach (var nombre in Nombres())
            {
                Process[] procs;
                try { procs = Process.GetProcessesByName(nombre); }
                catch { continue; }
                foreach (var p in procs)
                {
                    try
                    {
                        // Processes in the photo were already running before this launch and are
                        // never tracked.
                        if (_antes.Pids.Contains(p.Id)) continue;
                        bool esEac = nombre.Equals("start_protected_game", StringComparison.OrdinalIgnoreCase);
                        if (!_seguidos.ContainsKey(p.Id))
                        {
                            // Proceso nuevo: se le pide el handle para poder leer
                            // su salida despues.
                            SafeProcessHandle? manija = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION | SYNCHRONIZE,
                                                                    false, p.Id);
                            // OpenProcess gives an invalid handle when access is denied. It is
                            // dropped so that LeerSalida falls back to the pid lookup.
                            if (manija.IsInvalid) { manija.Dispose(); manija = null; }
                            _seguidos[p.Id] = new Seguido { Pid = p.Id, Nombre = nombre, EsEac = esEac, Manija = manija };
                            Log.Info($"vigilancia: aparecio {nombre}.exe pid {p.Id} a los {Segundos:0} s"
                                     + (manija == null ? " (sin permiso para leer su salida)" : ""));
                        }
                        // Reading MainWindowHandle can throw for a protected process. The catch
                        // below skips that process for this pass only.
                        if (p.MainWindowHandle != IntPtr.Zero)
                        {
                            // La ventana de EAC no cuenta como ventana del juego.
                            if (esEac) ventana = true;
                            else if (!_ventana)
                            {
                                _ventana = true;
                                Log.Info($"vigilancia: ventana del juego ({nombre}.exe pid {p.Id}) a los {Segundos:0} s");
                            }
                        }
                    }
                    catch { }
                    finally { p.Dispose(); }
                }
            }
            // El proceso de Start se revisa tambien por el Process directo: su
            // handle sale del mismo OpenProcess y a veces no se abre.
            foreach (var s in _seguidos.Values.Where(s => s.Raiz != null && s.Salida == null))
            {
                try
                {
                    s.Raiz!.Refresh();
                    // HasExited is checked first because a closed process has no window to read.
                    if (!s.EsEac && !_ventana && !s.Raiz.HasExited && s.Raiz.MainWindowHandle != IntPtr.Zero)
                    {
                        _ventana = true;
                        Log.Info($"vigilancia: ventana del juego ({s.Nombre}.exe pid {s.Pid}) a los {Segundos:0} s");
                    }
                }
                catch { }
            }
            // El codigo con que se cerro cada proceso: por el Process directo, por
            // la manija, o a falta de ambos solo si el proceso ya no existe.
            foreach (var s in _seguidos.Values.Where(s => s.Salida == null))
            {
                int? c = LeerSalida(s);
                if (c != null)
                {
                    s.Salida = c;
                    // Con la salida leida, la manija ya no hace falta.
                    s.Manija?.Dispose();
                    s.Manija = null;
                    Log.Info($"vigilancia: se cerro {s.Nombre}.exe pid {s.Pid} a los {Segundos:0} s, codigo de salida {c} (0x{(uint)c.Value:X})");
                }
            }
            return ventana;
        }

        // Codigo con que se cerro un proceso, o null si sigue corriendo o no se
        // puede leer.
        private static int? LeerSalida(Seguido s)
        {
            try
            {
                // When the Process from Start is known, it is the only source used. The handle and
                // the pid lookup are never tried for it.
                if (s.Raiz != null)
                    return s.Raiz.HasExited ? s.Raiz.ExitCode : null;
                // GetExitCodeProcess reports STILL_ACTIVE (259) while the process runs, so a
                // process that really exited with 259 reads as still running.
                if (s.Manija != null && GetExitCodeProcess(s.Manija, out uint sal))
                    return sal == STILL_ACTIVE ? null : (int)sal;
                // Without a Process or a handle, a pid that no longer exists (GetProcessById
                // throws ArgumentException) is taken as exit 0, since the real code cannot be
                // known. Other errors, such as access denied on HasExited, fall to the outer catch
                // and give null.
                try
                {
                    using var p = Process.GetProcessById(s.Pid);
                    return p.HasExited ? 0 : null;
                }
                catch (ArgumentException) { return 0; }
            }
            catch { return null; }
        }

        // El jugador eligio cerrar desde el cartel: cierra lo que haya quedado de
        // la partida (el juego y EAC). Marca _cerradoPorNosotros para que Decidir
        // no lo anote como culpa del juego.
        public int CerrarVivos()
        {
            int n = 0;
            // Set before killing, so Decidir skips the cartel even if some Kill calls fail.
            _cerradoPorNosotros = true;
            foreach (var s in _seguidos.Values.Where(s => s.Salida == null))
            {
                try
                {
                    using var p = Process.GetProcessById(s.Pid);
                    // true kills the whole process tree.
                    p.Kill(true);
                    n++;
                    Log.Info($"vigilancia: el jugador eligio cerrar {s.Nombre}.exe pid {s.Pid} (trabado sin ventana)");
                }
                catch (Exception ex)
                {
                    Log.Info($"vigilancia: no se pudo cerrar {s.Nombre}.exe pid {s.Pid}: {ex.Message}");
                }
            }
            return n;
        }

        // El juego y EAC por separado: el juego se cerro por su cuenta (con
        // ventana o no), EAC se cerro con un codigo o no, aparecieron reportes de
        // crash, o el juego anoto en su registro que no arranco y por que (eso
        // prevalece). Con algo de eso, se elige el cartel con el motivo.
        private Resultado Decidir()
        {
            var r = new Resultado { VentanaVista = _ventana, Segundos = Segundos };
            var juegos = _seguidos.Values.Where(s => !s.EsEac).ToList();
            var eacs = _seguidos.Values.Where(s => s.EsEac).ToList();
            if (juegos.Count > 0)
                r.SalidaJuego = juegos.Select(s => s.Salida ?? 0).FirstOrDefault(c => c != 0);
            if (eacs.Count > 0)
                r.SalidaEac = eacs.Select(s => s.Salida ?? 0).FirstOrDefault(c => c != 0);
            r.Crash = CrashNuevo();
            var (desdeJuego, motivoJuego, escudable) = LeerRegistro();
            // Una salida del juego distinta de 0, 3 y 4 se ignora si no hubo crash
            // y el juego anoto en su registro que cerro en orden.
            int salidaJuego = r.SalidaJuego ?? 0;
            switch (salidaJuego)
            {
                case 0:
                case 3:
                    break;
                default:
                    // Exit code 4 is never dropped here. Neither is any code when a crash folder
                    // appeared. Only then can a "cerrado en orden" line clear it.
                    if (salidaJuego != 4 && r.Crash == null && CerroEnOrden())
                    {
                        Log.Info($"vigilancia: salida {salidaJuego} ignorada: el juego anoto que cerro en orden (EAC no deja leer la salida real)");
                        salidaJuego = 0;
                        r.SalidaJuego = null;
                    }
                    break;
            }
            Log.Info($"vigilancia: todo cerrado a los {r.Segundos:0} s; ventana {(r.VentanaVista ? "si" : "no")}, salida juego {r.SalidaJuego?.ToString() ?? "-"}, salida EAC {r.SalidaEac?.ToString() ?? "-"}, crash {r.Crash ?? "-"}, registro del juego {(desdeJuego != null ? desdeJuego + (escudable ? " (NO ARRANCA)" : " (cartel)") + ": " + motivoJuego : "-")}");
            // El cartel ya se mostro y el jugador eligio cerrar el juego
            // (CerrarVivos): no se repite el error.
            if (_cerradoPorNosotros)
            {
                Log.Info("vigilancia: lo cerro el jugador desde el cartel S-901: no se repite");
                return r;
            }
            // A "NO ARRANCA" line wins even when every process exited with 0 and the window was
            // seen.
            if (desdeJuego != null && escudable)
            {
                // El propio juego paro y dijo por que: ese cartel manda.
                r.Codigo = desdeJuego;
                r.MotivoDelJuego = motivoJuego;
                r.NoEntro = true;
            }
            else if (salidaJuego != 0 || r.Crash != null)
            {
                // El cierre se entiende: el cartel del registro del juego si lo
                // escribio, o el del codigo con que se cerro.
                if (desdeJuego != null) { r.Codigo = desdeJuego; r.MotivoDelJuego = motivoJuego; }
                else if (r.Crash == null && salidaJuego == 3)
                    { r.Codigo = "S-050"; r.NoEntro = true; }
                else if (r.Crash == null && salidaJuego == 4)
                    { r.Codigo = "S-060"; r.NoEntro = true; }
                else r.Codigo = "S-900";
                // Cayo antes de mostrar su ventana: tambien cuenta como que no entro.
                if (!r.VentanaVista)
                    r.NoEntro = true;
            }
            else if (!r.VentanaVista)
            {
                // Todo se cerro sin ventana y el juego no anoto nada: S-904 si EAC
                // salio con codigo, S-901 si no.
                r.Codigo = (r.SalidaEac ?? 0) != 0 ? "S-904" : "S-901";
                r.NoEntro = true;
            }
            // A run that showed its window, exited with 0, left no crash and wrote no NO ARRANCA
            // line reaches here with Codigo null.
            Log.Info("vigilancia: " + (r.Codigo == null ? "cierre normal, sin cartel" : "cartel " + r.Codigo));
            return r;
        }

        // Carpeta de Crashes nueva desde el arranque, asi no cuenta lo de otros
        // dias. Saltea los reportes que no son cierres: los marcados como
        // <IsEnsure> o <IsStall> en su CrashContext.
        private string? CrashNuevo()
        {
            foreach (string raiz in CarpetasCrashes(_raiz))
            {
                try
                {
                    if (!Directory.Exists(raiz)) continue;
                    // Newest folders first. The first new one that is not an ensure or stall
                    // report is returned, so at most one crash is reported.
                    foreach (string dir in Directory.EnumerateDirectories(raiz)
                                                    .OrderByDescending(Directory.GetLastWriteTimeUtc))
                    {
                        // Paths are compared case-insensitively, as the photo's HashSet uses
                        // OrdinalIgnoreCase.
                        if (_antes.Crashes.Contains(dir)) continue;
                        string contexto = Path.Combine(dir, "CrashContext.runtime-xml");
                        // If CrashContext is missing, or is 4,000,000 bytes or more, it is not
                        // read and the folder counts as a crash.
                        if (File.Exists(contexto) && new FileInfo(contexto).Length < 4_000_000L)
                        {
                            string txt = File.ReadAllText(contexto);
                            if (txt.Contains("<IsEnsure>true</IsEnsure>", StringComparison.OrdinalIgnoreCase)
                                || txt.Contains("<IsStall>true</IsStall>", StringComparison.OrdinalIgnoreCase))
                            {
                                Log.Info("vigilancia: carpeta nueva de Crashes pero es un aviso (ensure), no un cierre: " + dir);
                                continue;
                            }
                        }
                        return dir;
                    }
                }
                catch (Exception ex) { Log.Error("vigilancia: Crashes " + raiz, ex); }
            }
            return null;
        }

        // Si el juego anoto "cerrado en orden" en las ultimas 15 lineas de un
        // registro escrito durante este arranque.
        private bool CerroEnOrden()
        {
            // Five seconds of slack: a log last written just before the photo still counts as this
            // run.
            DateTime desde = _antes.Cuando.AddSeconds(-5);
            foreach (string registro in RegistrosDelJuego(_raiz))
            {
                try
                {
                    if (!File.Exists(registro) || File.GetLastWriteTime(registro) < desde) continue;
                    // FileShare.ReadWrite and Delete let the log be read while the game still
                    // holds it open.
                    string txt; using (var fs = new FileStream(registro, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (var sr = new StreamReader(fs)) txt = sr.ReadToEnd();
                    string[] lin = txt.Split('\n');
                    // Checks the last 15 elements of the split. A trailing newline makes the last
                    // one empty, so then only 14 real lines are looked at.
                    for (int i = lin.Length - 1; i >= Math.Max(0, lin.Length - 15); i--)
                        if (lin[i].Contains("cerrado en orden", StringComparison.OrdinalIgnoreCase))
                            return true;
                } catch (Exception ex) { Log.Error("vigilancia: leer " + registro, ex); }
            }
            return false;
        }

        // Con que codigo se cerro el JUEGO segun su registro (Renravo.log), el
        // motivo, y si el cierre es escudable (la linea dice "NO ARRANCA"; una
        // linea de "cartel de error" no lo es).
        //
        // Se busca hacia ATRAS, y se para en la ultima linea "la puerta dice
        // VERIFICADO": lo anterior a eso no se mira.
        private (string?, string, bool) LeerRegistro()
        {
            var candidatos = RegistrosDelJuego(_raiz).ToList();
            // The extra log is tried first. The first log with a matching line decides, and the
            // rest are not read.
            if (_registroExtra != null) candidatos.Insert(0, _registroExtra);
            DateTime desde = _antes.Cuando.AddSeconds(-5);
            foreach (string registro in candidatos)
            {
                try
                {
                    // Solo un registro escrito durante este arranque: uno viejo
                    // condenaria un arranque que fue bueno.
                    if (!File.Exists(registro) || File.GetLastWriteTime(registro) < desde) continue;
                    string txt;
                    using (var fs = new FileStream(registro, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (var sr = new StreamReader(fs))
                        txt = sr.ReadToEnd();
                    string[] lin = txt.Split('\n');
                    // Going backward, the newest matching line wins.
                    for (int i = lin.Length - 1; i >= 0; i--)
                    {
                        string l = lin[i].TrimEnd('\r');
                        // Lo anterior a una verificacion confirmada ya no se mira.
                        if (l.Contains("la puerta dice VERIFICADO", StringComparison.OrdinalIgnoreCase)) break;
                        bool noArranca = l.Contains("NO ARRANCA", StringComparison.OrdinalIgnoreCase);
                        bool esCartel = l.Contains("cartel de error", StringComparison.OrdinalIgnoreCase);
                        if (!(noArranca || esCartel)) continue;
                        Match m = LineaCodigo.Match(l);
                        if (!m.Success) continue;
                        // Una linea con hora de antes de este arranque no cuenta.
                        Match ts = Hora.Match(l);
                        // The time is "dd/MM HH:mm:ss" with no year, so the current year is
                        // assumed. A line without a time, or whose time fails to parse, is
                        // accepted.
                        if (ts.Success && DateTime.TryParseExact($"{DateTime.Now.Year}/{ts.Groups[1].Value}", "yyyy/dd/MM HH:mm:ss",
                                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime cuando)
                            && cuando < desde) continue;
                        // Returns the code such as S-123, the trimmed rest of the line as the
                        // motive, and whether it was a NO ARRANCA line.
                        return (m.Groups[1].Value, m.Groups[2].Value.Trim(), noArranca);
                    }
                }
                catch (Exception ex) { Log.Error("vigilancia: leer " + registro, ex); }
            }
            return (null, "", false);
        }

        /// <summary>
        /// Group 1 is the bracketed "S-" plus three digits. Group 2 is everything after an optional
        /// colon, up to the end of the line.
        /// </summary>
        private static readonly Regex LineaCodigo = new Regex(@"\[(S-\d{3})\]\s*:?\s*(.*)$", RegexOptions.Compiled);
        /// <summary>
        /// Matches only a time at the very start of the line, in the form "[dd/MM HH:mm:ss".
        /// </summary>
        private static readonly Regex Hora = new Regex(@"^\[(\d{2}/\d{2} \d{2}:\d{2}:\d{2})", RegexOptions.Compiled);
    }
}
