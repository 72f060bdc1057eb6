/*
 * Holds the launcher's interface strings in Spanish, English and Portuguese and picks one column
 * of them from a single static language code, `Idioma`, that every caller shares. Each key in
 * `Tabla` maps to an array in the order es, en, pt, and `IndiceIdioma` turns the current code into
 * the array index (es 0, en 1, pt 2). `ElegirIdioma` sets the code once from the game's own
 * settings without raising `IdiomaCambiado`, while `PonerIdioma` changes it at runtime and raises
 * the event so screens can repaint. `T` looks up a key, returns the chosen column and fills
 * placeholders, with keys starting "ce_" always taken from the English column. Because `Idioma`
 * starts as "en", `T` already answers in English before `ElegirIdioma` has run, and `Nivel` clamps
 * any level into 0–3 first, so `Nivel(7)` gives the "nivel_3" text and `Nivel(-1)` the "nivel_0"
 * text.
 */
using System.Globalization;

namespace VallaTo;

/// <summary>
/// Textos de la interfaz en los tres idiomas que conoce el launcher:
/// español, inglés y portugués. Se eligen cuando el launcher arranca y
/// pueden cambiar sin cerrarlo.
/// </summary>
public static class Textos
{
    /// <summary>Se despierta cuando el idioma cambia, para que cada
    /// pantalla se vuelva a pintar con los textos nuevos.</summary>
    public static event Action? IdiomaCambiado;

    /// <summary>Idioma elegido: el del juego («L2Interfaz», Language),
    /// y si no hay uno conocido, inglés.</summary>
    public static string Idioma { get; private set; } = "en";

    /// <summary>Lee el idioma del juego al entrar.</summary>
    public static void ElegirIdioma(string raizJuego)
    {
        // Starts as null so that a failed or empty read below leaves a clear "nothing found" value
        // for the fallback to catch, instead of some partial result.
        string? codigo = null;
        // Opening the game files and reading the "Language" entry of the "L2Interfaz" section are
        // both inside the try, so an exception from either step is swallowed here. Startup then
        // continues with the default language instead of failing just because the game settings
        // could not be read.
        try { codigo = ArchivosJuego.Abrir(raizJuego).Leer("L2Interfaz", "Language"); }
        catch { }
        // Covers both ways of getting nothing: an exception above, which left `codigo` null, or a
        // read that itself returned null. In both cases English is used, matching the property's
        // initial value.
        codigo ??= "en";
        // The read value is lowercased before the check, so "ES" or "Pt" from the game settings
        // are accepted and stored as "es" or "pt". Anything else, such as "fr" or an empty string,
        // becomes "en". `Idioma` therefore only ever holds one of the three lowercase codes that
        // `IndiceIdioma` recognizes. Unlike `PonerIdioma`, this assignment does not raise
        // `IdiomaCambiado`. It is meant for startup, before any screen has painted text that would
        // need refreshing.
        Idioma = codigo.ToLowerInvariant() is "es" or "en" or "pt"
            ? codigo.ToLowerInvariant() : "en";
    }

    /// <summary>Cambia de idioma y avisa, para volver a pintar.</summary>
    public static void PonerIdioma(string codigo)
    {
        // The code is lowercased first so that "PT" or "Es" are taken the same as "pt" or "es". It
        // must not be null, because ToLowerInvariant is called on it.
        codigo = codigo.ToLowerInvariant();
        // Unknown codes are ignored without changing anything, and so is asking for the language
        // already in use. For example, with `Idioma` at "en", `PonerIdioma("EN")` lowercases to
        // "en", matches, and returns with no event. `PonerIdioma("fr")` also returns, leaving
        // "en". As a result, `IdiomaCambiado` fires only on a real change between two of the three
        // known languages.
        if (codigo is not ("es" or "en" or "pt") || codigo == Idioma) return;
        // The new code is stored before the event is raised, so any handler that calls `T` while
        // repainting already gets the text in the newly chosen language.
        Idioma = codigo;
        // With no subscribers the null-conditional call does nothing. Handlers run one after
        // another on the calling thread before `PonerIdioma` returns. If a handler throws, the
        // exception reaches the caller after `Idioma` has already been changed, and handlers later
        // in the invocation list do not run.
        IdiomaCambiado?.Invoke();
    }

    /// <summary>Orden con el que aparecen en la tabla: es, en, pt.</summary>
    public static int IndiceIdioma => Idioma switch { "en" => 1, "pt" => 2, _ => 0 };

    /// <summary>El texto de una clave en el idioma elegido. Si la clave
    /// no existe, sale la clave misma.</summary>
    public static string T(string clave, params object[] args)
    {
        // The lookup uses the dictionary's default string comparer, so keys are case-sensitive:
        // "Jugar" does not find "jugar". A missing key returns the key itself, and any arguments
        // are ignored without formatting. `T("no_existe", 5)` gives "no_existe", which makes a
        // missing entry visible on screen rather than blank. A null key makes the dictionary throw
        // `ArgumentNullException`.
        if (!Tabla.TryGetValue(clave, out var v)) return clave;
        // Los textos del cartel de error («ce_») salen siempre en inglés.
        var linea = clave.StartsWith("ce_", StringComparison.Ordinal) ? v[1] : v[IndiceIdioma];
        // With no arguments the stored line comes back untouched, so braces in it are never
        // parsed. With arguments, `string.Format` uses the invariant culture, so numbers keep "."
        // as the decimal separator in every language. For example, with `Idioma` "es",
        // `T("actualizado", 3, "12 MB")` gives "Actualización completa: 3 archivo(s) (12 MB).".
        // For a "ce_" key, the English column chosen above applies: `T("ce_codigo", "S-900")`
        // gives "Code: S-900" even in Spanish. Passing fewer arguments than the line has
        // placeholders makes `string.Format` throw `FormatException`.
        return args.Length == 0 ? linea : string.Format(CultureInfo.InvariantCulture, linea, args);
    }

    /// <summary>True si la clave existe en la tabla (sin importar el
    /// idioma).</summary>
    public static bool Existe(string clave) => Tabla.ContainsKey(clave);

    /// <summary>Niveles gráficos por su nombre corto (los del juego).</summary>
    public static string Nivel(int n) => T("nivel_" + Math.Clamp(n, 0, 3));

    // ---------------------------------------------------------------
    // La tabla: es, en, pt.
    // ---------------------------------------------------------------

    private static readonly Dictionary<string, string[]> Tabla = new()
    {
        // --- la ventana principal
        ["titulo"] = ["Renravo", "Renravo", "Renravo"],
        ["jugar"] = ["JUGAR", "PLAY", "JOGAR"],
        ["cuenta"] = ["CUENTA", "ACCOUNT", "CONTA"],
        ["sitio"] = ["SITIO", "WEBSITE", "SITE"],
        ["opciones"] = ["OPCIONES", "OPTIONS", "OPÇÕES"],
        ["actualizar"] = ["ACTUALIZAR", "UPDATE", "ATUALIZAR"],
        ["minimizar"] = ["Minimizar", "Minimize", "Minimizar"],
        ["cerrar"] = ["Cerrar", "Close", "Fechar"],
        ["iniciando"] = ["Iniciando...", "Starting...", "Iniciando..."],
        ["listo_jugar"] = ["Listo para jugar.", "Ready to play.", "Pronto para jogar."],

        // --- el servidor de actualizaciones
        ["conectando"] = ["Conectando con el servidor de actualizaciones...",
            "Connecting to the update server...",
            "Conectando ao servidor de atualizações..."],
        ["al_dia"] = ["El juego está al día. ¡Buena cacería!",
            "The game is up to date. Good hunting!",
            "O jogo está atualizado. Boa caçada!"],
        ["actualizado"] = ["Actualización completa: {0} archivo(s) ({1}).",
            "Update complete: {0} file(s) ({1}).",
            "Atualização completa: {0} arquivo(s) ({1})."],
        ["cancelado"] = ["Actualización cancelada.", "Update cancelled.", "Atualização cancelada."],
        ["sin_conexion"] = ["No se pudo conectar al servidor de actualizaciones. Podés jugar igual.",
            "Could not connect to the update server. You can play anyway.",
            "Não foi possível conectar ao servidor de atualizações. Dá para jogar mesmo assim."],
        ["error_actualizar"] = ["Error al actualizar: {0}", "Update error: {0}", "Erro ao atualizar: {0}"],
        ["juego_abierto_act"] = ["El juego está abierto. Cerralo para poder actualizar.",
            "The game is running. Close it to update.", "O jogo está aberto. Feche-o para atualizar."],
        ["manifest_otro"] = ["El servidor de actualizaciones todavía no tiene este juego: no se bajó nada. Podés jugar igual.",
            "The update server doesn't have this game yet: nothing was downloaded. You can play anyway.",
            "O servidor de atualizações ainda não tem este jogo: nada foi baixado. Dá para jogar mesmo assim."],
        ["launcher_nuevo"] = ["Hay una versión nueva del launcher, descargando...",
            "A new launcher version is available, downloading...", "Há uma versão nova do launcher, baixando..."],
        ["reiniciando"] = ["Reiniciando launcher...", "Restarting launcher...", "Reiniciando o launcher..."],
        ["cerrar_actualizando"] = ["Hay una actualización en curso. ¿Cerrar igual?",
            "An update is in progress. Close anyway?", "Há uma atualização em andamento. Fechar mesmo assim?"],

        // --- juego abierto / cerrado
        ["no_exe"] = ["No se encontró el juego:\n{0}\n\nRevisá la carpeta del juego (launcher.json, \"gameDir\").",
            "The game was not found:\n{0}\n\nCheck the game folder (launcher.json, \"gameDir\").",
            "O jogo não foi encontrado:\n{0}\n\nVerifique a pasta do jogo (launcher.json, \"gameDir\")."],
        ["no_inicia"] = ["No se pudo iniciar el juego:\n{0}", "Could not start the game:\n{0}",
            "Não foi possível iniciar o jogo:\n{0}"],
        ["motor_tip"] = ["Motor gráfico del juego. Si DirectX 12 te da problemas, probá DirectX 11.",
            "Game graphics engine. If DirectX 12 gives you trouble, try DirectX 11.",
            "Motor gráfico do jogo. Se o DirectX 12 der problemas, tente o DirectX 11."],
        ["motor_pronto"] = ["Vulkan: próximamente.", "Vulkan: coming soon.", "Vulkan: em breve."],
        ["ya_abierto"] = ["El juego ya está abierto.", "The game is already running.", "O jogo já está aberto."],
        ["se_cerro"] = ["El juego se cerró a los {0} segundos (código {1}).\n\n¿Querés generar un reporte de error para enviarle al administrador?",
            "The game closed after {0} seconds (code {1}).\n\nDo you want to create an error report to send to the administrator?",
            "O jogo fechou após {0} segundos (código {1}).\n\nQuer gerar um relatório de erro para enviar ao administrador?"],
        ["se_cerro_estado"] = ["El juego se cerró enseguida. Si tuviste un error, generá un reporte desde OPCIONES > Herramientas.",
            "The game closed right away. If you had an error, create a report in OPTIONS > Tools.",
            "O jogo fechou logo. Se teve um erro, gere um relatório em OPÇÕES > Ferramentas."],
        ["esperar_act"] = ["Esperá a que termine la actualización.", "Wait for the update to finish.",
            "Espere a atualização terminar."],

        // --- reporte de error
        ["reporte_estado"] = ["Reporte generado en el Escritorio: {0}", "Report saved on the Desktop: {0}",
            "Relatório salvo na Área de Trabalho: {0}"],
        ["reporte_listo"] = ["Listo. En tu Escritorio quedó:\n\n{0}\n\nEnviale ese archivo .zip al administrador del servidor.",
            "Done. On your Desktop you'll find:\n\n{0}\n\nSend that .zip file to the server administrator.",
            "Pronto. Na sua Área de Trabalho ficou:\n\n{0}\n\nEnvie esse arquivo .zip ao administrador do servidor."],
        ["reporte_fallo"] = ["No se pudo generar el reporte:\n{0}", "Could not create the report:\n{0}",
            "Não foi possível gerar o relatório:\n{0}"],
        ["error_inesperado"] = ["Error inesperado:\n\n{0}", "Unexpected error:\n\n{0}",
            "Erro inesperado:\n\n{0}"],

        // --- arranque y Easy Anti-Cheat
        ["abriendo"] = ["Abriendo Renravo...", "Opening Renravo...", "Abrindo o Renravo..."],
        ["eac_instalando"] = ["Instalando Easy Anti-Cheat (aceptá el permiso de Windows)...",
            "Installing Easy Anti-Cheat (accept the Windows permission)...",
            "Instalando o Easy Anti-Cheat (aceite a permissão do Windows)..."],
        ["eac_falta"] = ["Renravo necesita instalar Easy Anti-Cheat una sola vez. Tocá JUGAR de nuevo y aceptá el permiso de Windows (Sí).",
            "Renravo needs to install Easy Anti-Cheat once. Press PLAY again and accept the Windows permission (Yes).",
            "O Renravo precisa instalar o Easy Anti-Cheat uma vez. Toque em JOGAR de novo e aceite a permissão do Windows (Sim)."],

        // --- el cartel con código cuando no se pudo entrar
        ["ce_titulo_entrar"] = ["RENRAVO - NO PUDISTE ENTRAR", "RENRAVO - YOU COULDN'T GET IN", "RENRAVO - NÃO FOI POSSÍVEL ENTRAR"],
        ["ce_titulo_cerro"] = ["RENRAVO - SE CERRÓ EL JUEGO", "RENRAVO - THE GAME CLOSED", "RENRAVO - O JOGO FECHOU"],
        ["ce_copia_entrar"] = ["Renravo - no pude entrar", "Renravo - I couldn't get in", "Renravo - não consegui entrar"],
        ["ce_copia_cerro"] = ["Renravo - se me cerró el juego", "Renravo - the game closed on me",
            "Renravo - o jogo fechou"],
        ["ce_codigo"] = ["Código: {0}", "Code: {0}", "Código: {0}"],
        ["ce_que_hacer"] = ["Qué hacer: {0}", "What to do: {0}", "O que fazer: {0}"],
        ["ce_detalle"] = ["Detalle: {0}", "Details: {0}", "Detalhes: {0}"],
        ["ce_fecha"] = ["{0}   ·   Lanzador v{1}", "{0}   ·   Launcher v{1}", "{0}   ·   Launcher v{1}"],
        ["ce_version"] = ["Lanzador v{0}", "Launcher v{0}", "Launcher v{0}"],
        ["ce_det_salida"] = ["salida {0}", "exit {0}", "saída {0}"],
        ["ce_det_eac"] = ["Easy Anti-Cheat {0}", "Easy Anti-Cheat {0}", "Easy Anti-Cheat {0}"],
        ["ce_det_segundos"] = ["{0} s", "{0} s", "{0} s"],
        ["ce_det_ventana_si"] = ["con ventana", "window shown", "com janela"],
        ["ce_det_ventana_no"] = ["sin ventana", "no window", "sem janela"],
        ["ce_det_crash"] = ["informe {0}", "crash report {0}", "relatório {0}"],
        ["ce_copiado"] = ["El texto ya quedó copiado: pegalo con Ctrl+V en el mensaje a un admin de Renravo.",
            "The text is already copied: paste it with Ctrl+V in your message to a Renravo admin.",
            "O texto já foi copiado: cole com Ctrl+V na mensagem para um admin do Renravo."],
        ["ce_copiar_a_mano"] = ["No se pudo copiar solo: tocá Copiar (o sacale una foto al cartel) y mandaselo a un admin de Renravo.",
            "It couldn't be copied automatically: press Copy (or take a picture of this window) and send it to a Renravo admin.",
            "Não deu para copiar sozinho: toque em Copiar (ou tire uma foto da janela) e envie a um admin do Renravo."],
        ["ce_copiar"] = ["Copiar", "Copy", "Copiar"],
        ["ce_copiar_img"] = ["Copiar imagen", "Copy image", "Copiar imagem"],
        ["ce_guardar_img"] = ["Guardar imagen", "Save image", "Salvar imagem"],
        ["ce_reporte"] = ["Crear reporte", "Create report", "Criar relatório"],
        ["ce_cerrar_juego"] = ["Cerrar el juego", "Close the game", "Fechar o jogo"],
        ["ce_cerrar"] = ["Cerrar", "Close", "Fechar"],
        ["ce_ok_copiar"] = ["Texto copiado: pegalo con Ctrl+V.", "Text copied: paste it with Ctrl+V.", "Texto copiado: cole com Ctrl+V."],
        ["ce_ok_img"] = ["Imagen copiada: pegala con Ctrl+V en WhatsApp, Discord o donde quieras.",
            "Image copied: paste it with Ctrl+V in WhatsApp, Discord or anywhere.",
            "Imagem copiada: cole com Ctrl+V no WhatsApp, Discord ou onde quiser."],
        ["ce_ok_guardar"] = ["Imagen guardada en el Escritorio: {0}", "Image saved on the Desktop: {0}",
            "Imagem salva na Área de Trabalho: {0}"],
        ["ce_fallo_portapapeles"] = ["No se pudo usar el portapapeles: {0}", "Couldn't use the clipboard: {0}",
            "Não foi possível usar a área de transferência: {0}"],
        ["ce_fallo_guardar"] = ["No se pudo guardar la imagen: {0}", "Couldn't save the image: {0}",
            "Não foi possível salvar a imagem: {0}"],
        ["ce_reporte_armando"] = ["Armando el reporte...", "Creating the report...", "Criando o relatório..."],
        ["ce_reporte_listo"] = ["Reporte listo en el Escritorio: mandale el .zip a un admin junto con este cartel.",
            "Report ready on the Desktop: send the .zip to an admin along with this message.",
            "Relatório pronto na Área de Trabalho: envie o .zip a um admin junto com esta mensagem."],
        ["ce_juego_cerrado"] = ["Listo: se cerró el juego trabado ({0}). Probá abrirlo de nuevo.",
            "Done: the stuck game was closed ({0}). Try opening it again.",
            "Pronto: o jogo travado foi fechado ({0}). Tente abrir de novo."],
        ["ce_juego_no_cerrado"] = ["No se pudo cerrar: cerralo desde el Administrador de tareas (Ctrl+Shift+Esc).",
            "It couldn't be closed: close it from the Task Manager (Ctrl+Shift+Esc).",
            "Não foi possível fechar: feche pelo Gerenciador de Tarefas (Ctrl+Shift+Esc)."],

        // --- los códigos (S-XXX) y qué hacer en cada uno
        ["ce_estado"] = ["El juego no abrió o se cerró con error ({0}).",
            "The game didn't open or closed with an error ({0}).", "O jogo não abriu ou fechou com erro ({0})."],
        ["ce_motivo_generico"] = ["El juego se cerró con un error.", "The game closed with an error.",
            "O jogo fechou com um erro."],
        ["ce_que_generico"] = ["Pasale este código a un admin de Renravo.", "Send this code to a Renravo admin.",
            "Passe este código a um admin do Renravo."],
        ["ce_s900"] = ["El juego se cerró de golpe (se colgó o falló).", "The game closed suddenly (it froze or crashed).",
            "O jogo fechou de repente (travou ou falhou)."],
        ["ce_s900_que"] = ["Volvé a abrirlo. Si se repite, tocá Crear reporte y mandale este cartel y el reporte a un admin de Renravo.",
            "Open it again. If it happens again, press Create report and send this message and the report to a Renravo admin.",
            "Abra de novo. Se repetir, toque em Criar relatório e envie esta mensagem e o relatório a um admin do Renravo."],
        ["ce_s901"] = ["El juego no llegó a abrir: no apareció ninguna ventana del juego.",
            "The game didn't open: no game window appeared.",
            "O jogo não chegou a abrir: nenhuma janela do jogo apareceu."],
        ["ce_s901_que"] = ["Probá de nuevo. Si se repite, fijate que el antivirus no lo esté frenando, tocá Crear reporte y pasáselo a un admin de Renravo.",
            "Try again. If it happens again, check that your antivirus isn't blocking it, press Create report and send it to a Renravo admin.",
            "Tente de novo. Se repetir, veja se o antivírus não está bloqueando, toque em Criar relatório e envie a um admin do Renravo."],
        ["ce_s901_vivo"] = ["El juego quedó abierto sin ventana (trabado): pasaron 2 minutos y no apareció.",
            "The game is running without a window (stuck): 2 minutes passed and it didn't show up.",
            "O jogo ficou aberto sem janela (travado): passaram 2 minutos e ele não apareceu."],
        ["ce_s901_vivo_que"] = ["Tocá Cerrar el juego, esperá unos segundos y probá de nuevo. Si se repite, tocá Crear reporte y pasáselo a un admin de Renravo.",
            "Press Close the game, wait a few seconds and try again. If it happens again, press Create report and send it to a Renravo admin.",
            "Toque em Fechar o jogo, espere alguns segundos e tente de novo. Se repetir, toque em Criar relatório e envie a um admin do Renravo."],
        ["ce_s902"] = ["No se encuentra el juego: {0}", "The game can't be found: {0}",
            "O jogo não foi encontrado: {0}"],
        ["ce_s902_que"] = ["Volvé a instalar el juego desde la descarga oficial de Renravo (fijate también que el antivirus no lo haya borrado).",
            "Reinstall the game from the official Renravo download (also check that your antivirus didn't delete it).",
            "Reinstale o jogo pelo download oficial do Renravo (veja também se o antivírus não o apagou)."],
        ["ce_s903"] = ["Windows no dejó iniciar el juego: {0}", "Windows didn't let the game start: {0}",
            "O Windows não deixou o jogo iniciar: {0}"],
        ["ce_s903_que"] = ["Fijate que el antivirus no lo esté bloqueando y probá de nuevo. Si se repite, pasale este código a un admin de Renravo.",
            "Check that your antivirus isn't blocking it and try again. If it happens again, send this code to a Renravo admin.",
            "Veja se o antivírus não está bloqueando e tente de novo. Se repetir, passe este código a um admin do Renravo."],
        ["ce_s904"] = ["Easy Anti-Cheat no dejó abrir el juego: mirá su cartel (o su código) y pasaselo a un admin.",
            "Easy Anti-Cheat didn't let the game open: look at its message (or its code) and send it to an admin.",
            "O Easy Anti-Cheat não deixou o jogo abrir: veja a mensagem dele (ou o código) e passe a um admin."],
        ["ce_s904_que"] = ["Si no viste ningún cartel de Easy Anti-Cheat, tocá Crear reporte y mandalo junto con este.",
            "If you didn't see any Easy Anti-Cheat message, press Create report and send it along with this one.",
            "Se não viu nenhuma mensagem do Easy Anti-Cheat, toque em Criar relatório e envie junto com esta."],
        ["ce_s050"] = ["Los archivos del juego fueron cambiados o están incompletos.",
            "The game files were changed or are incomplete.", "Os arquivos do jogo foram alterados ou estão incompletos."],
        ["ce_s050_que"] = ["Volvé a instalar el juego desde la descarga oficial de Renravo. Si sigue pasando, pasale el código S-050 a un admin.",
            "Reinstall the game from the official Renravo download. If it keeps happening, send code S-050 to an admin.",
            "Reinstale o jogo pelo download oficial do Renravo. Se continuar, passe o código S-050 a um admin."],
        ["ce_s060"] = ["La protección Easy Anti-Cheat no está activa.", "The Easy Anti-Cheat protection isn't active.",
            "A proteção Easy Anti-Cheat não está ativa."],
        ["ce_s060_que"] = ["Abrí el juego con su lanzador oficial (instalá el servicio de Easy Anti-Cheat si te lo pide). Si sigue pasando, pasale el código S-060 a un admin.",
            "Open the game with its official launcher (install the Easy Anti-Cheat service if asked). If it keeps happening, send code S-060 to an admin.",
            "Abra o jogo pelo launcher oficial (instale o serviço do Easy Anti-Cheat se pedir). Se continuar, passe o código S-060 a um admin."],

        // --- configuración del juego
        ["cfg_titulo"] = ["CONFIGURACIÓN", "SETTINGS", "CONFIGURAÇÕES"],
        ["tab_video"] = ["Video", "Video", "Vídeo"],
        ["tab_audio"] = ["Audio", "Audio", "Áudio"],
        ["tab_juego"] = ["Juego", "Game", "Jogo"],
        ["tab_directx"] = ["DirectX", "DirectX", "DirectX"],
        ["tab_wiki"] = ["Wiki", "Wiki", "Wiki"],
        ["tu_placa"] = ["Tu placa: {0}", "Your GPU: {0}", "Sua placa: {0}"],
        ["serie"] = ["serie {0}", "{0} series", "série {0}"],
        ["tu_equipo"] = ["{0} · {1} hilos · {2} GB de RAM · {3}", "{0} · {1} threads · {2} GB RAM · {3}",
            "{0} · {1} threads · {2} GB de RAM · {3}"],
        ["recomendado"] = ["Recomendado para tu placa: {0} · {1}", "Recommended for your GPU: {0} · {1}",
            "Recomendado para sua placa: {0} · {1}"],
        ["rec_medido"] = ["(medido en esta serie)", "(measured on this series)", "(medido nesta série)"],
        ["rec_estimado"] = ["(estimado: no se probó en esta serie)", "(estimate: not tested on this series)",
            "(estimativa: não testado nesta série)"],
        ["usar_recomendado"] = ["Usar lo recomendado", "Use recommended", "Usar o recomendado"],
        ["guardar"] = ["Guardar", "Save", "Salvar"],
        ["cancelar"] = ["Cancelar", "Cancel", "Cancelar"],
        ["fabrica"] = ["De fábrica", "Defaults", "Padrão"],
        ["guardado"] = ["Guardado ({0}). El juego lo usa la próxima vez que lo abras, y adentro del juego vas a ver lo mismo.",
            "Saved ({0}). The game uses it next time you open it, and you'll see the same inside the game.",
            "Salvo ({0}). O jogo usa na próxima vez que abrir, e dentro do jogo você verá o mesmo."],
        ["nada_cambio"] = ["No cambiaste nada.", "Nothing changed.", "Nada mudou."],
        ["juego_abierto"] = ["El juego está abierto: cerralo para poder guardar (al cerrarse, el juego guarda lo suyo y pisaría estos cambios).",
            "The game is running: close it to save (when it closes, the game saves its own settings and would overwrite these).",
            "O jogo está aberto: feche-o para salvar (ao fechar, o jogo salva as dele e apagaria estas mudanças)."],
        ["donde_guarda"] = ["Se guarda donde lo guarda el juego: {0}", "Saved where the game saves it: {0}",
            "Salvo onde o jogo salva: {0}"],
        ["hay_cambios"] = ["Hay cambios sin guardar.", "There are unsaved changes.", "Há mudanças não salvas."],
        ["descartar"] = ["Hay cambios sin guardar. ¿Salir igual?", "There are unsaved changes. Leave anyway?",
            "Há mudanças não salvas. Sair mesmo assim?"],
        ["pendiente_fabrica"] = ["Todo quedó como viene de fábrica. Apretá Guardar para que quede.",
            "Everything is back to defaults. Press Save to keep it.", "Tudo voltou ao padrão. Aperte Salvar para manter."],
        ["pendiente_rec"] = ["Quedó lo recomendado para tu placa. Apretá Guardar para que quede.",
            "Recommended settings applied. Press Save to keep them.", "O recomendado foi aplicado. Aperte Salvar para manter."],
        ["info_tip"] = ["Tocá la  i  de cada opción para ver qué hace y cuánto cuesta ANTES de elegir.",
            "Press the  i  next to each option to see what it does and what it costs BEFORE choosing.",
            "Toque no  i  de cada opção para ver o que faz e quanto custa ANTES de escolher."],

        // --- la wiki
        ["w_que"] = ["Qué hace", "What it does", "O que faz"],
        ["w_fps"] = ["Rendimiento (FPS)", "Performance (FPS)", "Desempenho (FPS)"],
        ["w_ve"] = ["Qué cambia a la vista", "What looks different", "O que muda na imagem"],
        ["w_rec"] = ["Para tu placa", "For your GPU", "Para sua placa"],
        ["w_anda"] = ["Anda mejor en", "Works best on", "Funciona melhor em"],
        ["wiki_intro"] = ["WIKI DE CONFIGURACIÓN. Elegí una opción de la lista para ver qué hace, cuánto FPS cuesta y qué se ve distinto. Los números MEDIDOS son de una PC con Ryzen 5 3600 + GTX 1660 Ti 6 GB + 16 GB de RAM, pantalla 1920x1080 (23/11). Donde no hay medición dice \"sin medir\" o \"estimado\".",
            "SETTINGS WIKI. Pick an option from the list to see what it does, how many FPS it costs and what looks different. MEASURED numbers come from a PC with a Ryzen 5 3600 + GTX 1660 Ti 6 GB + 16 GB RAM, 1920x1080 screen (Nov 23). Where there is no measurement it says \"not measured\" or \"estimate\".",
            "WIKI DE CONFIGURAÇÃO. Escolha uma opção da lista para ver o que faz, quanto FPS custa e o que muda na imagem. Os números MEDIDOS são de um PC com Ryzen 5 3600 + GTX 1660 Ti 6 GB + 16 GB de RAM, tela 1920x1080 (23/11). Onde não há medição diz \"sem medir\" ou \"estimativa\"."],
        ["wiki_contador"] = ["{0} opciones explicadas", "{0} options explained", "{0} opções explicadas"],

        // --- las opciones
        ["g_pantalla"] = ["Pantalla y resolución", "Screen and resolution", "Tela e resolução"],
        ["g_nivel"] = ["Nivel gráfico", "Graphics level", "Nível gráfico"],
        ["g_detalle"] = ["Detalle", "Detail", "Detalhe"],
        ["g_suavizado"] = ["Suavizado y profundidad", "Anti-aliasing and depth", "Suavização e profundidade"],
        ["g_mas"] = ["Más gráficos (Renravo)", "More graphics (Renravo)", "Mais gráficos (Renravo)"],
        ["g_volumen"] = ["Volumen", "Volume", "Volume"],
        ["g_musica"] = ["Música y voces", "Music and voices", "Música e vozes"],
        ["g_avanzado"] = ["Avanzado (por tipo de sonido)", "Advanced (per sound type)", "Avançado (por tipo de som)"],
        ["g_juego"] = ["Juego", "Game", "Jogo"],
        ["g_nombres"] = ["Nombres", "Names", "Nomes"],
        ["g_directx"] = ["DirectX", "DirectX", "DirectX"],

        ["si"] = ["Sí", "Yes", "Sim"],
        ["no"] = ["No", "No", "Não"],

        // --- niveles y DirectX
        ["nivel_0"] = ["Baja", "Low", "Baixa"],
        ["nivel_1"] = ["Media", "Medium", "Média"],
        ["nivel_2"] = ["Alta", "High", "Alta"],
        ["nivel_3"] = ["Épica", "Epic", "Épica"],
        ["a_medida"] = ["A medida", "Custom", "Personalizado"],
        ["automatica"] = ["Automática", "Automatic", "Automática"],
        ["sin_limite"] = ["Sin límite", "Unlimited", "Sem limite"],
        ["dx_auto"] = ["Automático ({0})", "Automatic ({0})", "Automático ({0})"],
        ["proximamente"] = ["Próximamente", "Coming soon", "Em breve"],
        ["todavia_no"] = ["Todavía no", "Not yet", "Ainda não"],
        ["dx_en_uso"] = ["La última vez el juego usó: {0}", "Last time the game used: {0}",
            "Da última vez o jogo usou: {0}"],
        ["dx_vale_prox"] = ["El cambio vale la próxima vez que abrís el juego.",
            "The change applies the next time you open the game.",
            "A mudança vale na próxima vez que abrir o jogo."],
        ["dx_tabla"] = ["Qué DirectX conviene según tu placa", "Which DirectX suits your GPU",
            "Qual DirectX combina com sua placa"],
        ["dx_col_serie"] = ["Serie de placa", "GPU series", "Série da placa"],
        ["dx_col_dx"] = ["DirectX", "DirectX", "DirectX"],
        ["dx_col_nivel"] = ["Nivel sugerido", "Suggested level", "Nível sugerido"],
        ["dx_col_nota"] = ["De dónde sale", "Source", "De onde vem"],
        ["tu_serie"] = ["◀ tu placa", "◀ your GPU", "◀ sua placa"],
        ["nota_medido"] = ["MEDIDO (GTX 1660 Ti)", "MEASURED (GTX 1660 Ti)", "MEDIDO (GTX 1660 Ti)"],
        ["nota_rx580"] = ["MEDIDO: DirectX 12 no arranca en la RX 580",
            "MEASURED: DirectX 12 doesn't start on the RX 580",
            "MEDIDO: DirectX 12 não inicia na RX 580"],
        ["nota_estimado"] = ["estimado", "estimate", "estimativa"],
        ["nota_uhd"] = ["estimado; UHD 600/610/620 no alcanzan", "estimate; UHD 600/610/620 are not enough",
            "estimativa; UHD 600/610/620 não bastam"],
        ["dx_12_11_ram"] = ["12 (11 con 8 GB de RAM)", "12 (11 with 8 GB RAM)", "12 (11 com 8 GB de RAM)"],
        ["niv_baja_7080"] = ["Baja (1070/1080: Media)", "Low (1070/1080: Medium)", "Baixa (1070/1080: Média)"],
        ["niv_gtx16"] = ["Media (Alta: 30-40 FPS)", "Medium (High: 30-40 FPS)", "Média (Alta: 30-40 FPS)"],
        ["niv_rtx"] = ["Alta (Épica: 8 GB+ de video y 32 GB de RAM)", "High (Epic: 8 GB+ VRAM and 32 GB RAM)",
            "Alta (Épica: 8 GB+ de vídeo e 32 GB de RAM)"],
        ["niv_rdna"] = ["Media a Épica según la memoria", "Medium to Epic depending on VRAM",
            "Média a Épica conforme a memória"],
        ["niv_integrada"] = ["Baja + resolución interna 70 %", "Low + internal resolution 70 %",
            "Baixa + resolução interna 70 %"],
        ["niv_arc"] = ["Media / Alta", "Medium / High", "Média / Alta"],
        ["serie_intel_int"] = ["Intel integrada (UHD, Iris Xe)", "Intel integrated (UHD, Iris Xe)",
            "Intel integrada (UHD, Iris Xe)"],
        ["serie_amd_int"] = ["AMD Radeon integrada (Vega, 680M/780M)", "AMD Radeon integrated (Vega, 680M/780M)",
            "AMD Radeon integrada (Vega, 680M/780M)"],
        ["serie_vieja"] = ["NVIDIA anterior a la GTX 900", "NVIDIA older than GTX 900", "NVIDIA anterior à GTX 900"],
        ["serie_desconocida"] = ["Placa no reconocida", "Unrecognized GPU", "Placa não reconhecida"],
        ["rec_rtx"] = ["RTX: DirectX 12. Alta; Épica en las de gama alta con mucha memoria.",
            "RTX: DirectX 12. High; Epic on high-end cards with plenty of VRAM.",
            "RTX: DirectX 12. Alta; Épica nas de topo com muita memória."],
        ["rec_gtx16"] = ["GTX 1600: medido en una 1660 Ti: Media da 69 FPS en Gludin, Alta 41, Épica 32.",
            "GTX 1600: measured on a 1660 Ti: Medium gives 69 FPS in Gludin, High 41, Epic 32.",
            "GTX 1600: medido numa 1660 Ti: Média dá 69 FPS em Gludin, Alta 41, Épica 32."],
        ["rec_gtx10"] = ["GTX 1000: DirectX 11 usa menos memoria y en estas placas DirectX 12 no suma.",
            "GTX 1000: DirectX 11 uses less memory and DirectX 12 adds nothing on these cards.",
            "GTX 1000: DirectX 11 usa menos memória e nestas placas o DirectX 12 não ajuda."],
        ["rec_gtx9"] = ["Placa vieja: Baja y DirectX 11.", "Older GPU: Low and DirectX 11.",
            "Placa antiga: Baixa e DirectX 11."],
        ["rec_polaris"] = ["AMD RX 400/500/600 y Vega: DirectX 12 de Renravo no arranca en estas placas (le falta SM6): DirectX 11 y Baja.",
            "AMD RX 400/500/600 and Vega: Renravo's DirectX 12 doesn't start on these GPUs (no SM6): DirectX 11 and Low.",
            "AMD RX 400/500/600 e Vega: o DirectX 12 do Renravo não inicia nestas placas (sem SM6): DirectX 11 e Baixa."],
        ["rec_rdna"] = ["AMD RX 5000 en adelante: DirectX 12; el nivel según la memoria de video.",
            "AMD RX 5000 and newer: DirectX 12; the level depends on VRAM.",
            "AMD RX 5000 em diante: DirectX 12; o nível conforme a memória de vídeo."],
        ["rec_arc"] = ["Intel Arc: DirectX 12 (anda bastante peor en DirectX 11).",
            "Intel Arc: DirectX 12 (it runs much worse on DirectX 11).",
            "Intel Arc: DirectX 12 (roda bem pior no DirectX 11)."],
        ["rec_integrada"] = ["Video integrado: usa la RAM como memoria de video. Baja, DirectX 11, resolución interna 70 % y sin pasto 3D.",
            "Integrated graphics: uses system RAM as video memory. Low, DirectX 11, 70 % internal resolution and no 3D grass.",
            "Vídeo integrado: usa a RAM como memória de vídeo. Baixa, DirectX 11, resolução interna 70 % e sem grama 3D."],
        ["rec_desconocida"] = ["No reconocí la placa: el nivel sale de su memoria de video.",
            "GPU not recognized: the level comes from its VRAM.",
            "Placa não reconhecida: o nível sai da memória de vídeo."],
        ["rec_ram"] = ["Con {0} GB de RAM: {1}.", "With {0} GB RAM: {1}.", "Com {0} GB de RAM: {1}."],
        ["rec_ram_poca"] = ["solo Baja y DirectX 11 (medido: Épica llegó a pedir 12 GB)",
            "only Low and DirectX 11 (measured: Epic asked for up to 12 GB)",
            "só Baixa e DirectX 11 (medido: Épica chegou a pedir 12 GB)"],
        ["rec_ram_media"] = ["hasta Alta (Épica pide 32 GB para las ciudades llenas)",
            "up to High (Epic needs 32 GB for crowded cities)",
            "até Alta (Épica pede 32 GB para cidades cheias)"],

        // --- herramientas
        ["tab_herr"] = ["Herramientas", "Tools", "Ferramentas"],
        ["h_reparar"] = ["Verificar / reparar archivos", "Verify / repair files", "Verificar / reparar arquivos"],
        ["h_carpeta"] = ["Abrir la carpeta del juego", "Open the game folder", "Abrir a pasta do jogo"],
        ["h_opciones"] = ["Abrir la carpeta de las opciones", "Open the settings folder",
            "Abrir a pasta das configurações"],
        ["h_reporte"] = ["Generar reporte de error", "Create error report", "Gerar relatório de erro"],
        ["h_carpeta_juego"] = ["Carpeta del juego:\n{0}", "Game folder:\n{0}", "Pasta do jogo:\n{0}"],
        ["h_arranque"] = ["Cómo se abre el juego: {0}", "How the game is opened: {0}", "Como o jogo é aberto: {0}"],

        // --- registro de cuentas (crear cuenta dentro del launcher)
        ["tab_cuenta"] = ["Cuenta", "Account", "Conta"],
        ["reg_titulo"] = ["CREAR CUENTA", "CREATE ACCOUNT", "CRIAR CONTA"],
        ["reg_intro"] = ["Con esta cuenta entrás al juego: el nombre y la contraseña son los que vas a escribir en la pantalla de inicio. Va una cuenta por PC y una por email.",
            "This account is how you log into the game: the name and password are the ones you'll type on the login screen. One account per PC and one per email.",
            "Com esta conta você entra no jogo: o nome e a senha são os que você vai digitar na tela de login. É uma conta por PC e uma por email."],
        ["reg_nombre"] = ["Nombre de la cuenta", "Account name", "Nome da conta"],
        ["reg_nombre_ayuda"] = ["4 a 14 letras o números, sin espacios ni símbolos.",
            "4 to 14 letters or numbers, no spaces or symbols.",
            "4 a 14 letras ou números, sem espaços nem símbolos."],
        ["reg_clave"] = ["Contraseña", "Password", "Senha"],
        ["reg_clave_ayuda"] = ["6 a 16 caracteres: letras, números o símbolos (sin espacios ni acentos).",
            "6 to 16 characters: letters, numbers or symbols (no spaces or accents).",
            "6 a 16 caracteres: letras, números ou símbolos (sem espaços nem acentos)."],
        ["reg_clave2"] = ["Repetir la contraseña", "Repeat the password", "Repetir a senha"],
        ["reg_email"] = ["Email", "Email", "Email"],
        ["reg_email_ayuda"] = ["Se guarda para recuperar la cuenta más adelante. Por ahora no te llega ningún mail.",
            "It's saved so you can recover the account later. For now no email is sent.",
            "Fica salvo para recuperar a conta mais tarde. Por enquanto nenhum email é enviado."],
        ["reg_privacidad"] = ["De tu PC no se manda ningún dato: solo una huella cifrada, para la regla de una cuenta por PC. Todo viaja cifrado.",
            "No data from your PC is sent: only an encrypted fingerprint, for the one-account-per-PC rule. Everything travels encrypted.",
            "Nenhum dado do seu PC é enviado: só uma impressão digital cifrada, para a regra de uma conta por PC. Tudo viaja cifrado."],
        ["reg_crear"] = ["CREAR CUENTA", "CREATE ACCOUNT", "CRIAR CONTA"],
        ["reg_como"] = ["Cómo funciona", "How it works", "Como funciona"],
        ["reg_creando"] = ["Creando la cuenta...", "Creating the account...", "Criando a conta..."],
        ["reg_falta"] = ["Completá los cuatro campos.", "Fill in all four fields.", "Preencha os quatro campos."],
        ["reg_claves_distintas"] = ["Las dos contraseñas no son iguales.", "The two passwords don't match.",
            "As duas senhas não são iguais."],
        ["reg_ok"] = ["¡Cuenta creada! Ya podés entrar al juego con «{0}» y tu contraseña.",
            "Account created! You can now log into the game with “{0}” and your password.",
            "Conta criada! Você já pode entrar no jogo com “{0}” e a sua senha."],
        ["reg_ok_nota"] = ["¡Cuenta creada! Ya podés entrar al juego con «{0}» y tu contraseña. Te dejamos tus datos en el escritorio, en «{1}»: guardalo, porque la cuenta no se puede recuperar.",
            "Account created! You can now log into the game with “{0}” and your password. We left your details on your desktop in “{1}”: keep it, because the account can't be recovered.",
            "Conta criada! Você já pode entrar no jogo com “{0}” e a sua senha. Deixamos seus dados na área de trabalho, em “{1}”: guarde, porque a conta não pode ser recuperada."],
        ["reg_nota_archivo"] = ["Renravo - tu cuenta\r\n\r\nCuenta: {0}\r\nContraseña: {1}\r\nEmail: {2}\r\nCreada: {3}\r\n\r\nGuardá este archivo: la cuenta no se puede recuperar. No se lo pases a nadie.\r\n",
            "Renravo - your account\r\n\r\nAccount: {0}\r\nPassword: {1}\r\nEmail: {2}\r\nCreated: {3}\r\n\r\nKeep this file: the account can't be recovered. Don't share it with anyone.\r\n",
            "Renravo - sua conta\r\n\r\nConta: {0}\r\nSenha: {1}\r\nEmail: {2}\r\nCriada: {3}\r\n\r\nGuarde este arquivo: a conta não pode ser recuperada. Não passe para ninguém.\r\n"],
        ["reg_nombre_existe"] = ["Ese nombre ya existe. Probá con otro.", "That name already exists. Try another one.",
            "Esse nome já existe. Tente outro."],
        ["reg_pc_con_cuenta"] = ["Esta PC ya tiene una cuenta. Va una sola cuenta por PC.",
            "This PC already has an account. Only one account per PC.",
            "Este PC já tem uma conta. É só uma conta por PC."],
        ["reg_email_existe"] = ["Ese email ya tiene una cuenta.", "That email already has an account.",
            "Esse email já tem uma conta."],
        ["reg_demasiados"] = ["Demasiados intentos. Esperá {0} y probá de nuevo.",
            "Too many attempts. Wait {0} and try again.", "Tentativas demais. Espere {0} e tente de novo."],
        ["reg_sin_conexion"] = ["No se pudo conectar con el servidor de cuentas. Revisá tu internet y probá de nuevo.",
            "Could not connect to the account server. Check your internet and try again.",
            "Não foi possível conectar ao servidor de contas. Verifique sua internet e tente de novo."],
        ["reg_certificado"] = ["El servidor que contestó no es el de Renravo (certificado distinto): no se mandó nada.",
            "The server that answered is not Renravo's (different certificate): nothing was sent.",
            "O servidor que respondeu não é o do Renravo (certificado diferente): nada foi enviado."],
        ["reg_nombre_mal"] = ["El nombre tiene que tener de 4 a 14 letras o números.",
            "The name must have 4 to 14 letters or numbers.",
            "O nome precisa ter de 4 a 14 letras ou números."],
        ["reg_clave_mal"] = ["La contraseña tiene que tener de 6 a 16 caracteres, sin espacios ni acentos, y no puede ser igual al nombre.",
            "The password must have 6 to 16 characters, no spaces or accents, and can't be the same as the name.",
            "A senha precisa ter de 6 a 16 caracteres, sem espaços nem acentos, e não pode ser igual ao nome."],
        ["reg_email_mal"] = ["Ese email no es válido.", "That email isn't valid.", "Esse email não é válido."],
        ["reg_email2"] = ["Repetir el email", "Repeat the email", "Repetir o email"],
        ["reg_email2_ayuda"] = ["Escribilo de nuevo a mano (no se puede copiar ni pegar).",
            "Type it again by hand (copy and paste are disabled).",
            "Digite de novo à mão (não dá para copiar nem colar)."],
        ["reg_emails_distintos"] = ["Los dos emails no son iguales.", "The two emails don't match.",
            "Os dois emails não são iguais."],
        ["reg_cerrado"] = ["La creación de cuentas está cerrada por ahora.",
            "Account creation is closed for now.", "A criação de contas está fechada por enquanto."],
        ["reg_error"] = ["No se pudo crear la cuenta (error del servidor, código {0}). Probá más tarde.",
            "The account could not be created (server error, code {0}). Try again later.",
            "Não foi possível criar a conta (erro do servidor, código {0}). Tente mais tarde."],
        ["reg_prueba"] = ["MODO PRUEBA: huella de PC simulada y puerta de prueba ({0}). No es la puerta de los jugadores.",
            "TEST MODE: simulated PC fingerprint and test gate ({0}). Not the players' gate.",
            "MODO TESTE: impressão digital do PC simulada e porta de teste ({0}). Não é a porta dos jogadores."],
    };
}
