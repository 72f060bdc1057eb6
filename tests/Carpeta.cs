namespace VallaTo.Tests;

/// <summary>Una carpeta temporal para una prueba, que se borra al terminar.</summary>
public sealed class Carpeta : IDisposable
{
    public string Ruta { get; } = Directory.CreateTempSubdirectory("vallato-").FullName;

    /// <summary>Escribe un archivo (con sus carpetas) y devuelve su ruta completa.</summary>
    public string Escribir(string relativa, string texto)
    {
        var ruta = Path.Combine(Ruta, relativa);
        Directory.CreateDirectory(Path.GetDirectoryName(ruta)!);
        File.WriteAllText(ruta, texto);
        return ruta;
    }

    public string Leer(string relativa) => File.ReadAllText(Path.Combine(Ruta, relativa));

    public void Dispose()
    {
        try { Directory.Delete(Ruta, true); } catch { }
    }
}
