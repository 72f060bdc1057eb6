/*
 * Checks the options model against a temporary game folder: reading the three ini files, saving
 * changes back without disturbing other lines, the minimum-frame-rate lock on the quality groups,
 * and the recommended and factory presets.
 */
using Xunit;

namespace VallaTo.Tests;

// Cambian el idioma del launcher (estado global): no corren a la vez que otras que lo miren.
[Collection("idioma")]
public class OpcionesTests
{
    private const string Renravo = "lili/Saved/RenravoOpciones.ini";
    private const string Gus = "lili/Saved/Config/Windows/GameUserSettings.ini";
    private const string Ventanas = "lili/Saved/L2Ventanas.ini";

    /// <summary>
    /// Recomendacion.Calcular sees this card as RTX with 12 GB of video and 32 GB of RAM, so it
    /// would recommend Épica (3) with automatic DirectX.
    /// </summary>
    private static readonly Equipo Rtx = new()
    {
        Placa = "NVIDIA GeForce RTX 3060", VendorId = 0x10DE, DeviceId = 0x2503,
        MemoriaVideoMB = 12288, RamMB = 32768,
    };

    /// <summary>
    /// Writes every scalability group from SgDeGrupo at the same level, plus a leading comment and
    /// a key the model does not know, CosaDelMod. The tests use these to check that saving keeps
    /// what the model does not own.
    /// </summary>
    private static Carpeta Juego(string niveles = "3")
    {
        var c = new Carpeta();
        c.Escribir(Renravo, "; opciones del juego\n[L2Interfaz]\nLanguage=es\nMusicVolume=0.4\nDirectX=auto\nCosaDelMod=7\n");
        c.Escribir(Gus, "[ScalabilityGroups]\n" + string.Concat(ModeloOpciones.SgDeGrupo.Select(sg => sg + "=" + niveles + "\n"))
            + "sg.LandscapeQuality=3\n\n[/Script/Engine.GameUserSettings]\nFullscreenMode=1\nResolutionSizeX=1920\nResolutionSizeY=1080\nFrameRateLimit=0.000000\nbUseVSync=False\n");
        c.Escribir(Ventanas, "[Ventanas]\nMyName=False\n");
        return c;
    }

    [Fact]
    public void LasOpcionesSeLeenSeGuardanYSeVuelvenALeer()
    {
        using var c = Juego();
        var m = new ModeloOpciones(c.Ruta, Rtx);
        Assert.Equal(3, m["calidad"].Indice);
        Assert.Equal("40 %", m["vol_musica"].Texto);
        Assert.Equal(0, m["nombre_mio"].Indice);

        m.Elegir("calidad", 1);
        m.Elegir("vol_musica", 5);
        m.Elegir("nombre_mio", 1);
        m.Elegir("directx", DirectXRegla.DX11);
        m.Elegir("idioma", 2);
        // The finally puts the launcher language back to en even if saving throws, because
        // choosing idioma changes process-wide state that other tests read.
        try
        {
            Assert.True(m.HayCambios);
            m.Guardar();
        }
        finally { Textos.PonerIdioma("en"); }

        var renravo = c.Leer(Renravo);
        // Lines keep their place and only changed values are rewritten. Index 2 of idioma comes
        // out as pt, and music index 5 is written as 1, which reads back as 100 %.
        Assert.StartsWith("; opciones del juego\n[L2Interfaz]\nLanguage=pt\nMusicVolume=1\nDirectX=dx11\nCosaDelMod=7\n", renravo);
        Assert.Contains("[D3DRHIPreference]\nPreferredRHI=dx11\n", renravo);
        Assert.Contains("sg.TextureQuality=1\n", renravo);
        Assert.Contains("[ScalabilityGroups]\nsg.TextureQuality=1\n", c.Leer(Gus));
        Assert.Contains("PreferredRHI=dx11", c.Leer(Gus));
        Assert.Contains("MyName=True", c.Leer(Ventanas));

        // A second model built from the saved files must show the same choices and report no
        // pending changes.
        var otra = new ModeloOpciones(c.Ruta, Rtx);
        Assert.Equal(1, otra["calidad"].Indice);
        Assert.Equal("100 %", otra["vol_musica"].Texto);
        Assert.Equal(1, otra["nombre_mio"].Indice);
        Assert.Equal(DirectXRegla.DX11, otra["directx"].Indice);
        Assert.False(otra.HayCambios);
    }

    [Fact]
    public void ElMinimoDeFpsPoneTodoEnBajaYAlSacarloVuelveLoQueHabia()
    {
        using var c = Juego();
        var m = new ModeloOpciones(c.Ruta, Rtx);
        m.Elegir("texturas", 2);
        m.Elegir("fps_minimo", 1);
        Assert.All(ModeloOpciones.IdDeGrupo, id => Assert.Equal(0, m[id].Indice));
        Assert.False(m["calidad"].Habil());
        m.Guardar();
        // The levels in force before the lock are saved in group order: texturas first at 2, then
        // the other nine at 3. A later session restores them from this line.
        Assert.Contains("IsKeepMinFrameRate=True\nNivelesAntesDeMinFrame=2,3,3,3,3,3,3,3,3,3\n", c.Leer(Renravo));

        // Otra vez abierto: la casilla se saca y vuelven los niveles guardados.
        var otra = new ModeloOpciones(c.Ruta, Rtx);
        Assert.Equal(0, otra["texturas"].Indice);
        otra.Elegir("fps_minimo", 0);
        Assert.Equal(2, otra["texturas"].Indice);
        Assert.Equal(3, otra["sombras"].Indice);
        Assert.True(otra["calidad"].Habil());
    }

    [Fact]
    public void LoRecomendadoYLoDeFabricaVanALosArchivos()
    {
        using var c = Juego();
        // Recomendacion.Calcular puts this Intel UHD card in the integrated series: Baja, DirectX
        // 11, internal scale 70 % and no 3D grass. 16 GB of RAM is under 24 GB but already at
        // Baja, so the RAM limits change nothing.
        var integrada = new Equipo { Placa = "Intel(R) UHD Graphics 620", VendorId = 0x8086, DeviceId = 0x5917, RamMB = 16384 };
        var m = new ModeloOpciones(c.Ruta, integrada);
        // Con el mínimo de fps marcado, lo recomendado lo saca primero: si no, los grupos quedarían trabados.
        m.Elegir("fps_minimo", 1);
        m.UsarRecomendado();
        Assert.Equal(0, m["fps_minimo"].Indice);
        Assert.True(m["calidad"].Habil());
        m.Guardar();
        var renravo = c.Leer(Renravo);
        Assert.DoesNotContain("IsKeepMinFrameRate=True", renravo);
        Assert.Contains("DirectX=dx11", renravo);
        Assert.Contains("EscalaResolucion=70", renravo);
        Assert.Contains("ResolucionEscala=0.85", renravo);
        Assert.Contains("sg.ShadowQuality=0", c.Leer(Gus));
        Assert.Contains("sg.ResolutionQuality=85", c.Leer(Gus));
        Assert.Contains("Renravo.Pasto3D=False", c.Leer(Ventanas));

        // Factory values undo the preset: DirectX goes back to auto, the scale to 0, shadows to 3,
        // and 3D grass is turned back on.
        m.Fabrica();
        m.Guardar();
        renravo = c.Leer(Renravo);
        Assert.Contains("DirectX=auto", renravo);
        Assert.Contains("EscalaResolucion=0", renravo);
        Assert.Contains("ResolucionEscala=1", renravo);
        Assert.Contains("sg.ShadowQuality=3", c.Leer(Gus));
        Assert.Contains("Renravo.Pasto3D=True", c.Leer(Ventanas));
    }
}
