/*
 * Keeps a fixed, read-only table of help entries, one per option id, where each text is an array
 * of three strings in the order Spanish, English and Portuguese. The private builders E, Mas, W
 * and Gris run only inside the Tabla initializer: E packs the three translations, Mas glues shared
 * suffixes onto them, and W or Gris wraps them into an EntradaWiki. The public accessors look an
 * id up, pick one string with the current language index from Textos, and fall back to the id, an
 * empty string or null when the id is missing. All state is static and built once when the class
 * is first touched. The shared arrays must be declared above Tabla, because static field
 * initializers run in textual order.
 */
namespace VallaTo;

/// <summary>
/// La ficha publicada de cada opción: para qué sirve, qué cambia en los FPS y cómo se ve.
/// El impacto sigue la escala MEDIDO / aproximado / sin medir, y "Gris" marca lo que todavía
/// no está en el juego.
/// </summary>
public static class Wiki
{
    // Un texto en los tres idiomas: castellano, inglés y portugués.
    private static string[] E(string es, string en, string pt) => [es, en, pt];

    // Unir dos textos idioma por idioma.
    private static string[] Mas(string[] a, string[] b) => [a[0] + b[0], a[1] + b[1], a[2] + b[2]];

    /// <summary>
    /// Builds one entry by storing the given arrays as they are, without copying them, so an array
    /// such as FpsNada or FpsAudio ends up as the same instance inside many entries. The fifth
    /// argument is optional and defaults to null; among the entries shown, only directx, dx12,
    /// dx11, vulkan and crear_cuenta pass it. Every other entry, including every Gris one, keeps
    /// Anda null, and the Anda accessor then returns null. Titulo, Que, Fps and Ve are always
    /// passed. In this table each of them comes from E or Mas, so it has exactly three elements,
    /// which is what Uno and CompletasEnTresIdiomas expect.
    /// </summary>
    private static EntradaWiki W(string[] titulo, string[] que, string[] fps, string[] ve, string[]? anda = null) =>
        new EntradaWiki { Titulo = titulo, Que = que, Fps = fps, Ve = ve, Anda = anda };
    // La ficha de lo que todavía no está: mismo impacto y mismo aviso en todas.
    private static EntradaWiki Gris(string[] titulo, string[] que) => W(titulo, que, FpsGris, VeGris);
    /// <summary>
    /// Asks the dictionary whether an entry exists for the id. The dictionary uses the default
    /// string comparer, so the match is ordinal and case-sensitive: "av_GeneralVolume" is found,
    /// but "av_generalvolume" is not. A null id makes Dictionary throw ArgumentNullException
    /// instead of returning false. Callers can use this to decide whether to offer help for an
    /// option before they read its texts, because the text accessors below never report a miss.
    /// They quietly return the id, an empty string or null instead.
    /// </summary>
    public static bool Tiene(string id) => Tabla.ContainsKey(id);

    /// <summary>
    /// Picks one translation out of a three-element array by the language index that Textos
    /// exposes. It reads that index on every call, so switching the language changes the next
    /// lookup without rebuilding anything here. With index 1, the calidad title array gives
    /// "Overall quality", and with index 2 it gives "Qualidade geral". The arrays follow the order
    /// set by E: 0 is Spanish, 1 English, 2 Portuguese. An index outside 0 to 2 would throw
    /// IndexOutOfRangeException, because every array in the table has exactly three elements.
    /// </summary>
    private static string Uno(string[] a) => a[Textos.IndiceIdioma];
    /// <summary>
    /// Returns the title in the current language. For an unknown id it returns the id itself rather
    /// than an empty string, so a caller that lists options still shows a label. For example,
    /// Titulo("xyz") gives "xyz". TryGetValue does a single lookup that both tests for the key and
    /// fetches the entry, and the same pattern is repeated in the accessors below.
    /// </summary>
    public static string Titulo(string id) => Tabla.TryGetValue(id, out var e) ? Uno(e.Titulo) : id;
    /// <summary>
    /// Returns the "what it is" text in the current language, or an empty string when the id has no
    /// entry. Callers therefore cannot tell a missing entry from one with an empty text, and should
    /// check Tiene when that difference matters. For Gris entries this is the short description
    /// passed to Gris, since that is the only text Gris receives besides the title.
    /// </summary>
    public static string Que  (string id) => Tabla.TryGetValue(id, out var e) ? Uno(e.Que) : "";
    /// <summary>
    /// Returns the FPS impact line in the current language, or an empty string for an unknown id.
    /// For Gris entries it is the bare dash from FpsGris. For sound options it is the shared
    /// FpsAudio sentence. For most graphics options it is a sentence with SinMedir appended by Mas.
    /// For example, sombreadores with index 1 yields "Estimated impact: medium. Not measured on its
    /// own."
    /// </summary>
    public static string Fps  (string id) => Tabla.TryGetValue(id, out var e) ? Uno(e.Fps) : "";
    /// <summary>
    /// Returns the "how it looks" text in the current language, or an empty string for an unknown
    /// id. For every Gris entry this is the shared VeGris notice. For every sound entry built with
    /// W it is VeAudio. For efectos and distancia it ends with the PvP sentence, because Mas
    /// appended it to their own text.
    /// </summary>
    public static string Ve   (string id) => Tabla.TryGetValue(id, out var e) ? Uno(e.Ve) : "";
    /// <summary>En qué equipos anda; null si la ficha no lo dice.</summary>
    public static string? Anda(string id) =>
        Tabla.TryGetValue(id, out var e) && e.Anda != null ? Uno(e.Anda) : null;

    /// <summary>
    /// Exposes the dictionary's live key collection, so it reflects the table exactly and nothing
    /// is copied. Dictionary makes no formal promise about enumeration order, so code that needs
    /// the order in which entries appear in the initializer should not rely on this sequence.
    /// Enumerating it while the dictionary changed would throw, but no shown code changes Tabla
    /// after it is built.
    /// </summary>
    public static IEnumerable<string> Ids => Tabla.Keys;
    /// <summary>
    /// Counts the entries each time it is read. Gris entries and entries without Anda are counted
    /// like any other, so this is the number of ids, not the number of options that are available
    /// in the game. CompletasEnTresIdiomas, just below, narrows the count to entries whose four
    /// main texts are filled in all three languages.
    /// </summary>
    public static int Cantidad => Tabla.Count;
    // Cuántas fichas tienen título, qué es, FPS y qué se ve escritos en los tres idiomas.
    public static int CompletasEnTresIdiomas => Tabla.Values.Count(e =>
        new[] { e.Titulo, e.Que, e.Fps, e.Ve }.All(a => a.Length == 3 && a.All(s => !string.IsNullOrWhiteSpace(s))));

    // Lo mismo en todas las fichas de sonido.
    private static readonly string[] FpsAudio = E("No cambia los FPS: es sonido.", "Doesn't change FPS: it's sound.", "Não muda o FPS: é som.");
    /// <summary>
    /// Paired with FpsAudio in every sound entry built with W, from vol_efectos through
    /// av_AlertVolume. voz_npc is built with Gris instead, so it gets FpsGris and VeGris. The array
    /// instance is shared by all those entries, and readonly only fixes the field, not the
    /// elements. Assigning VeAudio[0] at run time would therefore change the Spanish "how it looks"
    /// text of every sound entry at once.
    /// </summary>
    private static readonly string[] VeAudio  = E("Nada: solo cambia lo que se oye.", "Nothing: it only changes what you hear.", "Nada: só muda o que se ouve.");

    // Las líneas de impacto que no cambian entre fichas, para no copiarlas en cada una.
    private static readonly string[] FpsNada = E(
        "No cambia los FPS.", "Doesn't change FPS.", "Não muda o FPS.");
    /// <summary>
    /// The impact line for every Gris entry is a plain dash in all three languages. A dash is
    /// neither empty nor whitespace, so CompletasEnTresIdiomas counts Gris entries as complete when
    /// their title and description are filled. vegetacion does not use this field. It builds its
    /// own dash and appends SinMedir, so its FPS text reads "— Sin medir por separado." in Spanish,
    /// not a bare dash.
    /// </summary>
    private static readonly string[] FpsGris = E("—", "—", "—");
    /// <summary>
    /// Shared "how it looks" text for every Gris entry. It tells the reader the option is greyed
    /// out in the game too and will come later. Because Gris calls W with only four arguments,
    /// these entries also have no Anda text, so Anda returns null for them. Editing this array's
    /// text changes the notice for all of them at once.
    /// </summary>
    private static readonly string[] VeGris = E(
        "Todavía no está en Renravo: adentro del juego también aparece en gris. Queda acá para que sepas que va a venir.",
        "Not in Renravo yet: inside the game it's greyed out too. It's listed here so you know it's coming.",
        "Ainda não está no Renravo: dentro do jogo também aparece em cinza. Fica aqui para você saber que vai chegar.");
    /// <summary>
    /// Starts with a space on purpose, because Mas concatenates element by element with no
    /// separator. For example, "Impacto estimado: medio." plus this gives "Impacto estimado: medio.
    /// Sin medir por separado." Without the leading space, the two sentences would run together in
    /// all three languages. Any new suffix meant for Mas needs the same leading space.
    /// </summary>
    private static readonly string[] SinMedir = E(
        " Sin medir por separado.", " Not measured on its own.", " Sem medir separadamente.");
    /// <summary>
    /// Appended with Mas to the "how it looks" text of only efectos and distancia. That is why,
    /// like SinMedir, it begins with a space. For efectos in English, the result is "Lower =
    /// simpler effects and fewer particles. Anything that can hide another player ... no level
    /// gives an advantage." vegetacion states the same rule in its own words and does not use this
    /// array.
    /// </summary>
    private static readonly string[] PvP = E(
        " Lo que puede tapar a otro jugador (pasto, niebla, lo que se corta de lejos) queda igual en todos los niveles: regla de PvP, ningún nivel da ventaja.",
        " Anything that can hide another player (grass, fog, distant cut-off) stays the same at every level: PvP rule, no level gives an advantage.",
        " O que pode esconder outro jogador (grama, névoa, o que some de longe) fica igual em todos os níveis: regra de PvP, nenhum nível dá vantagem.");

    /// <summary>
    /// Maps each option id to its entry and is the single source for every accessor above. It must
    /// stay declared after FpsAudio, VeAudio, FpsNada, FpsGris, VeGris, SinMedir and PvP, because
    /// static field initializers run top to bottom. If it moved above them, W, Gris and Mas would
    /// read those fields while still null: Mas would throw, and W would store null arrays that
    /// later fail in Uno. The indexer form ["id"] = ... assigns through the dictionary's setter, so
    /// a repeated key would silently replace the earlier entry instead of throwing as Add would.
    /// Keys are compared case-sensitively, so the av_ ids must be requested with their exact
    /// capitalization.
    /// </summary>
    private static readonly Dictionary<string, EntradaWiki> Tabla = new()
    {
        ["calidad"] = W(
            E("Calidad general", "Overall quality", "Qualidade geral"),
            E("Pone todas las partes del gráfico (texturas, sombras, efectos, distancia...) en el mismo nivel de una vez. Si después cambiás una parte sola, queda \"A medida\". En Baja, además, el juego dibuja el mundo al 85 % y lo agranda.",
              "Sets every graphics part (textures, shadows, effects, distance...) to the same level at once. If you then change one part, it shows \"Custom\". On Low the game also renders the world at 85 % and upscales it.",
              "Coloca todas as partes do gráfico (texturas, sombras, efeitos, distância...) no mesmo nível de uma vez. Se depois mudar uma parte, fica \"Personalizado\". Na Baixa o jogo ainda desenha o mundo a 85 % e amplia."),
            E("MEDIDO (Gludin / Giran con 300 personajes / Crow Village / catacumba): Baja 123 / 25 / 54 / 65 FPS · Media 69 / 17 / 44 / 50 · Alta 41 / 13 / 30 / 37 · Épica 32 / 7 / 22 / 29. RAM que pide el juego: Baja 3,2-4,2 GB · Media 3,8-5,4 · Alta 5,2-7,5 · Épica 7,6-12,2. Memoria de video: Baja 0,9-1,2 GB · Épica 3,1-4,5. En ciudades llenas manda el procesador: aunque bajes todo, no sube mucho.",
              "MEASURED (Gludin / Giran with 300 characters / Crow Village / catacomb): Low 123 / 25 / 54 / 65 FPS · Medium 69 / 17 / 44 / 50 · High 41 / 13 / 30 / 37 · Epic 32 / 7 / 22 / 29. RAM the game asks for: Low 3.2-4.2 GB · Medium 3.8-5.4 · High 5.2-7.5 · Epic 7.6-12.2. Video memory: Low 0.9-1.2 GB · Epic 3.1-4.5. In crowded cities the CPU is the limit: lowering everything doesn't help much.",
              "MEDIDO (Gludin / Giran com 300 personagens / Crow Village / catacumba): Baixa 123 / 25 / 54 / 65 FPS · Média 69 / 17 / 44 / 50 · Alta 41 / 13 / 30 / 37 · Épica 32 / 7 / 22 / 29. RAM que o jogo pede: Baixa 3,2-4,2 GB · Média 3,8-5,4 · Alta 5,2-7,5 · Épica 7,6-12,2. Memória de vídeo: Baixa 0,9-1,2 GB · Épica 3,1-4,5. Em cidades cheias quem manda é o processador: baixar tudo ajuda pouco."),
            E("Épica: todo al máximo, lo más lindo. Alta: lindo y rendidor. Media: rendidor y lindo. Baja: FPS ante todo. Tu personaje y los NPC (ropa incluida) se ven bien en TODOS los niveles: lo que baja es el entorno.",
              "Epic: everything maxed, the most beautiful. High: beautiful and efficient. Medium: efficient and nice. Low: FPS first. Your character and NPCs (clothes included) look good at EVERY level: only the surroundings go down.",
              "Épica: tudo no máximo, o mais bonito. Alta: bonito e eficiente. Média: eficiente e bonito. Baixa: FPS acima de tudo. Seu personagem e os NPCs (roupa incluída) ficam bem em TODOS os níveis: o que baixa é o cenário.")),
        ["pantalla"] = W(E("Pantalla completa", "Full screen", "Tela cheia"),
            E("Sí: el juego ocupa todo el monitor (ventana sin bordes). No: el juego va en una ventana que podés mover.",
              "Yes: the game fills the whole monitor (borderless window). No: the game runs in a window you can move.",
              "Sim: o jogo ocupa o monitor todo (janela sem bordas). Não: o jogo roda numa janela que dá para mover."),
            Mas(E("Casi no cambia los FPS.", "Barely changes FPS.", "Quase não muda o FPS."), SinMedir),
            E("Solo si se ve la barra de Windows y los bordes de la ventana.", "Only whether you see the Windows taskbar and window borders.", "Só se aparece a barra do Windows e as bordas da janela.")),
        ["resolucion"] = W(E("Resolución", "Resolution", "Resolução"),
            E("Cuántos puntos tiene la imagen. Con pantalla completa el juego usa la del monitor.",
              "How many pixels the image has. In full screen the game uses the monitor's.",
              "Quantos pontos a imagem tem. Em tela cheia o jogo usa a do monitor."),
            E("Aproximado: más puntos = más trabajo para la placa (2560x1440 tiene 1,8 veces los puntos de 1920x1080). Sin medir en Renravo. Para ganar FPS conviene bajar la \"Resolución interna\" y no esta.",
              "Approximate: more pixels = more GPU work (2560x1440 has 1.8 times the pixels of 1920x1080). Not measured in Renravo. To gain FPS, lower the \"Internal resolution\" instead of this.",
              "Aproximado: mais pontos = mais trabalho para a placa (2560x1440 tem 1,8 vez os pontos de 1920x1080). Sem medir no Renravo. Para ganhar FPS, baixe a \"Resolução interna\" e não esta."),
            E("Más resolución = imagen más nítida. Lo ideal es la de tu monitor: una menor se ve borrosa porque Windows la estira.",
              "Higher = sharper image. Best is your monitor's own: a lower one looks blurry because Windows stretches it.",
              "Mais resolução = imagem mais nítida. O ideal é a do seu monitor: uma menor fica borrada porque o Windows estica.")),
        ["escala_ui"] = Gris(E("Escala de la interfaz según Windows", "Scale UI with Windows", "Escala da interface pelo Windows"),
            E("Agrandar las ventanas y letras según la escala de Windows.", "Scale windows and text with the Windows scaling setting.", "Aumentar janelas e letras conforme a escala do Windows.")),
        ["gamma"] = Gris(E("Gamma", "Gamma", "Gama"), E("Aclarar u oscurecer la imagen.", "Brighten or darken the image.", "Clarear ou escurecer a imagem.")),
        ["dist_personajes"] = Gris(E("Distancia de personajes", "Character distance", "Distância dos personagens"),
            E("Hasta dónde se ven los demás personajes, como en el Lineage original. Va a ser igual para todos (regla de PvP).",
              "How far other characters are drawn, like the original game. It will be the same for everyone (PvP rule).",
              "Até onde os outros personagens aparecem, como no jogo original. Vai ser igual para todos (regra de PvP).")),
        ["limite_personajes"] = Gris(E("Límite de personajes", "Character limit", "Limite de personagens"),
            E("Cuántos personajes se dibujan a la vez en lugares llenos.", "How many characters are drawn at once in crowded places.", "Quantos personagens são desenhados ao mesmo tempo em lugares cheios.")),

        ["fps_minimo"] = W(E("FPS mínimo", "Minimum FPS", "FPS mínimo"),
            E("Lo mismo que la tecla P adentro del juego: pone TODO el video en Baja de golpe y se acuerda de lo que tenías. Al sacarlo vuelve lo de antes.",
              "Same as the P key in game: puts ALL video settings on Low at once and remembers what you had. Turning it off brings them back.",
              "O mesmo que a tecla P dentro do jogo: coloca TODO o vídeo em Baixa de uma vez e lembra o que você tinha. Ao tirar, volta o de antes."),
            E("Igual que Baja (ver Calidad general): MEDIDO 123 FPS en Gludin contra 32 en Épica.",
              "Same as Low (see Overall quality): MEASURED 123 FPS in Gludin vs 32 on Epic.",
              "Igual à Baixa (ver Qualidade geral): MEDIDO 123 FPS em Gludin contra 32 na Épica."),
            E("Igual que Baja. Mientras está marcado, las partes del gráfico quedan bloqueadas.",
              "Same as Low. While it's on, the graphics parts are locked.",
              "Igual à Baixa. Enquanto marcado, as partes do gráfico ficam bloqueadas.")),
        ["texturas"] = W(E("Texturas", "Textures", "Texturas"),
            E("La calidad de las imágenes que cubren el suelo, las paredes, las armas y la ropa, y cuánta memoria de video se les da.",
              "The quality of the images covering ground, walls, weapons and clothes, and how much video memory they get.",
              "A qualidade das imagens que cobrem chão, paredes, armas e roupas, e quanta memória de vídeo elas recebem."),
            Mas(E("Impacto estimado en FPS: bajo si la placa tiene memoria de sobra. Lo que cambia es la MEMORIA DE VIDEO: con placas de 4 GB o menos conviene Media o Baja, si no aparecen tirones.",
                  "Estimated FPS impact: low if the GPU has memory to spare. What changes is VIDEO MEMORY: with 4 GB or less, use Medium or Low or you'll get stutters.",
                  "Impacto estimado no FPS: baixo se a placa tem memória de sobra. O que muda é a MEMÓRIA DE VÍDEO: com 4 GB ou menos use Média ou Baixa, senão aparecem travadas."),
                SinMedir),
            E("Más bajo = suelo y paredes más borrosos de cerca. Los personajes y NPC mantienen sus texturas en todos los niveles.",
              "Lower = blurrier ground and walls up close. Characters and NPCs keep their textures at every level.",
              "Mais baixo = chão e paredes mais borrados de perto. Personagens e NPCs mantêm as texturas em todos os níveis.")),
        ["efectos"] = W(E("Efectos", "Effects", "Efeitos"),
            E("Calidad de las partículas y efectos (fuego, humo, magias, chispas) y de los materiales.",
              "Quality of particles and effects (fire, smoke, spells, sparks) and of materials.",
              "Qualidade das partículas e efeitos (fogo, fumaça, magias, faíscas) e dos materiais."),
            Mas(E("Impacto estimado: medio; pesa más en peleas con muchas magias.",
                  "Estimated impact: medium; heavier in fights with many spells.",
                  "Impacto estimado: médio; pesa mais em lutas com muitas magias."),
                SinMedir),
            Mas(E("Más bajo = efectos más simples y menos partículas.",
                  "Lower = simpler effects and fewer particles.",
                  "Mais baixo = efeitos mais simples e menos partículas."),
                PvP)),
        ["distancia"] = W(E("Distancia", "View distance", "Distância"),
            E("Hasta dónde se dibujan con detalle los objetos del mapa y cuándo pasan a su versión simple.",
              "How far map objects are drawn in detail and when they switch to their simple version.",
              "Até onde os objetos do mapa são desenhados com detalhe e quando passam para a versão simples."),
            Mas(E("Impacto estimado: medio, sobre todo en el procesador.",
                  "Estimated impact: medium, mostly on the CPU.",
                  "Impacto estimado: médio, principalmente no processador."),
                SinMedir),
            Mas(E("Más bajo = los objetos lejanos cambian antes a su versión simple.",
                  "Lower = distant objects switch to their simple version sooner.",
                  "Mais baixo = objetos distantes mudam antes para a versão simples."),
                PvP)),
        ["resplandor"] = Gris(E("Resplandor", "Glow", "Brilho"),
            E("El brillo que rodea a las luces fuertes, por separado.", "The glow around bright lights, as its own setting.", "O brilho em volta das luzes fortes, separado.")),
        ["sombras"] = W(E("Sombras", "Shadows", "Sombras"),
            E("Calidad y distancia de las sombras del sol y de las luces.",
              "Quality and distance of sun and light shadows.",
              "Qualidade e distância das sombras do sol e das luzes."),
            Mas(E("Impacto estimado: alto (de lo que más cuesta en la placa).",
                  "Estimated impact: high (one of the most expensive on the GPU).",
                  "Impacto estimado: alto (das coisas que mais pesam na placa)."),
                SinMedir),
            E("Más bajo = sombras más borrosas o serruchadas y que llegan menos lejos. Nunca quedan apagadas del todo.",
              "Lower = blurrier or jagged shadows that reach less far. They never turn off completely.",
              "Mais baixo = sombras mais borradas ou serrilhadas e que vão menos longe. Nunca desligam totalmente.")),
        ["vegetacion"] = W(E("Vegetación", "Foliage", "Vegetação"),
            E("Las plantas y matas del mapa. Está fija por la regla de PvP (igual que en el juego, donde aparece en gris): solo se mueve con la Calidad general.",
              "Map plants and bushes. It's locked by the PvP rule (greyed out in the game too): it only follows Overall quality.",
              "Plantas e arbustos do mapa. É fixa pela regra de PvP (em cinza no jogo também): só segue a Qualidade geral."),
            Mas(E("—", "—", "—"), SinMedir),
            E("La vegetación que puede esconder a un jugador es la misma en todos los niveles.",
              "Foliage that can hide a player is the same at every level.",
              "A vegetação que pode esconder um jogador é a mesma em todos os níveis.")),
        ["pasto3d"] = W(E("Pasto 3D", "3D grass", "Grama 3D"),
            E("El pasto nuevo de Renravo: plantas en 3D que se mueven con el viento, encima del suelo.",
              "Renravo's new grass: 3D plants that sway in the wind, on top of the ground.",
              "A grama nova do Renravo: plantas em 3D que balançam com o vento, sobre o chão."),
            Mas(E("Impacto estimado: alto en el campo, nada en ciudades y mazmorras. Es lo primero que conviene sacar si el campo anda lento.",
                  "Estimated impact: high in open fields, none in cities and dungeons. It's the first thing to turn off if fields run slow.",
                  "Impacto estimado: alto no campo, nenhum em cidades e masmorras. É a primeira coisa a desligar se o campo ficar lento."),
                SinMedir),
            E("Sin él el suelo se ve plano (la alfombra pintada del mapa) y no hay plantas moviéndose.",
              "Without it the ground looks flat (the map's painted carpet) and no plants move.",
              "Sem ela o chão fica plano (o tapete pintado do mapa) e nenhuma planta se mexe.")),
        ["densidad_pasto"] = W(E("Densidad del pasto", "Grass density", "Densidade da grama"),
            E("Cuánto pasto 3D sale: 100 %, 75 %, 50 % o 25 %.", "How much 3D grass appears: 100 %, 75 %, 50 % or 25 %.", "Quanta grama 3D aparece: 100 %, 75 %, 50 % ou 25 %."),
            Mas(E("Aproximado: menos pasto = menos trabajo, casi en proporción, solo en el campo.",
                  "Approximate: less grass = less work, roughly in proportion, only in fields.",
                  "Aproximado: menos grama = menos trabalho, quase na proporção, só no campo."),
                SinMedir),
            E("Menos densidad = pasto más ralo: se ve más el suelo.", "Lower = sparser grass: more ground shows.", "Menos densidade = grama mais rala: aparece mais o chão.")),
        ["suavizado"] = W(E("Suavizado", "Anti-aliasing", "Suavização"),
            E("Saca los bordes serruchados. Renravo usa el suavizado temporal (TSR) en todos los niveles; cuanto más bajo, más barato.",
              "Removes jagged edges. Renravo uses temporal anti-aliasing (TSR) at every level; lower is cheaper.",
              "Tira as bordas serrilhadas. O Renravo usa a suavização temporal (TSR) em todos os níveis; quanto mais baixo, mais barato."),
            Mas(E("Impacto estimado: bajo a medio.", "Estimated impact: low to medium.", "Impacto estimado: baixo a médio."),
                SinMedir),
            E("Más bajo = más titileo en los bordes del pelo, rejas y pasto.", "Lower = more shimmering on hair edges, fences and grass.", "Mais baixo = mais cintilação nas bordas do cabelo, grades e grama.")),
        ["profundidad"] = Gris(E("Profundidad de campo", "Depth of field", "Profundidade de campo"),
            E("Desenfocar lo lejano como una cámara de fotos.", "Blur distant things like a photo camera.", "Desfocar o que está longe como uma câmera.")),
        ["sombreadores"] = W(E("Sombreadores", "Shaders", "Shaders"),
            E("Cómo se calcula la luz sobre cada material: brillo, relieve, metal.",
              "How light is computed on each material: shine, bumps, metal.",
              "Como a luz é calculada em cada material: brilho, relevo, metal."),
            Mas(E("Impacto estimado: medio.", "Estimated impact: medium.", "Impacto estimado: médio."), SinMedir),
            E("Más bajo = materiales más simples, menos brillo y relieve en pisos y paredes.",
              "Lower = simpler materials, less shine and bumps on floors and walls.",
              "Mais baixo = materiais mais simples, menos brilho e relevo em pisos e paredes.")),
        ["iluminacion"] = W(E("Iluminación global", "Global illumination", "Iluminação global"),
            E("La sombra de contacto (rincones y cosas apoyadas) y la luz del cielo. Lumen (la luz que rebota en tiempo real) está apagado en Renravo hasta que quede bien: este nivel no lo prende.",
              "Contact shadows (corners, objects on the floor) and sky light. Lumen (real-time bounced light) is off in Renravo until it's right: this level doesn't turn it on.",
              "A sombra de contato (cantos e objetos apoiados) e a luz do céu. O Lumen (luz que rebate em tempo real) está desligado no Renravo até ficar bom: este nível não liga."),
            Mas(E("Impacto estimado: medio.", "Estimated impact: medium.", "Impacto estimado: médio."), SinMedir),
            E("Más bajo = rincones con menos sombra; todo un poco más plano.", "Lower = less shadow in corners; everything a bit flatter.", "Mais baixo = cantos com menos sombra; tudo um pouco mais plano.")),
        ["reflejos"] = W(E("Reflejos", "Reflections", "Reflexos"),
            E("Los reflejos en agua, metal y pisos.", "Reflections on water, metal and floors.", "Os reflexos em água, metal e pisos."),
            Mas(E("Impacto estimado: medio.", "Estimated impact: medium.", "Impacto estimado: médio."), SinMedir),
            E("Baja = sin reflejos de pantalla: el agua y el metal reflejan menos.",
              "Low = no screen-space reflections: water and metal reflect less.",
              "Baixa = sem reflexos de tela: água e metal refletem menos.")),
        ["postproceso"] = W(E("Post-proceso", "Post-processing", "Pós-processamento"),
            E("Los retoques finales de la imagen: resplandor, rayos de sol, niebla, desenfoque y color.",
              "The final image touches: glow, sun rays, fog, blur and color.",
              "Os retoques finais da imagem: brilho, raios de sol, névoa, desfoque e cor."),
            Mas(E("Impacto estimado: medio.", "Estimated impact: medium.", "Impacto estimado: médio."), SinMedir),
            E("Más bajo = menos resplandor alrededor de las luces y menos rayos de sol. El brillo general se mantiene parecido en todos los niveles.",
              "Lower = less glow around lights and fewer sun rays. Overall brightness stays similar at every level.",
              "Mais baixo = menos brilho em volta das luzes e menos raios de sol. O brilho geral fica parecido em todos os níveis.")),

        ["resol_interna"] = W(E("Resolución interna", "Internal resolution", "Resolução interna"),
            E("El juego dibuja el mundo a menos resolución y lo agranda a tu pantalla. La interfaz y las letras quedan nítidas. Automática = la del nivel (Baja usa 85 %).",
              "The game renders the world at a lower resolution and upscales it to your screen. UI and text stay sharp. Automatic = the level's own (Low uses 85 %).",
              "O jogo desenha o mundo em resolução menor e amplia para a sua tela. Interface e letras ficam nítidas. Automática = a do nível (Baixa usa 85 %)."),
            E("Aproximado: al 70 % se dibuja la mitad de los puntos; ayuda mucho cuando la placa es la que frena (campo, mazmorras). En ciudades llenas frena el procesador y casi no cambia (MEDIDO: en Giran con 300 personajes el procesador tarda 40 ms por cuadro).",
              "Approximate: at 70 % half the pixels are drawn; it helps a lot when the GPU is the limit (fields, dungeons). In crowded cities the CPU is the limit and it barely changes (MEASURED: in Giran with 300 characters the CPU takes 40 ms per frame).",
              "Aproximado: a 70 % desenha metade dos pontos; ajuda muito quando a placa é o limite (campo, masmorras). Em cidades cheias o limite é o processador e quase não muda (MEDIDO: em Giran com 300 personagens o processador leva 40 ms por quadro)."),
            E("Más bajo = el mundo un poco más borroso, sobre todo a lo lejos y en el pelo. 85 % casi no se nota; 50 % sí.",
              "Lower = the world a bit blurrier, especially far away and on hair. 85 % is barely noticeable; 50 % is.",
              "Mais baixo = o mundo um pouco mais borrado, principalmente longe e no cabelo. 85 % quase não se nota; 50 % sim.")),
        ["limite_fps"] = W(E("Límite de FPS", "FPS limit", "Limite de FPS"),
            E("Pone un tope a los cuadros por segundo. De fábrica: sin límite.",
              "Caps the frames per second. Default: unlimited.",
              "Coloca um teto nos quadros por segundo. Padrão: sem limite."),
            E("No da FPS: los limita. Sirve para que la placa trabaje menos, haga menos ruido y caliente menos, y para que el juego se sienta parejo (mejor 60 fijos que saltar entre 50 y 90).",
              "It doesn't add FPS: it limits them. It makes the GPU work less, run quieter and cooler, and feel steadier (a steady 60 beats jumping between 50 and 90).",
              "Não dá FPS: limita. Serve para a placa trabalhar menos, fazer menos barulho e esquentar menos, e para o jogo ficar mais estável (melhor 60 fixos que pular entre 50 e 90)."),
            E("Nada cambia en la imagen.", "Nothing changes in the image.", "Nada muda na imagem.")),
        ["vsync"] = W(E("Sincronía vertical", "Vertical sync", "Sincronia vertical"),
            E("Espera al monitor antes de mostrar cada cuadro. De fábrica: apagada.",
              "Waits for the monitor before showing each frame. Default: off.",
              "Espera o monitor antes de mostrar cada quadro. Padrão: desligada."),
            E("Puede bajar los FPS al ritmo del monitor (60 Hz → 60 FPS como máximo, o 30 si no llega) y suma un poco de retraso al mouse.",
              "It can drop FPS to the monitor's pace (60 Hz → at most 60 FPS, or 30 if it can't keep up) and adds a little mouse lag.",
              "Pode baixar o FPS ao ritmo do monitor (60 Hz → no máximo 60 FPS, ou 30 se não alcançar) e soma um pouco de atraso no mouse."),
            E("Sin ella puede aparecer un corte horizontal en la imagen al girar rápido la cámara.",
              "Without it you may see a horizontal tear when turning the camera fast.",
              "Sem ela pode aparecer um corte horizontal na imagem ao girar a câmera rápido.")),
        ["mostrar_fps"] = W(E("Mostrar FPS", "Show FPS", "Mostrar FPS"),
            E("Muestra los cuadros por segundo en una esquina apenas entrás. El juego no guarda esta casilla (se apaga al cerrar), así que la pone el launcher cada vez que abre el juego.",
              "Shows frames per second in a corner as soon as you enter. The game doesn't save this box (it resets on close), so the launcher turns it on every time it opens the game.",
              "Mostra os quadros por segundo num canto assim que você entra. O jogo não salva esta caixa (desliga ao fechar), então o launcher liga toda vez que abre o jogo."),
            FpsNada,
            E("Un número chico en la pantalla.", "A small number on screen.", "Um número pequeno na tela.")),

        ["efecto_armas"] = W(E("Efecto armas", "Weapon effects", "Efeito armas"),
            E("El metal real y los efectos de material de armas y escudos.", "Real metal and material effects on weapons and shields.", "O metal real e os efeitos de material de armas e escudos."),
            Mas(E("Impacto estimado: bajo; algo más con muchos jugadores en pantalla.", "Estimated impact: low; a bit more with many players on screen.", "Impacto estimado: baixo; um pouco mais com muitos jogadores na tela."), SinMedir),
            E("Apagado = armas y escudos como el original, sin el metal nuevo.", "Off = weapons and shields like the original, without the new metal.", "Desligado = armas e escudos como o original, sem o metal novo.")),
        ["efecto_ropa"] = W(E("Efecto ropa", "Armor effects", "Efeito roupa"),
            E("El metal, la tela y el cuero nuevos de los sets y la ropa.", "The new metal, cloth and leather on sets and clothes.", "O metal, o tecido e o couro novos dos sets e roupas."),
            Mas(E("Impacto estimado: bajo; algo más con muchos jugadores en pantalla.", "Estimated impact: low; a bit more with many players on screen.", "Impacto estimado: baixo; um pouco mais com muitos jogadores na tela."), SinMedir),
            E("Apagado = la ropa como el original, sin separar metal, tela y piel.", "Off = clothes like the original, without separate metal, cloth and skin.", "Desligado = a roupa como o original, sem separar metal, tecido e pele.")),
        ["desenfoque"] = W(E("Desenfoque de movimiento", "Motion blur", "Desfoque de movimento"),
            E("Desenfoca un poco la imagen al girar la cámara rápido, como el ojo o una cámara de cine. De fábrica: prendido (apagado en Baja).", "Blurs the image a little when turning the camera fast, like the eye or a film camera. Default: on (off on Low).", "Desfoca um pouco a imagem ao girar a câmera rápido, como o olho ou uma câmera de cinema. Padrão: ligado (desligado na Baixa)."),
            Mas(E("Impacto estimado: bajo.", "Estimated impact: low.", "Impacto estimado: baixo."), SinMedir),
            E("Apagado = la imagen queda nítida al girar. Es gusto personal.", "Off = the image stays sharp when turning. Personal taste.", "Desligado = a imagem fica nítida ao girar. É gosto pessoal.")),
        ["desenfoque_int"] = W(E("Intensidad del desenfoque", "Motion blur strength", "Intensidade do desfoque"),
            E("Cuánto desenfoca (solo con el desenfoque prendido).", "How much it blurs (only with motion blur on).", "Quanto desfoca (só com o desfoque ligado)."),
            FpsNada,
            E("Más alto = más borroso al girar.", "Higher = blurrier when turning.", "Mais alto = mais borrado ao girar.")),

        ["vol_efectos"] = W(E("Vol. efectos", "Effects volume", "Vol. efeitos"),
            E("El volumen general del juego: golpes, magias, ambiente, pasos... (los de \"Avanzado\" se multiplican por este).", "The game's main volume: hits, spells, ambience, footsteps... (the \"Advanced\" ones are multiplied by this).", "O volume geral do jogo: golpes, magias, ambiente, passos... (os do \"Avançado\" multiplicam por este)."),
            FpsAudio, VeAudio),
        ["silenciar"] = W(E("Silenciar todo", "Mute all", "Silenciar tudo"),
            E("Apaga todo el sonido del juego.", "Turns off all game sound.", "Desliga todo o som do jogo."),
            FpsAudio, VeAudio),
        ["vol_musica"] = W(E("Vol. música", "Music volume", "Vol. música"),
            E("La música de los pueblos y las zonas. De fábrica 60 %.", "Town and zone music. Default 60 %.", "A música das cidades e zonas. Padrão 60 %."),
            FpsAudio, VeAudio),
        ["voz_sistema"] = W(E("Voz del sistema", "System voice", "Voz do sistema"),
            E("Los avisos hablados del sistema. De fábrica 60 %.", "Spoken system notices. Default 60 %.", "Os avisos falados do sistema. Padrão 60 %."),
            FpsAudio, VeAudio),
        ["voz_tutorial"] = W(E("Voz del tutorial", "Tutorial voice", "Voz do tutorial"),
            E("Las voces del tutorial. De fábrica en 0 (apagadas).", "Tutorial voices. Default 0 (off).", "As vozes do tutorial. Padrão 0 (desligadas)."),
            FpsAudio, VeAudio),
        ["voz_npc"] = Gris(E("Voz de los NPC", "NPC voices", "Voz dos NPCs"),
            E("El volumen de las voces de los NPC, por separado.", "NPC voice volume, on its own.", "O volume das vozes dos NPCs, separado.")),
        ["av_GeneralVolume"] = W(E("General", "Master", "Geral"),
            E("Encima de todo: música, voces y efectos. Silenciar todo lo pone en 0.", "Above everything: music, voices and effects. Mute all sets it to 0.", "Acima de tudo: música, vozes e efeitos. Silenciar tudo coloca em 0."),
            FpsAudio, VeAudio),
        ["av_AmbientMasterVolume"] = W(E("Ambiente (todo)", "Ambience (all)", "Ambiente (tudo)"),
            E("Sube o baja de una vez los seis de ambiente: zona, animales, viento, agua, fuego y lluvia.", "Raises or lowers the six ambience ones at once: zone, animals, wind, water, fire and rain.", "Sobe ou baixa de uma vez os seis de ambiente: zona, animais, vento, água, fogo e chuva."),
            FpsAudio, VeAudio),
        ["av_AmbientVolume"] = W(E("Ambiente de zona", "Zone ambience", "Ambiente da zona"),
            E("Los sonidos del mapa que no son viento, agua, fuego, lluvia ni animales (campanas, goteras, barcos, ecos).", "Map sounds that aren't wind, water, fire, rain or animals (bells, drips, ships, echoes).", "Sons do mapa que não são vento, água, fogo, chuva nem animais (sinos, goteiras, barcos, ecos)."),
            FpsAudio, VeAudio),
        ["av_AnimalVolume"] = W(E("Animales", "Animals", "Animais"),
            E("Aves, insectos, grillos, ranas, lobos y demás animales del ambiente.", "Birds, insects, crickets, frogs, wolves and other ambient animals.", "Aves, insetos, grilos, rãs, lobos e outros animais do ambiente."),
            FpsAudio, VeAudio),
        ["av_WindVolume"] = W(E("Viento", "Wind", "Vento"),
            E("El viento del ambiente del mapa.", "The map's ambient wind.", "O vento do ambiente do mapa."),
            FpsAudio, VeAudio),
        ["av_WaterVolume"] = W(E("Agua", "Water", "Água"),
            E("Arroyos, cascadas, lagos, olas y el chapoteo al nadar.", "Streams, waterfalls, lakes, waves and splashing when swimming.", "Riachos, cachoeiras, lagos, ondas e o barulho ao nadar."),
            FpsAudio, VeAudio),
        ["av_FireVolume"] = W(E("Fuego", "Fire", "Fogo"),
            E("Llamas, antorchas, fogatas y lava.", "Flames, torches, campfires and lava.", "Chamas, tochas, fogueiras e lava."),
            FpsAudio, VeAudio),
        ["av_RainVolume"] = W(E("Lluvia", "Rain", "Chuva"),
            E("La lluvia del clima y los truenos.", "Weather rain and thunder.", "A chuva do clima e os trovões."),
            FpsAudio, VeAudio),
        ["av_SkillVolume"] = W(E("Skills", "Skills", "Skills"),
            E("El casteo, el disparo y la explosión de skills y magias.", "Casting, firing and impact of skills and spells.", "O cast, o disparo e a explosão de skills e magias."),
            FpsAudio, VeAudio),
        ["av_CombatVolume"] = W(E("Combate", "Combat", "Combate"),
            E("Los golpes: arma, puño, escudo, crítico, soulshot.", "Hits: weapon, fist, shield, critical, soulshot.", "Os golpes: arma, soco, escudo, crítico, soulshot."),
            FpsAudio, VeAudio),
        ["av_MonsterVolume"] = W(E("Monstruos", "Monsters", "Monstros"),
            E("Gritos, ataques, quejidos y muerte de monstruos y NPC.", "Monster and NPC shouts, attacks, groans and deaths.", "Gritos, ataques, gemidos e morte de monstros e NPCs."),
            FpsAudio, VeAudio),
        ["av_CharVoiceVolume"] = W(E("Personajes", "Characters", "Personagens"),
            E("Las voces de los jugadores: grito de ataque, quejido, casteo, muerte.", "Player voices: attack shout, groan, casting, death.", "As vozes dos jogadores: grito de ataque, gemido, cast, morte."),
            FpsAudio, VeAudio),
        ["av_StepVolume"] = W(E("Pasos", "Footsteps", "Passos"),
            E("Los pasos al caminar y correr.", "Footsteps when walking and running.", "Os passos ao andar e correr."),
            FpsAudio, VeAudio),
        ["av_ItemVolume"] = W(E("Objetos", "Items", "Objetos"),
            E("Equipar un item y soltarlo al piso.", "Equipping an item and dropping it.", "Equipar um item e largar no chão."),
            FpsAudio, VeAudio),
        ["av_UiVolume"] = W(E("Interfaz", "Interface", "Interface"),
            E("Clics, abrir y cerrar ventanas, agarrar items, el refinado.", "Clicks, opening and closing windows, picking items, refining.", "Cliques, abrir e fechar janelas, pegar itens, o refino."),
            FpsAudio, VeAudio),
        ["av_AlertVolume"] = W(E("Alertas", "Alerts", "Alertas"),
            E("Los avisos del sistema (no se puede, falta, falló...) y los sonidos de misiones.", "System notices (can't do that, missing, failed...) and quest sounds.", "Os avisos do sistema (não pode, falta, falhou...) e os sons de missões."),
            FpsAudio, VeAudio),

        ["idioma"] = W(E("Idioma", "Language", "Idioma"),
            E("El idioma del juego y de este launcher: castellano, inglés o portugués. Lo que todavía no está traducido queda en inglés.", "The language of the game and this launcher: Spanish, English or Portuguese. Anything not translated yet stays in English.", "O idioma do jogo e deste launcher: espanhol, inglês ou português. O que ainda não está traduzido fica em inglês."),
            FpsNada, E("Los textos.", "The texts.", "Os textos.")),
        ["sin_consejos"] = W(E("Sin consejos", "No tips", "Sem dicas"),
            E("No mostrar los consejos en la pantalla de carga.", "Don't show tips on the loading screen.", "Não mostrar as dicas na tela de carregamento."),
            FpsNada, E("La pantalla de carga sin el consejo.", "Loading screen without the tip.", "A tela de carregamento sem a dica.")),
        ["ocultar_capa"] = W(E("Ocultar la capa", "Hide cloak", "Ocultar a capa"),
            E("Esconde la capa de tu personaje.", "Hides your character's cloak.", "Esconde a capa do seu personagem."),
            FpsNada, E("Tu personaje sin capa.", "Your character without the cloak.", "Seu personagem sem capa.")),
        ["cursor"] = W(E("Cursor gráfico", "Graphic cursor", "Cursor gráfico"),
            E("El puntero dibujado de Renravo en vez de la flecha de Windows.", "Renravo's drawn pointer instead of the Windows arrow.", "O ponteiro desenhado do Renravo em vez da seta do Windows."),
            FpsNada, E("La forma del puntero.", "The pointer's look.", "O formato do ponteiro.")),
        ["transparente"] = W(E("Transparente", "Transparent windows", "Janelas transparentes"),
            E("Las ventanas que no están al frente se ven medio transparentes.", "Windows that aren't in front look half transparent.", "As janelas que não estão na frente ficam meio transparentes."),
            FpsNada, E("Las ventanas de atrás, más claras.", "Background windows, see-through.", "As janelas de trás, mais claras.")),
        ["flecha3d"] = W(E("Flecha 3D", "3D arrow", "Seta 3D"),
            E("La flecha arriba de tu personaje que apunta al destino de la misión.", "The arrow above your character pointing to the quest target.", "A seta acima do seu personagem que aponta para o destino da missão."),
            FpsNada, E("La flecha de misión.", "The quest arrow.", "A seta da missão.")),
        ["camara"] = W(E("Cámara que sigue", "Follow camera", "Câmera que segue"),
            E("La cámara gira sola detrás de tu personaje al caminar. De fábrica apagada.", "The camera turns behind your character by itself when walking. Default: off.", "A câmera gira sozinha atrás do seu personagem ao andar. Padrão: desligada."),
            FpsNada, E("Cómo se mueve la cámara.", "How the camera moves.", "Como a câmera se mexe.")),

        ["nombre_mio"] = W(E("Nombre: el tuyo", "Name: yours", "Nome: o seu"),
            E("Mostrar el nombre de tu personaje.", "Show your character's name.", "Mostrar o nome do seu personagem."),
            FpsNada, E("Los nombres sobre las cabezas.", "Names above heads.", "Os nomes sobre as cabeças.")),
        ["nombre_npc"] = W(E("Nombre: monstruos", "Name: monsters", "Nome: monstros"),
            E("Mostrar el nombre de los monstruos (los NPC que no se atacan siempre lo muestran).", "Show monster names (non-attackable NPCs always show it).", "Mostrar o nome dos monstros (NPCs que não se atacam sempre mostram)."),
            FpsNada, E("Los nombres sobre las cabezas.", "Names above heads.", "Os nomes sobre as cabeças.")),
        ["nombre_otros"] = W(E("Nombre: otros PJ", "Name: other players", "Nome: outros PJ"),
            E("Mostrar el nombre de los demás jugadores. Prende y apaga Clan, Party y General.", "Show other players' names. Turns Clan, Party and General on and off.", "Mostrar o nome dos outros jogadores. Liga e desliga Clã, Party e Geral."),
            FpsNada, E("Los nombres sobre las cabezas.", "Names above heads.", "Os nomes sobre as cabeças.")),
        ["nombre_clan"] = W(E("Nombre: clan", "Name: clan", "Nome: clã"),
            E("Los de tu clan.", "Your clan members.", "Os do seu clã."),
            FpsNada, E("Los nombres sobre las cabezas.", "Names above heads.", "Os nomes sobre as cabeças.")),
        ["nombre_party"] = W(E("Nombre: party", "Name: party", "Nome: party"),
            E("Los de tu party.", "Your party members.", "Os da sua party."),
            FpsNada, E("Los nombres sobre las cabezas.", "Names above heads.", "Os nomes sobre as cabeças.")),
        ["nombre_general"] = W(E("Nombre: general", "Name: everyone else", "Nome: geral"),
            E("Los demás jugadores que no son de tu clan ni de tu party.", "Other players not in your clan or party.", "Os outros jogadores que não são do seu clã nem da sua party."),
            FpsNada, E("Los nombres sobre las cabezas.", "Names above heads.", "Os nomes sobre as cabeças.")),

        ["directx"] = W(E("DirectX", "DirectX", "DirectX"),
            E("La forma en que el juego le habla a la placa de video. Automático elige solo, con la misma regla que el juego: DirectX 11 en las AMD viejas (RX 400/500, Vega) o si DirectX 12 ya falló en tu placa; DirectX 12 en el resto. Vale la próxima vez que abrís el juego. Si elegís 12 y tu placa no puede, el juego pasa solo a 11 (no se cierra).",
              "How the game talks to your GPU. Automatic chooses by itself, with the same rule as the game: DirectX 11 on older AMD (RX 400/500, Vega) or if DirectX 12 already failed on your GPU; DirectX 12 otherwise. Applies next time you open the game. If you pick 12 and your GPU can't do it, the game falls back to 11 by itself (it doesn't close).",
              "A forma como o jogo conversa com a placa de vídeo. Automático escolhe sozinho, com a mesma regra do jogo: DirectX 11 nas AMD antigas (RX 400/500, Vega) ou se o DirectX 12 já falhou na sua placa; DirectX 12 no resto. Vale na próxima vez que abrir o jogo. Se escolher 12 e a placa não puder, o jogo passa sozinho para 11 (não fecha)."),
            E("MEDIDO en Baja (GTX 1660 Ti): Gludin 123 FPS con DirectX 12 y 114 con 11; Crow Village 54 contra 63; catacumba 65 contra 71; Giran con 300 personajes 25 contra 23. DirectX 11 usa 1,3 a 1,6 GB menos de RAM y 0,4 GB menos de memoria de video.",
              "MEASURED on Low (GTX 1660 Ti): Gludin 123 FPS with DirectX 12 and 114 with 11; Crow Village 54 vs 63; catacomb 65 vs 71; Giran with 300 characters 25 vs 23. DirectX 11 uses 1.3 to 1.6 GB less RAM and 0.4 GB less video memory.",
              "MEDIDO na Baixa (GTX 1660 Ti): Gludin 123 FPS com DirectX 12 e 114 com 11; Crow Village 54 contra 63; catacumba 65 contra 71; Giran com 300 personagens 25 contra 23. O DirectX 11 usa 1,3 a 1,6 GB menos de RAM e 0,4 GB menos de memória de vídeo."),
            E("Baja con DirectX 11 se ve igual que con 12 (comparado con fotos). En niveles altos DirectX 11 no tiene las sombras virtuales: la luz y las sombras pueden verse un poco distintas (sin comparar con fotos).",
              "Low on DirectX 11 looks the same as on 12 (compared with screenshots). At higher levels DirectX 11 lacks virtual shadows: light and shadows may look a bit different (not compared with screenshots).",
              "Baixa com DirectX 11 fica igual à 12 (comparado com fotos). Nos níveis altos o DirectX 11 não tem as sombras virtuais: a luz e as sombras podem ficar um pouco diferentes (sem comparar com fotos)."),
            E("Automático: cualquier placa. Ver la tabla de abajo.", "Automatic: any GPU. See the table below.", "Automático: qualquer placa. Veja a tabela abaixo.")),
        ["dx12"] = W(E("DirectX 12", "DirectX 12", "DirectX 12"),
            E("El modo principal de Renravo: todas las funciones del motor (sombras virtuales, todo lo nuevo).", "Renravo's main mode: every engine feature (virtual shadows, all the new stuff).", "O modo principal do Renravo: todas as funções do motor (sombras virtuais, tudo o que é novo)."),
            E("MEDIDO en una GTX 1660 Ti: un poco más de FPS que DirectX 11 en Gludin (123 contra 114 en Baja), un poco menos en Crow Village y la catacumba. Usa más memoria.", "MEASURED on a GTX 1660 Ti: a bit more FPS than DirectX 11 in Gludin (123 vs 114 on Low), a bit less in Crow Village and the catacomb. Uses more memory.", "MEDIDO numa GTX 1660 Ti: um pouco mais de FPS que o DirectX 11 em Gludin (123 contra 114 na Baixa), um pouco menos em Crow Village e na catacumba. Usa mais memória."),
            E("Todo como lo pensamos: es el modo con el que se arma y se prueba Renravo.", "Everything as intended: it's the mode Renravo is built and tested with.", "Tudo como pensado: é o modo com que o Renravo é feito e testado."),
            E("NVIDIA GTX 1600 y RTX (20, 30, 40, 50) · AMD RX 5000 en adelante · Intel Arc.", "NVIDIA GTX 1600 and RTX (20, 30, 40, 50) · AMD RX 5000 and newer · Intel Arc.", "NVIDIA GTX 1600 e RTX (20, 30, 40, 50) · AMD RX 5000 em diante · Intel Arc.")),
        ["dx11"] = W(E("DirectX 11", "DirectX 11", "DirectX 11"),
            E("El modo compatible: anda en más placas y usa menos memoria.", "The compatible mode: works on more GPUs and uses less memory.", "O modo compatível: funciona em mais placas e usa menos memória."),
            E("MEDIDO en Baja: FPS parecidos a DirectX 12, con 1,3 a 1,6 GB menos de RAM y 0,4 GB menos de video. Es lo que más ayuda en PCs con 8 GB de RAM o video integrado.", "MEASURED on Low: FPS similar to DirectX 12, with 1.3 to 1.6 GB less RAM and 0.4 GB less video memory. It's the biggest help on PCs with 8 GB RAM or integrated graphics.", "MEDIDO na Baixa: FPS parecido com o DirectX 12, com 1,3 a 1,6 GB menos de RAM e 0,4 GB menos de vídeo. É o que mais ajuda em PCs com 8 GB de RAM ou vídeo integrado."),
            E("En Baja, igual. En niveles altos no hay sombras virtuales: la luz y las sombras pueden verse un poco distintas.", "On Low, the same. At higher levels there are no virtual shadows: light and shadows may look a bit different.", "Na Baixa, igual. Nos níveis altos não há sombras virtuais: a luz e as sombras podem ficar um pouco diferentes."),
            E("NVIDIA GTX 900 y 1000 · AMD RX 400, 500 y 600 (y Vega) · video integrado Intel (UHD, Iris Xe) y AMD · PCs con 8 GB de RAM.", "NVIDIA GTX 900 and 1000 · AMD RX 400, 500 and 600 (and Vega) · Intel (UHD, Iris Xe) and AMD integrated graphics · PCs with 8 GB RAM.", "NVIDIA GTX 900 e 1000 · AMD RX 400, 500 e 600 (e Vega) · vídeo integrado Intel (UHD, Iris Xe) e AMD · PCs com 8 GB de RAM.")),
        ["vulkan"] = W(E("Vulkan (próximamente)", "Vulkan (coming soon)", "Vulkan (em breve)"),
            E("Otra forma de hablarle a la placa. Todavía no está: hay que preparar el juego para Vulkan (más tiempo de armado y un juego más pesado). Cuando esté, se elige acá mismo.", "Another way to talk to the GPU. Not available yet: the game has to be prepared for Vulkan (longer build and a bigger game). When it's ready, you'll pick it right here.", "Outra forma de conversar com a placa. Ainda não está: é preciso preparar o jogo para Vulkan (mais tempo de montagem e um jogo mais pesado). Quando estiver, escolhe-se aqui mesmo."),
            E("Sin medir. En Windows la diferencia suele ser chica; algunas placas AMD y viejas rinden mejor.", "Not measured. On Windows the difference is usually small; some AMD and older GPUs run better.", "Sem medir. No Windows a diferença costuma ser pequena; algumas placas AMD e antigas rendem melhor."),
            E("Sin comparar todavía.", "Not compared yet.", "Ainda sem comparar."),
            E("Algunas AMD y placas viejas en Windows; además es la base para Linux y Steam Deck.", "Some AMD and older GPUs on Windows; it's also the base for Linux and Steam Deck.", "Algumas AMD e placas antigas no Windows; também é a base para Linux e Steam Deck.")),

        ["crear_cuenta"] = W(E("Crear la cuenta", "Creating your account", "Criar a conta"),
            E("1) En la pantalla principal del launcher apretá CUENTA. 2) Escribí el nombre de la cuenta (4 a 14 letras o números), la contraseña dos veces (6 a 16 caracteres, sin espacios ni acentos) y tu email. 3) Apretá CREAR CUENTA. 4) Cuando diga \"¡Cuenta creada!\", apretá JUGAR y entrá con ese nombre y esa contraseña. La cuenta se crea al toque: no hay que esperar ningún mail.",
              "1) On the launcher's main screen press ACCOUNT. 2) Type the account name (4 to 14 letters or numbers), the password twice (6 to 16 characters, no spaces or accents) and your email. 3) Press CREATE ACCOUNT. 4) When it says \"Account created!\", press PLAY and log in with that name and password. The account is ready right away: there's no email to wait for.",
              "1) Na tela principal do launcher aperte CONTA. 2) Digite o nome da conta (4 a 14 letras ou números), a senha duas vezes (6 a 16 caracteres, sem espaços nem acentos) e o seu email. 3) Aperte CRIAR CONTA. 4) Quando aparecer \"Conta criada!\", aperte JOGAR e entre com esse nome e essa senha. A conta fica pronta na hora: não precisa esperar nenhum email."),
            E("No cambia los FPS: es tu cuenta.", "Doesn't change FPS: it's your account.", "Não muda o FPS: é a sua conta."),
            E("Reglas: UNA cuenta por PC y UNA por email (en Gmail los puntos y lo que va después de un \"+\" no cuentan: es la misma casilla). Si te equivocás muchas veces seguidas, hay que esperar unos minutos. El email se guarda (todavía no se confirma) para recuperar la contraseña más adelante. De tu PC no sale ningún dato: solo una huella cifrada, y todo viaja cifrado hasta el servidor de Renravo. Si dice \"esta PC ya tiene una cuenta\", usá la que ya creaste.",
              "Rules: ONE account per PC and ONE per email (on Gmail, dots and anything after a \"+\" don't count: it's the same inbox). After many failed tries in a row you have to wait a few minutes. The email is saved (not confirmed yet) to recover your password later. No data leaves your PC: only an encrypted fingerprint, and everything travels encrypted to the Renravo server. If it says \"this PC already has an account\", use the one you already created.",
              "Regras: UMA conta por PC e UMA por email (no Gmail os pontos e o que vem depois de um \"+\" não contam: é a mesma caixa). Depois de muitos erros seguidos é preciso esperar alguns minutos. O email fica salvo (ainda não é confirmado) para recuperar a senha mais tarde. Nenhum dado sai do seu PC: só uma impressão digital cifrada, e tudo viaja cifrado até o servidor do Renravo. Se aparecer \"este PC já tem uma conta\", use a que você já criou."),
            E("Cualquier PC con Windows 10 u 11 y conexión a internet.", "Any PC with Windows 10 or 11 and an internet connection.", "Qualquer PC com Windows 10 ou 11 e conexão à internet.")),
    };
}
