/*
 * Covers the DirectX choice made before launch, the AMD generation check, the per-series
 * recommendation, line-preserving ini edits, boolean reading, launcher.json loading and the saved
 * machine snapshot. Each test that touches files works in its own temporary folder.
 */
using Xunit;

namespace VallaTo.Tests;

public class ReglasTests
{
    private const string Renravo = "lili/Saved/RenravoOpciones.ini";
    private const string Gus = "lili/Saved/Config/Windows/GameUserSettings.ini";

    [Fact]
    public void AntesDeJugarElPreferredRhiSeCorrigeEnLosDosArchivosSoloSiDifiere()
    {
        using var c = new Carpeta();
        var renravo = c.Escribir(Renravo, "[L2Interfaz]\nDirectX=auto\n\n[D3DRHIPreference]\nPreferredRHI=dx12\n");
        var gus = c.Escribir(Gus, "[D3DRHIPreference]\nPreferredRHI=dx12\n");
        // Both files get an old fixed write time, so an unchanged timestamp afterwards proves that
        // neither file was rewritten.
        var antes = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        File.SetLastWriteTimeUtc(renravo, antes);
        File.SetLastWriteTimeUtc(gus, antes);

        var rtx = new Equipo { Placa = "NVIDIA GeForce RTX 4070", VendorId = 0x10DE, DeviceId = 0x2786 };
        // The RTX 4070 already matches dx12, so the call only reports DX12 and both timestamps
        // stay the same.
        Assert.Equal(DirectXRegla.DX12, DirectXRegla.PrepararAntesDeJugar(c.Ruta, rtx));
        Assert.Equal(antes, File.GetLastWriteTimeUtc(renravo));
        Assert.Equal(antes, File.GetLastWriteTimeUtc(gus));

        // Una RX 580 (anterior a RDNA) en automático pasa a DirectX 11, en los dos archivos.
        var rx580 = new Equipo { Placa = "Radeon RX 580 Series", VendorId = 0x1002, DeviceId = 0x67DF };
        Assert.Equal(DirectXRegla.DX11, DirectXRegla.PrepararAntesDeJugar(c.Ruta, rx580));
        // Only the PreferredRHI value changes; DirectX=auto and the blank line before the section
        // stay byte for byte.
        Assert.Equal("[L2Interfaz]\nDirectX=auto\n\n[D3DRHIPreference]\nPreferredRHI=dx11\n", c.Leer(Renravo));
        Assert.Equal("[D3DRHIPreference]\nPreferredRHI=dx11\n", c.Leer(Gus));

        // Lo que eligió el jugador se respeta y no se toca nada.
        c.Escribir(Renravo, "[L2Interfaz]\nDirectX=dx12\n");
        Assert.Equal(DirectXRegla.DX12, DirectXRegla.PrepararAntesDeJugar(c.Ruta, rx580));
        Assert.Equal("[L2Interfaz]\nDirectX=dx12\n", c.Leer(Renravo));
    }

    [Theory]
    [InlineData(0x1002u, 0x67DFu, true)]   // RX 580 (GCN)
    [InlineData(0x1002u, 0x15DDu, true)]   // APU con Vega
    [InlineData(0x1002u, 0x731Fu, false)]  // RX 5700 (RDNA)
    [InlineData(0x10DEu, 0x67DFu, false)]  // el mismo id en otro fabricante
    public void AmdAnteriorARdna(uint vendor, uint device, bool esperado) =>
        Assert.Equal(esperado, DirectXRegla.AmdAnteriorARdna(vendor, device));

    /// <summary>
    /// Rows traced through Calcular: the 1660 Ti starts at 1, but 8 GB of RAM is below 12, forcing
    /// Baja and DirectX 11 (2). For the RTX 4080, 16 GB of RAM is below 32, giving 2. The RX 6600
    /// has no ids and is taken as AMD from RADEON in its name. The unknown card with zero RAM skips
    /// both RAM limits and stays at 0 with automatic DirectX.
    /// </summary>
    [Theory]
    [InlineData("NVIDIA GeForce RTX 4080", 0x10DEu, 0x2704u, 16384, 32768, Serie.NvRtx, 3, 0)]
    [InlineData("NVIDIA GeForce RTX 4080", 0x10DEu, 0x2704u, 16384, 16384, Serie.NvRtx, 2, 0)]
    [InlineData("NVIDIA GeForce GTX 1660 Ti", 0x10DEu, 0x2182u, 6144, 8192, Serie.NvGtx1600, 0, 2)]
    [InlineData("NVIDIA GeForce GTX 1070", 0x10DEu, 0x1B81u, 8192, 16384, Serie.NvGtx1000, 1, 2)]
    [InlineData("Radeon RX 580 Series", 0x1002u, 0x67DFu, 8192, 16384, Serie.AmdPolaris, 0, 2)]
    [InlineData("AMD Radeon(TM) Vega 8 Graphics", 0x1002u, 0x15D8u, 512, 16384, Serie.AmdIntegrada, 0, 2)]
    [InlineData("AMD Radeon RX 7900 XTX", 0x1002u, 0x744Cu, 24576, 65536, Serie.AmdRdna, 3, 0)]
    [InlineData("AMD Radeon RX 6600", 0u, 0u, 8192, 32768, Serie.AmdRdna, 2, 0)]
    [InlineData("Intel(R) Arc(TM) A770 Graphics", 0x8086u, 0x56A0u, 16384, 32768, Serie.IntelArc, 2, 0)]
    [InlineData("Placa rara", 0u, 0u, 0, 0, Serie.Desconocida, 0, 0)]
    public void Recomendacion(string placa, uint vendor, uint device, long video, long ram, Serie serie, int nivel, int dx)
    {
        var r = VallaTo.Recomendacion.Calcular(new Equipo { Placa = placa, VendorId = vendor, DeviceId = device, MemoriaVideoMB = video, RamMB = ram });
        Assert.Equal((serie, nivel, dx), (r.Serie, r.Nivel, r.DirectX));
    }

    [Fact]
    public void LaIntegradaPideEscala70YSinPasto3D()
    {
        var r = VallaTo.Recomendacion.Calcular(new Equipo { Placa = "Intel(R) Iris(R) Xe Graphics", VendorId = 0x8086, RamMB = 32768 });
        Assert.Equal((Serie.IntelIntegrada, 0, 70f, false, "rec_integrada"), (r.Serie, r.Nivel, r.EscalaInterna, r.Pasto3D, r.ClaveMotivo));
    }

    [Fact]
    public void UnCambioEnElIniDejaLasDemasLineasComoEstaban()
    {
        using var c = new Carpeta();
        // The sample mixes CRLF endings, a key with spaces around = and comment lines starting
        // with ; and #, to show that nothing outside the changed keys is rewritten.
        var ruta = c.Escribir("a.ini", "; comentario\r\n[Uno]\r\nA=1\r\nOtra = sin tocar\r\n\r\n[Dos]\r\n# nota\r\nB=2\r\n");
        var ini = new ArchivoIni(ruta);
        // Section and key names match ignoring case, and the spaces around = are not part of the
        // value.
        Assert.Equal("sin tocar", ini.Leer("uno", "OTRA"));
        ini.Poner("UNO", "a", "5");
        ini.Poner("Uno", "Nueva", "x");
        ini.Poner("Tres", "C", "3");
        ini.Poner("Dos", "B", "2");
        ini.Guardar();
        // A replaced key keeps its spelling (A, not a), and a new key goes after the last key of
        // its section, before the blank line. A new section is added at the end after a blank
        // line. Setting B to its current value leaves it as it was.
        Assert.Equal("; comentario\r\n[Uno]\r\nA=5\r\nOtra = sin tocar\r\nNueva=x\r\n\r\n[Dos]\r\n# nota\r\nB=2\r\n\r\n[Tres]\r\nC=3\r\n",
            File.ReadAllText(ruta));
    }

    [Fact]
    public void LeerBoolEntiendeTrueFalseUnoYCero()
    {
        using var c = new Carpeta();
        var ini = new ArchivoIni(c.Escribir("b.ini", "[S]\nA=TRUE\nB=0\nC=quizas\n"));
        // TRUE and 0 are read directly. quizas is neither true, false, 1 nor 0, so it falls back
        // to the given default true; a missing key with no default gives false.
        Assert.Equal((true, false, true, false), (ini.LeerBool("S", "A"), ini.LeerBool("S", "B", true), ini.LeerBool("S", "C", true), ini.LeerBool("S", "Falta")));
    }

    [Fact]
    public void LauncherJsonConGameDirRelativo()
    {
        using var c = new Carpeta();
        c.Escribir("launcher.json", "{ \"gameDir\": \"juego\", \"patchUrl\": \"http://127.0.0.1:8080/\" }");
        var cfg = LauncherConfig.Cargar(c.Ruta);
        // A relative gameDir is joined to the folder holding launcher.json, and with no executable
        // named in the file GameExe stays l2.exe.
        Assert.Equal(Path.Combine(c.Ruta, "juego"), cfg.GameRoot);
        Assert.Equal("http://127.0.0.1:8080/", cfg.PatchUrl);
        Assert.Equal("l2.exe", cfg.GameExe);

        // Sin archivo, todo queda como viene: el juego en la carpeta del launcher y sin parches.
        var nada = LauncherConfig.Cargar(Path.Combine(c.Ruta, "no-existe"));
        Assert.Equal((Path.GetFullPath(LauncherConfig.BaseDir), ""), (nada.GameRoot, nada.PatchUrl));
    }

    [Fact]
    public void LaFotoDelEquipoConservaLoQueSeSupoDeDirectX12()
    {
        using var c = new Carpeta();
        // The old snapshot has DirectX12Arranco false and an out-of-date card name; detection
        // keeps the flag and rewrites the rest.
        c.Escribir("lili/Saved/Equipo.json", "{ \"DirectX12Arranco\": false, \"Placa\": \"vieja\" }");
        var e = Equipo.Detectar(c.Ruta);
        Assert.False(e.DirectX12Arranco);
        Assert.Contains("\"DirectX12Arranco\": false", c.Leer("lili/Saved/Equipo.json"));
        Assert.DoesNotContain("vieja", c.Leer("lili/Saved/Equipo.json"));
    }
}
