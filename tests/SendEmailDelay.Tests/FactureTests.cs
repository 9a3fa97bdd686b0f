using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// btnFacture: login en Facture y emision de la guia INVOIC pendiente como documento Factura.
    /// El stand-in guarda cada emision en out/stubs/facture.
    /// </summary>
    public class FactureTests
    {
        static string Carpeta => Path.Combine(Entorno.Salida, "facture");

        public FactureTests()
        {
            Entorno.Sql("DELETE FROM guia");
            Entorno.Sql("INSERT INTO guia (codofi, congui, tipofacturanota, fecreggui, idecli, acquirername, acquirersurname, valpag) VALUES (@p0, @p1, 'INVOIC', @p2, @p3, @p4, @p5, @p6)",
                "BOG", "770001", new DateTime(2025, 3, 14, 10, 30, 0), "900123456-7", "Transportes", "Andinos", 350000L);
            if (Directory.Exists(Carpeta))
                Directory.Delete(Carpeta, true);
        }

        [Fact]
        public async Task EmiteLaGuiaPendienteComoFactura()
        {
            var respuesta = await Form1.EmisionFacturaElectronica();

            Assert.True(respuesta.isSuccess);
            var emision = JObject.Parse(File.ReadAllLines(Path.Combine(Carpeta, "emisiones.jsonl")).Single());
            Assert.Equal(respuesta.documentNumber, (string)emision["documentNumber"]);
            Assert.Equal(respuesta.UUID, (string)emision["UUID"]);
            Assert.Equal("770001|2025-03-14|10:30:00|900123456|Transportes Andinos", string.Join("|", emision["numero"],
                emision["fechaEmision"], emision["horaEmision"], emision["comprador"]["NumeroIdentificacion"], emision["comprador"]["RazonSocial"]));
            Assert.Equal(350000m, (decimal)emision["totales"]["General"]);
        }

        [Fact]
        public async Task ClaveErradaNoEmite()
        {
            // Mono arma AppSettings de nuevo en cada lectura, desde la configuracion que guarda su
            // sistema de configuracion: la clave se cambia ahi.
            object sistema = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var ajustes = ((Configuration)sistema.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sistema)).AppSettings.Settings;
            string clave = ajustes["Password"].Value;
            ajustes["Password"].Value = "clave-errada";
            try
            {
                var respuesta = await Form1.EmisionFacturaElectronica();
                Assert.False(respuesta.isSuccess);
            }
            finally
            {
                ajustes["Password"].Value = clave;
            }
            Assert.False(Directory.Exists(Carpeta));
        }
    }
}
