namespace VallaTo;

/// <summary>
/// Lo que conviene para esta PC: el nivel gráfico, el DirectX, la resolución interna y el pasto
/// 3D, según la serie de la placa, su memoria de video y la RAM. Son los mismos valores de la
/// tabla de DirectX del panel de opciones.
/// </summary>
public sealed class Recomendacion
{
    public Serie Serie { get; init; }
    /// <summary>0 Baja .. 3 Épica.</summary>
    public int Nivel { get; init; }
    /// <summary>2 = DirectX 11; 0 = automático.</summary>
    public int DirectX { get; init; }
    /// <summary>Resolución interna en %, 0 = automática.</summary>
    public float EscalaInterna { get; init; }
    public bool Pasto3D { get; init; } = true;
    /// <summary>Medido en una placa de esa serie (si no, estimado).</summary>
    public bool Medido { get; init; }
    /// <summary>La clave rec_* del porqué.</summary>
    public string ClaveMotivo { get; init; } = "rec_desconocida";

    public static Recomendacion Calcular(Equipo e)
    {
        var serie = SerieDe(e);
        string nombre = e.Placa.ToUpperInvariant();
        double video = e.MemoriaVideoMB / 1024.0;
        double ram = e.RamMB / 1024.0;

        var (nivel, dx, escala, pasto, medido, motivo) = serie switch
        {
            Serie.NvRtx => (video >= 8 && Math.Round(ram) >= 32 ? 3 : 2, DirectXRegla.Auto, 0f, true, false, "rec_rtx"),
            Serie.NvGtx1600 => (1, ram > 0 && ram <= 8 ? DirectXRegla.DX11 : DirectXRegla.Auto, 0f, true, true, "rec_gtx16"),
            Serie.NvGtx1000 => (nombre.Contains("1070") || nombre.Contains("1080") ? 1 : 0, DirectXRegla.DX11, 0f, true, false, "rec_gtx10"),
            Serie.NvGtx900 or Serie.NvVieja => (0, DirectXRegla.DX11, 0f, true, false, "rec_gtx9"),
            Serie.AmdPolaris => (0, DirectXRegla.DX11, 0f, true, true, "rec_polaris"),
            Serie.AmdRdna => (video >= 12 ? 3 : video >= 8 ? 2 : 1, DirectXRegla.Auto, 0f, true, false, "rec_rdna"),
            Serie.AmdIntegrada or Serie.IntelIntegrada => (0, DirectXRegla.DX11, 70f, false, false, "rec_integrada"),
            Serie.IntelArc => (video >= 8 ? 2 : 1, DirectXRegla.Auto, 0f, true, false, "rec_arc"),
            _ => (video >= 8 ? 2 : video >= 4 ? 1 : 0, DirectXRegla.Auto, 0f, true, false, "rec_desconocida"),
        };

        // Con poca RAM manda la RAM: menos de 12 GB, Baja y DirectX 11; menos de 24, hasta Alta.
        if (ram > 0 && ram < 12) { nivel = 0; dx = DirectXRegla.DX11; }
        else if (ram > 0 && ram < 24) nivel = Math.Min(nivel, 2);

        return new Recomendacion
        {
            Serie = serie, Nivel = nivel, DirectX = dx, EscalaInterna = escala,
            Pasto3D = pasto, Medido = medido, ClaveMotivo = motivo,
        };
    }

    private static Serie SerieDe(Equipo e)
    {
        string n = e.Placa.ToUpperInvariant();
        // Sin el id del fabricante, se saca del nombre.
        uint vendor = e.VendorId != 0 ? e.VendorId
            : n.Contains("NVIDIA") || n.Contains("GEFORCE") ? 0x10DEu
            : n.Contains("AMD") || n.Contains("RADEON") ? 0x1002u
            : n.Contains("INTEL") ? 0x8086u : 0u;

        switch (vendor)
        {
            case 0x10DE:
                return n.Contains("RTX") ? Serie.NvRtx
                    : n.Contains("GTX 16") ? Serie.NvGtx1600
                    : n.Contains("GTX 10") ? Serie.NvGtx1000
                    : n.Contains("GTX 9") ? Serie.NvGtx900
                    : Serie.NvVieja;
            case 0x1002:
                if (DirectXRegla.AmdAnteriorARdna(vendor, e.DeviceId))
                    return DirectXRegla.ApuVega(e.DeviceId) ? Serie.AmdIntegrada : Serie.AmdPolaris;
                return n.Contains("RADEON(TM) GRAPHICS") || n.Contains("680M") || n.Contains("780M")
                    ? Serie.AmdIntegrada : Serie.AmdRdna;
            case 0x8086:
                return n.Contains("ARC") ? Serie.IntelArc : Serie.IntelIntegrada;
            default:
                return Serie.Desconocida;
        }
    }

    /// <summary>El nombre técnico de la serie.</summary>
    public static string NombreSerie(Serie s) => s switch
    {
        Serie.NvGtx900 => "NVIDIA GTX 900",
        Serie.NvGtx1000 => "NVIDIA GTX 1000",
        Serie.NvGtx1600 => "NVIDIA GTX 1600",
        Serie.NvRtx => "NVIDIA RTX",
        Serie.NvVieja => "NVIDIA (pre GTX 900)",
        Serie.AmdPolaris => "AMD RX 400/500 (Polaris, Vega)",
        Serie.AmdRdna => "AMD RX 5000+ (RDNA)",
        Serie.AmdIntegrada => "AMD Radeon (APU)",
        Serie.IntelIntegrada => "Intel UHD / Iris Xe",
        Serie.IntelArc => "Intel Arc",
        _ => "?",
    };
}
