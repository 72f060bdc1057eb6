/*
 * Holds four public three-slot string arrays, each starting as empty strings, plus an optional
 * array that starts null.
 */
using System.Net.Http;

namespace VallaTo;

public sealed class EntradaWiki
{
    public string[] Titulo = new[] { "", "", "" };
    public string[] Que     = new[] { "", "", "" };
    public string[] Fps     = new[] { "", "", "" };
    public string[] Ve      = new[] { "", "", "" };
    public string[]? Anda = null;
}
