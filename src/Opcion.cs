/*
 * Holds one selectable setting as an index into a label list that is rebuilt on each read,
 * tracking whether the user touched it and whether it left its starting index.
 */
using System;
using System.Collections.Generic;

namespace VallaTo;

public sealed class Opcion
{
    public string Id { get; init; } = "";
    public string Pestana { get; init; } = "video";
    public string Grupo { get; init; } = "";
    public int Indice { get; set; }
    public int Original { get; set; }
    public bool Tocada { get; set; }
    public Func<List<string>> Etiquetas { get; init; } = () => new List<string>();
    public Func<string>? TextoFijo { get; init; }
    public bool Gris { get; init; }
    public Func<bool> Habil { get; init; } = () => true;
    public Action<int>? AlCambiar { get; init; }
    public Action<ArchivosJuego>? Escribir { get; init; }

    /// <summary>
    /// An untouched option never counts as changed, even when Indice differs from Original.
    /// </summary>
    public bool Cambio => Tocada && Indice != Original;
    public string Texto
    {
        get
        {
            // A fixed text applies only until the option is touched.
            if (!Tocada && TextoFijo?.Invoke() is string fijo) return fijo;
            var etiquetas = Etiquetas();
            // With two labels, Indice 3 or -1 yields "-".
            return Indice >= 0 && Indice < etiquetas.Count ? etiquetas[Indice] : "-";
        }
    }
}
