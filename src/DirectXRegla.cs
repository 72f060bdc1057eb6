using System;

namespace VallaTo;

/// <summary>
/// Elige la interfaz gráfica del cliente (DirectX 12 u 11). La casilla del jugador se
/// guarda en <c>[L2Interfaz] DirectX</c> (<c>auto</c>, <c>dx12</c> o <c>dx11</c>) y lo que
/// rige se escribe como <c>PreferredRHI</c> en la sección <c>D3DRHIPreference</c>.
///
/// En automático: DirectX 11 en las AMD anteriores a RDNA y en todo equipo donde
/// DirectX 12 no es posible; DirectX 12 en el resto.
/// </summary>
public static class DirectXRegla
{
    // Lo que dice la casilla del ajuste.
    public const int Auto   = 0;
    public const int DX12   = 1;
    public const int DX11   = 2;
    public const int Vulkan = 3;

    // Vulkan no se ofrece en las opciones del jugador; solo se toca poniendo esta marca en true.
    public const bool VulkanDisponible = false;

    /// <summary>
    /// El archivo gus.ini del cliente (ver <see cref="Juego.RutaGus"/>).
    /// </summary>
    public static string RutaGus(string raizJuego) => Juego.RutaGus(raizJuego);

    /// <summary>
    /// AMD anterior a RDNA: los bloques de device IDs de GCN y las APU con gráficos Vega.
    /// RDNA y posteriores quedan afuera.
    /// </summary>
    public static bool AmdAnteriorARdna(uint vendor, uint device)
    {
        // Every vendor other than this one is never counted as pre-RDNA.
        if (vendor != 0x1002) return false;
        // Bloques de GCN.
        if (device >= 0x6600 && device <= 0x6FFF) return true;
        if (device == 0x7300) return true;
        if (device >= 0x9800 && device <= 0x98FF) return true;
        return ApuVega(device);
    }

    /// <summary>APU con gráficos Vega (device IDs de AMD).</summary>
    public static bool ApuVega(uint device) =>
        device is 0x15D8 or 0x15DD or 0x15E7 or 0x1636 or 0x1638 or 0x164C;

    /// <summary>
    /// Qué pide hoy el archivo (el valor crudo de la casilla): 0 = Automática,
    /// 1 = DirectX 12, 2 = DirectX 11. No elige nada y no mira al equipo; para el valor
    /// que rige cuenta con <see cref="Efectivo"/>.
    /// </summary>
    public static int Elegido(ArchivosJuego a)
    {
        string v = (a.Leer("L2Interfaz", "DirectX") ?? "auto").ToLowerInvariant();
        // Matching is case-insensitive. A missing, empty or unknown value falls back to Auto.
        return v switch { "dx12" => DX12, "dx11" => DX11, _ => Auto };
    }

    /// <summary>
    /// DirectX 12 es posible salvo que el equipo ya haya fallado al arrancarlo, o que la
    /// marca DirectX12NoPudo apunte a la placa de HOY (un cambio de placa vuelve a permitirlo).
    /// </summary>
    public static bool DX12Posible(Equipo e, ArchivosJuego a)
    {
        // Only an explicit false blocks DirectX 12 here.
        if (e.DirectX12Arranco == false) return false;
        bool noPudo = a.LeerBool("L2Interfaz", "DirectX12NoPudo", false);
        string placa = a.Leer("L2Interfaz", "DirectXPlaca") ?? "";
        // The stored card has the form "VVVV:DDDD" in uppercase 4-digit hex, compared
        // case-insensitively. Vendor 0x1002 with device 0x15DD gives "1002:15DD".
        if (noPudo && placa.Equals($"{e.VendorId:X4}:{e.DeviceId:X4}", StringComparison.OrdinalIgnoreCase))
            return false;
        return true;
    }

    /// <summary>
    /// Lo que la casilla hace en automático: DirectX 11 en las AMD de antes de RDNA y en todo
    /// equipo donde DirectX 12 no es posible (<see cref="DX12Posible"/>);
    /// DirectX 12 en el resto.
    /// </summary>
    public static int Automatico(Equipo e, ArchivosJuego a)
        => (!AmdAnteriorARdna(e.VendorId, e.DeviceId) && DX12Posible(e, a))
            ? DX12
            : DX11;

    /// <summary>
    /// La interfaz que rige: la elegida, o la automática si la casilla está en Automática.
    /// </summary>
    public static int Efectivo(int eleccion, Equipo e, ArchivosJuego a)
        => eleccion == Auto ? Automatico(e, a) : eleccion;

    /// <summary>
    /// Every value other than DX11 maps to "dx12", including Auto and Vulkan.
    /// </summary>
    public static string Clave(int dx) => dx == DX11 ? "dx11" : "dx12";

    /// <summary>
    /// Escribe lo que pide la casilla: <c>auto</c> en la 0, y <c>dx12</c>/<c>dx11</c> en la 1/2,
    /// y el PreferredRHI efectivo (en Automática, según <see cref="Automatico"/>).
    /// Con Vulkan no se toca nada.
    /// </summary>
    public static void Poner(ArchivosJuego a, Equipo e, int eleccion)
    {
        // Vulkan returns before anything is written, so both keys keep their previous values.
        if (eleccion == Vulkan) return;
        int dx = Efectivo(eleccion, e, a);
        a.Poner("L2Interfaz", "DirectX",
            eleccion == DX12 ? "dx12" : eleccion == DX11 ? "dx11" : "auto");
        // Nothing is saved here; unlike PrepararAntesDeJugar, no Guardar follows these writes.
        a.Poner("D3DRHIPreference", "PreferredRHI", Clave(dx));
        Log.Info($"directx: eleccion={eleccion} PreferredRHI={Clave(dx)}");
    }

    /// <summary>
    /// Lo que pasa antes de <c>l2.exe</c> con la casilla sobre <b>Automática</b>: se
    /// recalcula la interfaz para el equipo actual y, si el PreferredRHI guardado no
    /// coincide, se corrige.
    /// </summary>
    /// <remarks>
    /// Mejor esfuerzo: si falla, se registra el error y se sigue con DirectX 12.
    /// </remarks>
    public static int PrepararAntesDeJugar(string raizJuego, Equipo e)
    {
        try
        {
            ArchivosJuego arch = ArchivosJuego.Abrir(raizJuego);
            int eleccion = Elegido(arch);
            int dx = Efectivo(eleccion, e, arch);
            // Explicit choices are returned as they are, and the files are not touched.
            if (eleccion == Auto)
            {
                string clave = Clave(dx);
                // The main file and gus.ini must both already hold the key. A mismatch in either
                // one triggers the rewrite.
                bool bien = (arch.Leer("D3DRHIPreference", "PreferredRHI") ?? "").Equals(clave, StringComparison.OrdinalIgnoreCase)
                         && (arch.Gus.Leer("D3DRHIPreference", "PreferredRHI") ?? "").Equals(clave, StringComparison.OrdinalIgnoreCase);
                // Saving only on a mismatch avoids rewriting the files on every launch.
                if (!bien)
                {
                    arch.Poner("D3DRHIPreference", "PreferredRHI", clave);
                    arch.Guardar();
                    Log.Info($"directx: Automatico -> PreferredRHI={clave} ({e.Placa})");
                }
            }
            return dx;
        }
        catch (Exception ex)
        {
            Log.Error("directx: preparar", ex);
            // On any failure this returns DirectX 12, whatever the card or the player's choice.
            return DX12;
        }
    }
}
