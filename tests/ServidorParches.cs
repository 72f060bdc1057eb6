/*
 * Runs a loopback HTTP server for the updater tests that serves files from its own temporary
 * Carpeta by URL path and records every requested path. Publicar writes gzip copies under files/
 * and returns matching manifest entries, and PonerManifest writes manifest.json beside them. Tests
 * then point an Updater at Url and inspect Pedidos. The constructor starts the listener loop on a
 * background task, and Dispose closes the listener before removing the folder.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Json;

namespace VallaTo.Tests;

/// <summary>Un servidor de parches en 127.0.0.1 que sirve una carpeta tal cual, y anota lo que se le pide.</summary>
public sealed class ServidorParches : IDisposable
{
    private readonly HttpListener _http = new();
    /// <summary>
    /// Written by the listener task and read from the test thread, so every access locks on the
    /// list itself.
    /// </summary>
    private readonly List<string> _pedidos = [];

    public Carpeta Carpeta { get; } = new();
    public string Url { get; }

    public ServidorParches()
    {
        // HttpListener requires each prefix to end with '/', which the trailing slash provides.
        Url = $"http://127.0.0.1:{PuertoLibre()}/";
        _http.Prefixes.Add(Url);
        _http.Start();
        _ = Task.Run(AtenderAsync);
    }

    /// <summary>Un puerto de 127.0.0.1 donde ahora no escucha nadie.</summary>
    public static int PuertoLibre()
    {
        // Port 0 lets the OS pick a free port; reading LocalEndpoint after Start reveals it, and
        // Stop releases it for the caller to bind.
        var libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        return puerto;
    }

    /// <summary>Las rutas pedidas (sin la consulta), en orden.</summary>
    public string[] Pedidos { get { lock (_pedidos) return [.. _pedidos]; } }

    /// <summary>Publica un archivo del juego en files/&lt;ruta&gt;.gz y devuelve su entrada del manifest.</summary>
    public ManifestFile Publicar(string ruta, string contenido)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(contenido);
        // For example, "datos/nuevo dat+1.pak" is stored as files/datos/nuevo dat+1.pak.gz.
        var gz = Path.Combine(Carpeta.Ruta, "files", ruta + ".gz");
        Directory.CreateDirectory(Path.GetDirectoryName(gz)!);
        // Both usings end before FileInfo runs, so GzSize is the length of the finished compressed
        // file.
        using (var f = File.Create(gz))
        using (var z = new GZipStream(f, CompressionLevel.Optimal))
            z.Write(bytes);
        // Hash and Size describe the uncompressed bytes, as lowercase hex SHA-256 and byte count.
        return new ManifestFile { Path = ruta, Hash = Convert.ToHexStringLower(SHA256.HashData(bytes)), Size = bytes.Length, GzSize = new FileInfo(gz).Length };
    }

    public void PonerManifest(Manifest m) => Carpeta.Escribir("manifest.json", JsonSerializer.Serialize(m));

    private async Task AtenderAsync()
    {
        while (_http.IsListening)
        {
            HttpListenerContext ctx;
            // GetContextAsync throws once the listener is closed, and that ends the loop.
            try { ctx = await _http.GetContextAsync(); }
            catch { return; }
            // AbsolutePath drops any query, and unescaping turns "%20" and "%2B" back into the
            // space and plus that the file names contain.
            var ruta = Uri.UnescapeDataString(ctx.Request.Url!.AbsolutePath.TrimStart('/'));
            lock (_pedidos) _pedidos.Add(ruta);
            var archivo = Path.Combine(Carpeta.Ruta, ruta);
            if (File.Exists(archivo))
            {
                var bytes = await File.ReadAllBytesAsync(archivo);
                ctx.Response.ContentLength64 = bytes.Length;
                await ctx.Response.OutputStream.WriteAsync(bytes);
            }
            else ctx.Response.StatusCode = 404;
            // Each response is closed whether it carried a file or a 404.
            ctx.Response.Close();
        }
    }

    public void Dispose()
    {
        // Closing the listener first stops the loop before the served folder is deleted.
        _http.Close();
        Carpeta.Dispose();
    }
}
