using System.Globalization;

namespace VallaTo;

/// <summary>
/// Los tres INI del juego juntos: RenravoOpciones.ini (las opciones del juego y las propias del
/// launcher), GameUserSettings.ini (el del motor) y L2Ventanas.ini (las casillas de las ventanas).
/// Se cambian en memoria y se escriben con <see cref="Guardar"/>.
/// </summary>
public sealed class ArchivosJuego
{
    private const string SeccionVentanas = "Ventanas";

    public ArchivoIni Renravo { get; }
    public ArchivoIni Gus { get; }
    public ArchivoIni Ventanas { get; }

    private ArchivosJuego(string raiz)
    {
        Renravo = new ArchivoIni(Juego.RutaRenravoOpciones(raiz));
        Gus = new ArchivoIni(Juego.RutaGus(raiz));
        Ventanas = new ArchivoIni(Juego.RutaVentanas(raiz));
    }

    public static ArchivosJuego Abrir(string raiz) => new(raiz);

    public string? Leer(string seccion, string clave) => Renravo.Leer(seccion, clave);

    public bool LeerBool(string seccion, string clave, bool def = false) => Renravo.LeerBool(seccion, clave, def);

    public float LeerReal(string seccion, string clave, float def) =>
        float.TryParse(Leer(seccion, clave), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : def;

    /// <summary>Un ajuste gráfico: el que guardó el launcher en [RenravoGraficos], y si no hay,
    /// el del motor en GameUserSettings.ini.</summary>
    public string? LeerGrafico(string clavePropia, string seccionGus, string claveGus) =>
        Renravo.Leer("RenravoGraficos", clavePropia) ?? Gus.Leer(seccionGus, claveGus);

    /// <summary>Escribe en RenravoOpciones.ini. El motor lee PreferredRHI de GameUserSettings.ini:
    /// [D3DRHIPreference] va también allá.</summary>
    public void Poner(string seccion, string clave, string valor)
    {
        Renravo.Poner(seccion, clave, valor);
        if (seccion.Equals("D3DRHIPreference", StringComparison.OrdinalIgnoreCase))
            Gus.Poner(seccion, clave, valor);
    }

    public void PonerBool(string seccion, string clave, bool valor) => Poner(seccion, clave, valor ? "True" : "False");

    public void PonerReal(string seccion, string clave, float valor) => Poner(seccion, clave, Real(valor));

    /// <summary>Las secciones propias del launcher en RenravoOpciones.ini.</summary>
    public void PonerPropio(string seccion, string clave, string valor) => Renravo.Poner(seccion, clave, valor);

    public bool VentanaBool(string clave, bool def) => Ventanas.LeerBool(SeccionVentanas, clave, def);

    public void PonerVentana(string clave, bool valor) => Ventanas.Poner(SeccionVentanas, clave, valor ? "True" : "False");

    /// <summary>Escribe los archivos que cambiaron.</summary>
    public void Guardar()
    {
        Renravo.Guardar();
        Gus.Guardar();
        Ventanas.Guardar();
    }

    /// <summary>Un número como lo escribe el juego: 0.85, 144.</summary>
    public static string Real(float v) => v.ToString(CultureInfo.InvariantCulture);
}
