/*
 * Calls the static emission method in process, not through the executable, and inspects the JSON
 * and XML records the billing service writes for each emission. Two pending INVOIC guides are
 * seeded before each test; a successful run must issue each once and copy UUID and document number
 * back to the guide, and a second run must find nothing left. Another test swaps the password in
 * Mono's configuration for one call and restores it afterwards.
 */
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
    /// btnFacture: login en Facture y emision de cada guia INVOIC pendiente como documento Factura;
    /// las emitidas quedan facturadas. El stand-in guarda cada emision en out/stubs/facture.
    /// </summary>
    public class FactureTests
    {
        static string Carpeta => Path.Combine(Entorno.Salida, "facture");

        /// <summary>
        /// Both guides share date, time, client and value 350000, so the first emission's fields
        /// can be checked exactly.
        /// </summary>
        public FactureTests()
        {
            Entorno.Sql("DELETE FROM guia");
            foreach (var guia in new[] { "770001", "770002" })
                Entorno.Sql("INSERT INTO guia (codofi, congui, tipofacturanota, fecreggui, idecli, acquirername, acquirersurname, valpag) VALUES (@p0, @p1, 'INVOIC', @p2, @p3, @p4, @p5, @p6)",
                    "BOG", guia, new DateTime(2025, 3, 14, 10, 30, 0), "900123456-7", "Transportes", "Andinos", 350000L);
            if (Directory.Exists(Carpeta))
                Directory.Delete(Carpeta, true);
        }

        [Fact]
        public async Task EmiteCadaGuiaPendienteUnaVezYLaDejaFacturada()
        {
            var respuesta = await Form1.EmisionFacturaElectronica();

            Assert.True(respuesta.isSuccess);
            var emisiones = File.ReadAllLines(Path.Combine(Carpeta, "emisiones.jsonl")).Select(JObject.Parse).ToList();
            Assert.Equal(new[] { "770001", "770002" }, emisiones.Select(e => (string)e["numero"]));
            var emision = emisiones[0];
            // Date and time are split from fecreggui, the identification loses the part after the
            // dash (900123456-7 becomes 900123456) and the business name joins name and surname
            // with a space.
            Assert.Equal("2025-03-14|10:30:00|900123456|Transportes Andinos", string.Join("|",
                emision["fechaEmision"], emision["horaEmision"], emision["comprador"]["NumeroIdentificacion"], emision["comprador"]["RazonSocial"]));
            Assert.Equal(350000m, (decimal)emision["totales"]["General"]);
            // Todos los totales van como importes, tambien Base.
            var totales = System.Xml.Linq.XDocument.Load(Path.Combine(Carpeta, "1.xml")).Root.Element("Totales");
            Assert.All(totales.Attributes(), a => decimal.Parse(a.Value, System.Globalization.CultureInfo.InvariantCulture));
            // The returned response describes the last emission, that of the second guide.
            Assert.Equal(respuesta.documentNumber, (string)emisiones[1]["documentNumber"]);

            var guias = Entorno.Consultar("SELECT congui, emitida, cufe, numfac, qr FROM guia ORDER BY congui");
            for (int i = 0; i < 2; i++)
            {
                Assert.True((bool)guias.Rows[i]["emitida"]);
                Assert.Equal((string)emisiones[i]["UUID"], guias.Rows[i]["cufe"]);
                Assert.Equal((string)emisiones[i]["documentNumber"], guias.Rows[i]["numfac"]);
            }
            Assert.Equal(respuesta.QR, guias.Rows[1]["qr"]);

            // With both guides issued, a second call returns null and sends nothing.
            Assert.Null(await Form1.EmisionFacturaElectronica());
            Assert.Equal(2, File.ReadAllLines(Path.Combine(Carpeta, "emisiones.jsonl")).Length);
        }

        [Fact]
        public async Task ClaveErradaNoEmite()
        {
            // Mono arma AppSettings de nuevo en cada lectura, desde la configuracion que guarda su
            // sistema de configuracion: la clave se cambia ahi.
            object sistema = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Changing the Password entry in this collection changes what the next AppSettings
            // read returns; the finally block puts the original back so later tests log in
            // normally.
            var ajustes = ((Configuration)sistema.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sistema)).AppSettings.Settings;
            string clave = ajustes["Password"].Value;
            ajustes["Password"].Value = "clave-errada";
            try
            {
                var respuesta = await Form1.EmisionFacturaElectronica();
                Assert.False(respuesta.isSuccess);
                Assert.Equal(0L, Entorno.Consultar("SELECT count(*) FROM guia WHERE emitida").Rows[0][0]);
            }
            finally
            {
                ajustes["Password"].Value = clave;
            }
            // The folder, deleted by the constructor, is never created because a failed login
            // issues nothing.
            Assert.False(Directory.Exists(Carpeta));
        }
    }
}
