/*
 * Drives Updater against ServidorParches and temporary game folders, checking the result on disk
 * and in the server's request log. Covered are a full update that adds, replaces and deletes
 * files, then a second pass that downloads nothing. Other tests cover a hash mismatch that must
 * leave the old file, manifest paths escaping the game root that must be rejected before any
 * download, and downloads that go only through signed URLs set by PonerFirmadas. The last test
 * checks when a launcher update is offered and that a corrupt launcher download leaves no .new
 * file.
 */
using Xunit;

namespace VallaTo.Tests;

public class UpdaterTests
{
    /// <summary>
    /// A Progress with no handler, shared by all tests because reports are ignored.
    /// </summary>
    private static readonly Progress<UpdateProgress> Nada = new();

    [Fact]
    public async Task ElJuegoQuedaComoDiceElManifestYLaSegundaVezNoSeBajaNada()
    {
        using var servidor = new ServidorParches();
        using var juego = new Carpeta();
        // cambiado.dat differs from what is published, igual.dat already matches, and sobra.dat is
        // named in Delete.
        juego.Escribir("cambiado.dat", "version vieja");
        juego.Escribir("igual.dat", "lo mismo");
        juego.Escribir("sobra.dat", "ya no va");
        servidor.PonerManifest(new Manifest
        {
            Version = "2",
            Files = { servidor.Publicar("datos/nuevo dat+1.pak", "nuevo"), servidor.Publicar("cambiado.dat", "version nueva"), servidor.Publicar("igual.dat", "lo mismo") },
            Delete = { "sobra.dat" },
        });

        var updater = new Updater(juego.Ruta, servidor.Url);
        var m = await updater.FetchManifestAsync(CancellationToken.None);
        var r = await updater.UpdateAsync(m, false, Nada, CancellationToken.None);

        // Updated is 2 (the new .pak and cambiado.dat), because igual.dat is skipped as its
        // content already matches; Deleted is 1.
        Assert.Equal((2, 1), (r.Updated, r.Deleted));
        Assert.Equal("nuevo", juego.Leer("datos/nuevo dat+1.pak"));
        Assert.Equal("version nueva", juego.Leer("cambiado.dat"));
        Assert.False(File.Exists(Path.Combine(juego.Ruta, "sobra.dat")));
        // Only files/ requests are compared, sorted so download order doesn't matter; the name
        // with a space and a plus must survive the trip through the URL.
        var bajados = servidor.Pedidos.Where(p => p.StartsWith("files/")).Order().ToArray();
        Assert.Equal(["files/cambiado.dat.gz", "files/datos/nuevo dat+1.pak.gz"], bajados);

        // Otra vez: todo está bien y el cache evita volver a mirar; no se baja nada.
        r = await updater.UpdateAsync(await updater.FetchManifestAsync(CancellationToken.None), false, Nada, CancellationToken.None);
        Assert.Equal(0, r.Updated);
        // Still 2 files/ requests in total, so the second pass added none.
        Assert.Equal(2, servidor.Pedidos.Count(p => p.StartsWith("files/")));
    }

    [Fact]
    public async Task UnaDescargaConOtroHashFallaYDejaElArchivoViejo()
    {
        using var servidor = new ServidorParches();
        using var juego = new Carpeta();
        juego.Escribir("cambiado.dat", "version vieja");
        var archivo = servidor.Publicar("cambiado.dat", "version nueva");
        // Sixty-four zeros has the length of a SHA-256 hex string but not the hash of the
        // published content.
        archivo.Hash = new string('0', 64);

        var updater = new Updater(juego.Ruta, servidor.Url);
        await Assert.ThrowsAsync<InvalidDataException>(() =>
            updater.UpdateAsync(new Manifest { Files = { archivo } }, false, Nada, CancellationToken.None));
        Assert.Equal("version vieja", juego.Leer("cambiado.dat"));
        // Only one .dat file remains anywhere under the game folder, so the failed download left
        // no second .dat copy.
        Assert.Single(Directory.GetFiles(juego.Ruta, "*", SearchOption.AllDirectories), f => f.EndsWith(".dat"));
    }

    [Theory]
    [InlineData("../afuera.dat")]
    [InlineData("../{0}-otra/afuera.dat")]   // una carpeta hermana que empieza igual
    public async Task UnaRutaFueraDeLaCarpetaDelJuegoSeRechaza(string ruta)
    {
        using var servidor = new ServidorParches();
        using var juego = new Carpeta();
        var afuera = servidor.Publicar("afuera.dat", "no");
        // {0} becomes the game folder's name, e.g. folder "abc" gives "../abc-otra/afuera.dat", a
        // sibling whose full path starts with the game path's text.
        afuera.Path = string.Format(ruta, Path.GetFileName(juego.Ruta));

        var updater = new Updater(juego.Ruta, servidor.Url);
        // Taking any exception and unwrapping an AggregateException accepts the
        // InvalidOperationException whether thrown directly or wrapped.
        var ex = await Assert.ThrowsAnyAsync<Exception>(() =>
            updater.UpdateAsync(new Manifest { Files = { afuera } }, false, Nada, CancellationToken.None));
        Assert.IsType<InvalidOperationException>(ex is AggregateException a ? a.InnerException : ex);
        Assert.False(File.Exists(Path.Combine(juego.Ruta, afuera.Path)));
        // No files/ request shows the path is rejected before anything is downloaded.
        Assert.DoesNotContain(servidor.Pedidos, p => p.StartsWith("files/"));
    }

    [Fact]
    public async Task ConUrlsFirmadasSeBajaPorEllasYSinUnaNoSeBaja()
    {
        using var servidor = new ServidorParches();
        using var juego = new Carpeta();
        var a = servidor.Publicar("a.dat", "firmado");
        // After the move, the default files/a.dat.gz path returns 404, so the download can only
        // succeed through the signed URL.
        File.Move(Path.Combine(servidor.Carpeta.Ruta, "files", "a.dat.gz"), Path.Combine(servidor.Carpeta.Ruta, "firmado-a.gz"));

        var updater = new Updater(juego.Ruta, servidor.Url);
        // Keys are the server-relative gz path and values a full URL with a query; Pedidos stores
        // paths without the query, so "firmado-a.gz" matches below.
        updater.PonerFirmadas(new() { ["files/a.dat.gz"] = servidor.Url + "firmado-a.gz?firma=xyz" });
        await updater.UpdateAsync(new Manifest { Files = { a } }, false, Nada, CancellationToken.None);
        Assert.Equal("firmado", juego.Leer("a.dat"));
        Assert.Contains("firmado-a.gz", servidor.Pedidos);

        var b = servidor.Publicar("b.dat", "sin firma");
        // b has no signed entry, and the asserted HttpRequestException comes without any request
        // for its default path.
        await Assert.ThrowsAsync<HttpRequestException>(() =>
            updater.UpdateAsync(new Manifest { Files = { b } }, false, Nada, CancellationToken.None));
        Assert.DoesNotContain("files/b.dat.gz", servidor.Pedidos);
    }

    [Fact]
    public async Task ElLauncherNuevoSoloSiEsMasNuevoTieneHashYBajaSano()
    {
        var updater = new Updater(Path.GetTempPath(), "http://127.0.0.1:9/");
        Manifest Con(string version, string? hash) => new() { Launcher = new LauncherInfo { Version = version, File = "VallaTo.exe", Hash = hash } };
        // Offered only for a greater parsable version with a hash: "99.0.0" with "ab" passes, a
        // missing hash, App.Version itself, or the unparsable "nueva" do not.
        Assert.True(updater.LauncherUpdateAvailable(Con("99.0.0", "ab")));
        Assert.False(updater.LauncherUpdateAvailable(Con("99.0.0", null)));
        Assert.False(updater.LauncherUpdateAvailable(Con(App.Version.ToString(), "ab")));
        Assert.False(updater.LauncherUpdateAvailable(Con("nueva", "ab")));

        using var servidor = new ServidorParches();
        servidor.Carpeta.Escribir("VallaTo.exe", "launcher nuevo");
        var corrupto = Con("99.0.0", new string('0', 64));
        // The served content cannot match the all-zero hash, so the download must be refused.
        await Assert.ThrowsAsync<InvalidDataException>(() => new Updater(Path.GetTempPath(), servidor.Url).DownloadLauncherAsync(corrupto, CancellationToken.None));
        // The failed download leaves no .new file beside the running executable.
        Assert.False(File.Exists(Environment.ProcessPath + ".new"));
    }
}
