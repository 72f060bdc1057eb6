/*
 * Tests account creation end to end against a local TLS registry on a port the system picks, along
 * with Registro's field checks, wait text and answer keys. Every network call goes through Crear
 * with test mode on, so the registry's self-signed certificate is accepted. One test turns test
 * mode off to check that the request is never sent.
 */
using Stubs;
using Xunit;

namespace VallaTo.Tests;

public class CuentaTests
{
    [Fact]
    public async Task LaCuentaSeCreaYElMismoNombreYaNoVale()
    {
        using var registro = new RegistroLocal(0);
        Assert.Equal((0, 0), await Crear(registro.Puerto, "Pepe2024", "huella-1", "pepe@ejemplo.com"));
        // The registry compares names, fingerprints and emails ignoring case, so pepe2024 clashes
        // with Pepe2024 and gets 1. Rejected requests store nothing, so Juana99 is still free
        // below: first the fingerprint clash (2) stops it, then the PEPE@ email clash (4).
        Assert.Equal(1, (await Crear(registro.Puerto, "pepe2024", "huella-2", "otro@ejemplo.com")).r);
        Assert.Equal(2, (await Crear(registro.Puerto, "Juana99", "huella-1", "juana@ejemplo.com")).r);
        Assert.Equal(4, (await Crear(registro.Puerto, "Juana99", "huella-3", "PEPE@ejemplo.com")).r);
    }

    [Fact]
    public async Task SinNadieEscuchandoEsSinConexion()
    {
        Assert.Equal((100, 0), await Crear(ServidorParches.PuertoLibre(), "Pepe2024", "h", "pepe@ejemplo.com"));
    }

    [Fact]
    public async Task FueraDePruebaUnCertificadoQueNoValidaNoMandaNada()
    {
        using var registro = new RegistroLocal(0);
        // With test mode off, the validation callback needs zero policy errors. The self-signed
        // certificate fails that, so the handshake throws and CrearAsync returns 101 before
        // writing the request.
        var (r, _) = await Registro.CrearAsync("127.0.0.1", registro.Puerto, "CLAVE", "Pepe2024", "secreto1",
            "pepe@ejemplo.com", "huella-1", prueba: false);
        Assert.Equal(101, r);
        // No llegó nada: el mismo alta en modo prueba todavía sale bien.
        Assert.Equal(0, (await Crear(registro.Puerto, "Pepe2024", "huella-1", "pepe@ejemplo.com")).r);
    }

    private static Task<(int r, int espera)> Crear(int puerto, string nombre, string huella, string email) =>
        Registro.CrearAsync("127.0.0.1", puerto, "CLAVE", nombre, "secreto1", email, huella, prueba: true);

    [Theory]
    [InlineData("abcd", true)]
    [InlineData("abc", false)]
    [InlineData("abcdefghij1234", true)]
    [InlineData("abcdefghij12345", false)]
    [InlineData("pepe 22", false)]
    [InlineData("josé22", false)]
    [InlineData("pepe_22", false)]
    public void ElNombre(string nombre, bool valido) => Assert.Equal(valido, Registro.NombreValido(nombre));

    [Theory]
    [InlineData("abc12!", true)]
    [InlineData("abc12", false)]
    [InlineData("abcdefgh12345678", true)]
    [InlineData("abcdefgh123456789", false)]
    [InlineData("abc 123", false)]
    [InlineData("contraseña", false)]
    [InlineData("PEPE2024", false)]
    public void LaContrasena(string clave, bool valida) => Assert.Equal(valida, Registro.ClaveValida(clave, "pepe2024"));

    [Theory]
    [InlineData("pepe@ejemplo.com", true)]
    [InlineData("pepe@ejemplo", false)]
    [InlineData("@ejemplo.com", false)]
    [InlineData("pe pe@ejemplo.com", false)]
    [InlineData("pepe@@ejemplo.com", false)]
    [InlineData("pepe@ejemplo.", false)]
    public void ElEmail(string email, bool valido) => Assert.Equal(valido, Registro.EmailValido(email));

    [Fact]
    public void LaEsperaYLasClavesDeLasRespuestas()
    {
        // Anything over 60 seconds rounds up to whole minutes: (900 + 59) / 60 = 15 min. Below 60
        // the seconds are shown as they are. 7 has no entry, so it falls to reg_error.
        Assert.Equal(("15 min", "40 s"), (Registro.Espera(900), Registro.Espera(40)));
        Assert.Equal(("reg_pc_con_cuenta", "reg_certificado", "reg_error"), (Registro.Clave(2), Registro.Clave(101), Registro.Clave(7)));
    }

    [Fact]
    public void LaHuellaSimuladaDependeSoloDeLaSemilla()
    {
        Assert.Equal(Huella.Simulada("semilla"), Huella.Simulada("semilla"));
        Assert.NotEqual(Huella.Simulada("semilla"), Huella.Simulada("otra"));
        Assert.Matches("^[0-9a-f]{64}$", Huella.Simulada("semilla"));
    }
}
