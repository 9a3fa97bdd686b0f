using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// Siigo: btnSIIGO (EmisionFacturaElectronicaSiigo), btnSIIGO_NC (EmisionNotaCreditoSiigo) y el
    /// proceso EnviarFacturaElectronicaSIIGO. El stand-in guarda cada documento en
    /// out/stubs/siigo/&lt;id&gt;.json; rechaza con 400 al cliente 999999999 y emite sin CUFE (sello
    /// rechazado) la factura del cliente 888888888.
    /// </summary>
    public class SiigoTests
    {
        static string Carpeta => Path.Combine(Entorno.Salida, "siigo");
        static string Correos => Path.Combine(Entorno.Salida, "correos");
        static int Hoy => DateTime.Now.Day;

        public SiigoTests()
        {
            Entorno.Sql("DELETE FROM guia");
            Entorno.Sql("DELETE FROM env_logfacturaelectronica");
            Entorno.Sql("DELETE FROM env_siigopago");
            Entorno.Sql("INSERT INTO env_siigopago (id_forma_pago, campo, code, item, payment_id) VALUES " +
                "(1, 'VALFLE', 'FLE', 'Flete', 541), (1, 'VALMAN', 'MAN', 'Manejo', 541), (2, 'VALFLE', 'FLE', 'Flete', 542), (2, 'VALMAN', 'MAN', 'Manejo', 542)");
            if (Directory.Exists(Carpeta))
                Directory.Delete(Carpeta, true);
            // CrearPDF escribe en FE_path_pdf (out/pdf/), relativo a la carpeta de trabajo, como
            // la tarea programada que corre desde la raiz.
            Directory.SetCurrentDirectory(Entorno.Raiz);
        }

        /// <summary>Guia de contado (placre 0, forma de pago 1) o de credito (forma de pago 2).</summary>
        static void Guia(string codofi, string congui, string tipo, DateTime registro, int codcli, int placre, int diaCorte, int diaFactura,
            string idecli, string empresa, long valfle, long valman)
        {
            Entorno.Sql("INSERT INTO guia (codofi, congui, tipofacturanota, fecreggui, codcli, codforpag, placre, diacorte, diafactura, idecli, id_identificacion, " +
                "nombre_companiaori, acquireraddress, adquireremail, telcli, zipcodcli, valpag, valfle, valman, valotr) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, 31, @p10, 'Calle 10 # 5-20', 'cliente@transportes.test', '3001234567', '11001', @p11, @p12, @p13, 0)",
                codofi, congui, tipo, registro, codcli, placre == 0 ? 1 : 2, placre, diaCorte, diaFactura, idecli, empresa, valfle + valman, valfle, valman);
        }

        static DataRow Fila(string codofi, string congui, string tipo = "INVOIC") =>
            Entorno.Consultar("SELECT emitida, consecutivodian::varchar AS consecutivodian, numfac, cufe, qr, pdfbase64, pdf_pendiente_enviar FROM guia " +
                "WHERE codofi = @p0 AND congui = @p1 AND tipofacturanota = @p2", codofi, congui, tipo).Rows[0];

        /// <summary>Documentos que guardo el stand-in: {tipo, recibido, documento}.</summary>
        static List<JObject> Documentos(string tipo) => !Directory.Exists(Carpeta) ? new List<JObject>()
            : Directory.GetFiles(Carpeta, "*.json").Select(f => JObject.Parse(File.ReadAllText(f))).Where(d => (string)d["tipo"] == tipo).ToList();

        static string Renglones(JObject guardado) =>
            string.Join(",", guardado["recibido"]["items"].Select(i => (string)i["code"] + "=" + (int)i["price"]));

        /// <summary>Una factura por guia de contado, con numero, CUFE y URL publica en la guia.</summary>
        [Fact]
        public async Task BotonSiigoEmiteLasGuiasDeContado()
        {
            Guia("001", "1001", "INVOIC", DateTime.Now.AddDays(-1), 10, 0, 1, 1, "900123456-7", "Transportes del Norte", 45000, 5000);
            Guia("001", "1002", "INVOIC", DateTime.Now.AddDays(-1), 11, 0, 1, 1, "800111222", "Comercial Andina SAS", 30000, 0);
            // Codigo de ciudad guardado sin su cero inicial (05001, Medellin).
            Entorno.Sql("UPDATE guia SET zipcodcli = '5001' WHERE congui = '1002'");

            await Form1.EmisionFacturaElectronicaSiigo();

            var facturas = Documentos("invoice");
            Assert.Equal(2, facturas.Count);
            Assert.Equal("05|05001", string.Join(",", facturas.Select(f => f["recibido"]["customer"]["address"]["city"])
                .Where(c => (string)c["city_code"] != "11001").Select(c => c["state_code"] + "|" + c["city_code"])));
            foreach (var (congui, identificacion, renglones) in new[] { ("1001", "900123456", "FLE=45000,MAN=5000"), ("1002", "800111222", "FLE=30000") })
            {
                var factura = facturas.Single(f => (string)f["recibido"]["customer"]["identification"] == identificacion);
                var documento = factura["documento"];
                var guia = Fila("001", congui);
                Assert.True((bool)guia["emitida"]);
                Assert.Equal((string)documento["number"], guia["consecutivodian"]);
                Assert.Equal((string)documento["id"], guia["numfac"]);
                Assert.Equal((string)documento["stamp"]["cufe"], guia["cufe"]);
                Assert.Equal((string)documento["public_url"], guia["qr"]);
                Assert.Equal(renglones, Renglones(factura));
                Assert.Equal("541", (string)factura["recibido"]["payments"][0]["id"]);
                // Cliente con NIT (tipo 31): empresa.
                Assert.Equal("Company|31", factura["recibido"]["customer"]["person_type"] + "|" + factura["recibido"]["customer"]["id_type"]);
            }
        }

        /// <summary>
        /// Credito: en su dia de facturacion, las guias del cliente registradas hasta el corte van
        /// en una sola factura (cargos y total sumados, guias listadas) y la relacionada recibe el
        /// mismo numero y CUFE. La registrada despues del corte y la del cliente con otro dia de
        /// facturacion esperan.
        /// </summary>
        [Fact]
        public async Task CreditoSeAgrupaPorClienteEnSuDiaDeFacturacionHastaElCorte()
        {
            int otroDia = Hoy % 28 + 1;
            Guia("002", "2001", "INVOIC", DateTime.Today.AddDays(-5), 77, 30, Hoy, Hoy, "901000111-2", "Comercial Andina SAS", 20000, 0);
            Guia("002", "2002", "INVOIC", DateTime.Today.AddDays(-3), 77, 30, Hoy, Hoy, "901000111-2", "Comercial Andina SAS", 10000, 5000);
            Guia("002", "2003", "INVOIC", DateTime.Now, 77, 30, Hoy, Hoy, "901000111-2", "Comercial Andina SAS", 7000, 0);
            Guia("004", "4001", "INVOIC", DateTime.Today.AddDays(-5), 88, 30, otroDia, otroDia, "830555444", "Ferreteria Central", 9000, 0);
            // La primera guia del cliente no trae manejo; la segunda si.
            Entorno.Sql("UPDATE guia SET valman = NULL WHERE congui = '2001'");

            await Form1.EmisionFacturaElectronicaSiigo();

            var factura = Documentos("invoice").Single();
            Assert.Equal("FLE=30000,MAN=5000", Renglones(factura));
            Assert.Equal(35000, (int)factura["recibido"]["payments"][0]["value"]);
            Assert.Equal("542", (string)factura["recibido"]["payments"][0]["id"]);
            Assert.Equal("Guias relacionadas (2): 0022001,0022002", (string)factura["recibido"]["observations"]);
            DataRow principal = Fila("002", "2001"), relacionada = Fila("002", "2002");
            Assert.Equal((string)factura["documento"]["id"], principal["numfac"]);
            Assert.True((bool)relacionada["emitida"]);
            Assert.Equal((string)factura["documento"]["number"], relacionada["consecutivodian"]);
            Assert.Equal((string)factura["documento"]["stamp"]["cufe"], relacionada["cufe"]);
            Assert.False((bool)Fila("002", "2003")["emitida"]);
            Assert.False((bool)Fila("004", "4001")["emitida"]);
        }

        /// <summary>
        /// Un dia de corte despues del fin del mes anterior (31 tras un mes de 30) cae en su ultimo
        /// dia: el cliente se factura y el lote sigue con las demas guias.
        /// </summary>
        [Fact]
        public async Task CorteDespuesDelFinDeMesCaeEnSuUltimoDia()
        {
            Guia("005", "5001", "INVOIC", DateTime.Today.AddDays(-40), 55, 30, 31, Hoy, "860111222", "Cliente Fin De Mes", 8000, 0);
            Guia("001", "1001", "INVOIC", DateTime.Now.AddDays(-1), 10, 0, 1, 1, "900123456-7", "Transportes del Norte", 45000, 5000);

            await Form1.EmisionFacturaElectronicaSiigo();

            Assert.True((bool)Fila("005", "5001")["emitida"]);
            Assert.True((bool)Fila("001", "1001")["emitida"]);
        }

        /// <summary>
        /// Una factura rechazada (400) deja la guia pendiente y registra la respuesta; una emitida
        /// sin CUFE avisa a EmailNovedadesAdministrativas y la guia queda con "CUFE NO GENERADO".
        /// </summary>
        [Fact]
        public async Task RechazoSeRegistraYFacturaSinCufeSeAvisaANovedades()
        {
            Guia("003", "3001", "INVOIC", DateTime.Now.AddDays(-1), 12, 0, 1, 1, "999999999", "Cliente Rechazado", 10000, 0);
            Guia("003", "3002", "INVOIC", DateTime.Now.AddDays(-1), 13, 0, 1, 1, "888888888", "Cliente Sin Cufe", 12000, 0);
            var previos = Directory.Exists(Correos) ? Directory.GetFiles(Correos) : new string[0];

            await Form1.EmisionFacturaElectronicaSiigo();

            Assert.False((bool)Fila("003", "3001")["emitida"]);
            var log = Entorno.Consultar("SELECT congui, clasificadorerror, paso FROM env_logfacturaelectronica ORDER BY id").Rows.Cast<DataRow>().ToList();
            Assert.Contains(log, r => (string)r["congui"] == "3001" && ((string)r["clasificadorerror"]).Contains("The customer 999999999 was rejected"));
            var sinCufe = Fila("003", "3002");
            Assert.True((bool)sinCufe["emitida"]);
            Assert.Equal("CUFE NO GENERADO", sinCufe["cufe"]);
            var correo = File.ReadAllText(Directory.GetFiles(Correos).Except(previos).Single());
            Assert.Contains("X-Envelope-To: <novedades@transportes.test>", correo);
            Assert.Contains("Subject: Error en la generacion del CUFE SIIGO", correo);
        }

        /// <summary>Cada nota credito acredita la factura Siigo de su guia y queda en la fila NC.</summary>
        [Fact]
        public async Task BotonSiigoNotaCreditoAcreditaLaFacturaDeLaGuia()
        {
            foreach (string tipo in new[] { "INVOIC", "NC" })
            {
                Guia("001", "1001", tipo, DateTime.Now.AddDays(-1), 10, 0, 1, 1, "900123456-7", "Transportes del Norte", 45000, 5000);
                Guia("001", "1002", tipo, DateTime.Now.AddDays(-1), 11, 0, 1, 1, "800111222", "Comercial Andina SAS", 30000, 0);
            }
            foreach (string congui in new[] { "1001", "1002" })
                File.Delete(Path.Combine(Entorno.Raiz, "out", "pdf", "001" + congui + "-FE.pdf"));
            await Form1.EmisionFacturaElectronicaSiigo();

            await Form1.EmisionNotaCreditoSiigo();

            var notas = Documentos("credit-note");
            Assert.Equal(2, notas.Count);
            foreach (var (congui, renglones) in new[] { ("1001", "FLE=45000,MAN=5000"), ("1002", "FLE=30000") })
            {
                string factura = (string)Fila("001", congui)["numfac"];
                var nota = notas.Single(n => (string)n["recibido"]["invoice"] == factura);
                var fila = Fila("001", congui, "NC");
                Assert.True((bool)fila["emitida"]);
                Assert.Equal((string)nota["documento"]["id"], fila["numfac"]);
                Assert.Equal((string)nota["documento"]["number"], fila["consecutivodian"]);
                Assert.Equal(renglones, Renglones(nota));
                Assert.True(File.Exists(Path.Combine(Entorno.Raiz, "out", "pdf", "001" + congui + "-FE.pdf")));
            }
        }

        /// <summary>
        /// Las notas de un cliente de credito vencidas van en una sola nota, con los cargos de todas
        /// sus guias y la relacionada tambien acreditada; una nota rechazada se registra.
        /// </summary>
        [Fact]
        public async Task NotasDeCreditoAgrupadasLlevanLosCargosDeTodasYRechazoSeRegistra()
        {
            foreach (string tipo in new[] { "INVOIC", "NC" })
            {
                Guia("002", "2001", tipo, DateTime.Today.AddDays(-5), 77, 1, Hoy, Hoy, "901000111-2", "Comercial Andina SAS", 20000, 0);
                Guia("002", "2002", tipo, DateTime.Today.AddDays(-3), 77, 1, Hoy, Hoy, "901000111-2", "Comercial Andina SAS", 10000, 5000);
            }
            Guia("006", "6001", "NC", DateTime.Now.AddDays(-1), 14, 0, 1, 1, "800333444", "Cliente Sin Factura", 9000, 0);
            await Form1.EmisionFacturaElectronicaSiigo();

            await Form1.EmisionNotaCreditoSiigo();

            var nota = Documentos("credit-note").Single();
            Assert.Equal("FLE=30000,MAN=5000", Renglones(nota));
            Assert.Equal(35000, (int)nota["recibido"]["payments"][0]["value"]);
            var relacionada = Fila("002", "2002", "NC");
            Assert.True((bool)relacionada["emitida"]);
            Assert.Equal((string)nota["documento"]["number"], relacionada["consecutivodian"]);
            Assert.False((bool)Fila("006", "6001", "NC")["emitida"]);
            Assert.Contains("invoice", (string)Entorno.Consultar("SELECT clasificadorerror FROM env_logfacturaelectronica WHERE congui = '6001'").Rows[0][0]);
        }

        /// <summary>
        /// El proceso programado emite cada guia, guarda numero y PDF; la factura rechazada no
        /// recibe PDF y se registra con la respuesta del servicio.
        /// </summary>
        [Fact]
        public void ProcesoSiigoGuardaNumeroYPdfYNoDaPdfAlRechazo()
        {
            Guia("001", "1001", "INVOIC", DateTime.Now.AddDays(-1), 10, 0, 1, 1, "900123456-7", "Transportes del Norte", 45000, 5000);
            Guia("001", "1002", "INVOIC", DateTime.Now.AddDays(-1), 11, 0, 1, 1, "800111222", "Comercial Andina SAS", 30000, 0);
            Guia("003", "3001", "INVOIC", DateTime.Now.AddDays(-1), 12, 0, 1, 1, "999999999", "Cliente Rechazado", 10000, 0);

            Assert.Equal(0, Entorno.Ejecutar("EnviarFacturaElectronicaSIIGO"));

            var facturas = Documentos("invoice");
            Assert.Equal(2, facturas.Count);
            foreach (var (congui, identificacion, total) in new[] { ("1001", "900123456", 50000), ("1002", "800111222", 30000) })
            {
                var factura = facturas.Single(f => (string)f["recibido"]["customer"]["identification"] == identificacion);
                var guia = Fila("001", congui);
                Assert.True((bool)guia["emitida"]);
                Assert.Equal((string)factura["documento"]["number"], guia["consecutivodian"]);
                Assert.Equal(total, (int)factura["recibido"]["payments"][0]["value"]);
                Assert.True((bool)guia["pdf_pendiente_enviar"]);
                Assert.NotEmpty((string)guia["pdfbase64"]);
                Assert.Equal("Company|31", factura["recibido"]["customer"]["person_type"] + "|" + factura["recibido"]["customer"]["id_type"]);
            }
            var rechazada = Fila("003", "3001");
            Assert.False((bool)rechazada["emitida"]);
            Assert.False((bool)rechazada["pdf_pendiente_enviar"]);
            Assert.Equal(DBNull.Value, rechazada["pdfbase64"]);
            Assert.Contains("The customer 999999999 was rejected",
                (string)Entorno.Consultar("SELECT mensaje FROM env_logfacturaelectronica WHERE congui = '3001'").Rows[0]["mensaje"]);
        }
    }
}
