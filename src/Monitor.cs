using System.Runtime.InteropServices;

namespace VallaTo;

/// <summary>El monitor principal, según Windows (user32 EnumDisplaySettings).</summary>
public static class Monitor
{
    private const int ModoActual = -1; // ENUM_CURRENT_SETTINGS

    // DEVMODEW de wingdi.h, en su forma para pantallas.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct DevMode
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string dmDeviceName;
        public short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
        public int dmFields, dmPositionX, dmPositionY, dmDisplayOrientation, dmDisplayFixedOutput;
        public short dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string dmFormName;
        public short dmLogPixels;
        public int dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
        public int dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2, dmPanningWidth, dmPanningHeight;
    }

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern bool EnumDisplaySettingsW(string? dispositivo, int modo, ref DevMode dm);

    private static bool Modo(int n, out DevMode dm)
    {
        dm = new DevMode { dmSize = (short)Marshal.SizeOf<DevMode>() };
        return EnumDisplaySettingsW(null, n, ref dm);
    }

    /// <summary>Los tamaños (ancho, alto) que ofrece el monitor principal, sin repetir. Vacío si
    /// no se pueden leer.</summary>
    public static List<(int w, int h)> Resoluciones()
    {
        var lista = new List<(int w, int h)>();
        try
        {
            for (var n = 0; Modo(n, out var dm); n++)
                if (!lista.Contains((dm.dmPelsWidth, dm.dmPelsHeight))) lista.Add((dm.dmPelsWidth, dm.dmPelsHeight));
        }
        catch { }
        return lista;
    }

    /// <summary>El modo en uso: ancho, alto y Hz; ceros si no se puede leer.</summary>
    public static (int ancho, int alto, int hz) Actual()
    {
        try
        {
            if (Modo(ModoActual, out var dm)) return (dm.dmPelsWidth, dm.dmPelsHeight, dm.dmDisplayFrequency);
        }
        catch { }
        return (0, 0, 0);
    }
}
