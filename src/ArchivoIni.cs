using System.IO;
using System.Text;

namespace VallaTo;

/// <summary>
/// Un INI del juego, tal como está en el disco. Se lee por sección y clave (sin importar
/// mayúsculas) y se cambia línea por línea: el resto del archivo (comentarios, orden, claves que
/// el launcher no conoce) queda como estaba.
/// </summary>
public sealed class ArchivoIni
{
    private readonly List<string> _lineas = [];
    private readonly string _salto = Environment.NewLine;
    private readonly Encoding _codificacion = new UTF8Encoding(false);

    public string Ruta { get; }
    public bool Cambiado { get; private set; }

    /// <summary>Un archivo que no existe queda vacío.</summary>
    public ArchivoIni(string ruta)
    {
        Ruta = ruta;
        if (!File.Exists(ruta)) return;
        string texto;
        // Se escribe de vuelta con la misma codificación (el motor a veces los deja en UTF-16).
        using (var sr = new StreamReader(ruta, _codificacion, detectEncodingFromByteOrderMarks: true))
        {
            texto = sr.ReadToEnd();
            _codificacion = sr.CurrentEncoding;
        }
        if (texto.Contains("\r\n")) _salto = "\r\n";
        else if (texto.Contains('\n')) _salto = "\n";
        _lineas.AddRange(texto.Split('\n').Select(l => l.TrimEnd('\r')));
        // El último salto de línea no deja una línea de más.
        if (_lineas.Count > 0 && _lineas[^1].Length == 0) _lineas.RemoveAt(_lineas.Count - 1);
    }

    public string? Leer(string seccion, string clave)
    {
        var i = BuscarClave(seccion, clave);
        return i < 0 ? null : _lineas[i][(_lineas[i].IndexOf('=') + 1)..].Trim();
    }

    /// <summary>"True"/"1" es sí y "False"/"0" es no; cualquier otra cosa (o nada) da <paramref name="def"/>.</summary>
    public bool LeerBool(string seccion, string clave, bool def = false) => Leer(seccion, clave)?.ToLowerInvariant() switch
    {
        "true" or "1" => true,
        "false" or "0" => false,
        _ => def,
    };

    /// <summary>Cambia la línea en su lugar, o la agrega al final de su sección; la sección que no
    /// está se agrega al final del archivo.</summary>
    public void Poner(string seccion, string clave, string valor)
    {
        var i = BuscarClave(seccion, clave);
        if (i >= 0)
        {
            var linea = _lineas[i][..(_lineas[i].IndexOf('=') + 1)] + valor;
            if (linea == _lineas[i]) return;
            _lineas[i] = linea;
        }
        else
        {
            var (inicio, fin) = BuscarSeccion(seccion);
            if (inicio < 0)
            {
                if (_lineas.Count > 0 && _lineas[^1].Trim().Length > 0) _lineas.Add("");
                _lineas.Add("[" + seccion + "]");
                _lineas.Add(clave + "=" + valor);
            }
            else
            {
                // Detrás de la última línea con algo de la sección, no detrás de sus líneas en blanco.
                while (fin > inicio + 1 && _lineas[fin - 1].Trim().Length == 0) fin--;
                _lineas.Insert(fin, clave + "=" + valor);
            }
        }
        Cambiado = true;
    }

    /// <summary>Escribe el archivo si cambió, creando su carpeta.</summary>
    public void Guardar()
    {
        if (!Cambiado) return;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Ruta))!);
        File.WriteAllText(Ruta, string.Join(_salto, _lineas) + _salto, _codificacion);
        Cambiado = false;
    }

    // La línea de la cabecera de la sección y la primera línea después de ella que ya no es suya.
    private (int inicio, int fin) BuscarSeccion(string seccion)
    {
        for (var i = 0; i < _lineas.Count; i++)
        {
            if (!EsCabecera(_lineas[i], out var nombre) || !nombre.Equals(seccion, StringComparison.OrdinalIgnoreCase))
                continue;
            var fin = i + 1;
            while (fin < _lineas.Count && !EsCabecera(_lineas[fin], out _)) fin++;
            return (i, fin);
        }
        return (-1, -1);
    }

    private int BuscarClave(string seccion, string clave)
    {
        var (inicio, fin) = BuscarSeccion(seccion);
        for (var i = inicio + 1; inicio >= 0 && i < fin; i++)
        {
            var l = _lineas[i].TrimStart();
            if (l.StartsWith(';') || l.StartsWith('#')) continue;
            var igual = l.IndexOf('=');
            if (igual > 0 && l[..igual].Trim().Equals(clave, StringComparison.OrdinalIgnoreCase)) return i;
        }
        return -1;
    }

    private static bool EsCabecera(string linea, out string nombre)
    {
        var l = linea.Trim();
        var es = l.Length >= 2 && l[0] == '[' && l[^1] == ']';
        nombre = es ? l[1..^1].Trim() : "";
        return es;
    }
}
