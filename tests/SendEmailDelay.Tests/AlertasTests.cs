using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// Alertas de vencimiento por correo (button1, o el argumento ComprobarCorreosVencimiento):
    /// documentos que vencen dentro de DiasAlertas, suprimidos tras CantidadAlertas envios del
    /// mismo tipo, registrados en trp_registroenviocorreos y enviados con copia a
    /// EmailNovedadesAdministrativas.
    /// </summary>
    public class AlertasTests
    {
        /// <summary>
        /// The send limit per alert type comes from the test project's CantidadAlertas setting, and
        /// a missing key gives 0 through Convert.ToInt32(null). The tests build the counts Cantidad
        /// and Cantidad - 1 from it.
        /// </summary>
        static readonly int Cantidad = Convert.ToInt32(ConfigurationManager.AppSettings["CantidadAlertas"]);

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every one. The
        /// single company row supplies the name that the mails show in bold.
        /// </summary>
        public AlertasTests()
        {
            foreach (var tabla in new[] { "trp_registroenviocorreos", "trp_fuec", "trp_vehiculo", "trp_tercero", "trp_conductor", "trp_empresa" })
                Entorno.Sql("DELETE FROM " + tabla);
            Entorno.Sql("INSERT INTO trp_empresa (nombre) VALUES ('Transportes Andinos S.A.S.')");
            string carpeta = Path.Combine(Entorno.Salida, "correos");
            if (Directory.Exists(carpeta)) Directory.Delete(carpeta, true);
        }

        /// <summary>
        /// Either nombre or compania may be empty. The greeting uses nombre and falls back to
        /// compania, as the third test asserts.
        /// </summary>
        static void Tercero(int id, string nombre, string compania, string email) =>
            Entorno.Sql("INSERT INTO trp_tercero (id, nombre, compania, email) VALUES (@p0, @p1, @p2, @p3)", id, nombre, compania, email);

        /// <summary>Vehiculo del tercero con un documento (columna de trp_vehiculo) que vence en dias.</summary>
        static void Vehiculo(int id, int tercero, string placa, string columna, int dias) =>
            Entorno.Sql("INSERT INTO trp_vehiculo (id, idtercero, placa, tarjetaoperacion, " + columna + ") VALUES (@p0, @p1, @p2, @p3, current_date + @p4)", id, tercero, placa, "TO-" + id, dias);

        static void Registro(int tercero, int tipo, int envios) =>
            Entorno.Sql("INSERT INTO trp_registroenviocorreos (idtercero, diaantes, numenvios, id_tipoenviocorreo) VALUES (@p0, true, @p2, @p1)", tercero, tipo, envios);

        static string[] Registros() =>
            Entorno.Consultar("SELECT idtercero, id_tipoenviocorreo, numenvios FROM trp_registroenviocorreos ORDER BY idtercero, id_tipoenviocorreo")
                .AsEnumerable().Select(r => r[0] + "/" + r[1] + "=" + r[2]).ToArray();

        /// <summary>
        /// Each stored mail starts with X-Envelope-From, so element 1 after splitting on CRLF is
        /// the first X-Envelope-To line, which these tests expect to be the alerted owner or
        /// driver.
        /// </summary>
        static string[] Destinatarios() =>
            Entorno.Correos().Select(c => c.Split(new[] { "\r\n" }, StringSplitOptions.None)[1]).ToArray();

        [Fact]
        public void AlertasVencimientoSeEnvianConCopiaYSeRegistran()
        {
            Tercero(101, "Ana Propietaria", null, "ana@correo.test");
            // An offset of 0 falls due today, which the mail words as "vence hoy".
            Vehiculo(201, 101, "ABC123", "fechavenctarjetaoperacion", 0);
            Tercero(102, "", "Flota Sur Ltda", "flota@correo.test");
            Vehiculo(202, 102, "XYZ987", "fechavencimientosoat", 3);
            Tercero(103, "Carlos Alertado", null, "carlos@correo.test");
            Vehiculo(203, 103, "RCC555", "fechavenrcc", 2);
            // 103 has already reached the limit for RCC (tipo 6), so its expiring RCC sends
            // nothing and its count stays at Cantidad.
            Registro(103, 6, Cantidad);
            // An empty email gives no mail and no registro row for 104.
            Tercero(104, "Sin Correo", null, "");
            Vehiculo(204, 104, "NOM001", "fechavenpreventiva", 1);
            // Drivers live in trp_conductor and are logged under their own id, 301, with tipo 3.
            Entorno.Sql("INSERT INTO trp_conductor (id, nombre, email, licencia, vigencialicencia) VALUES (301, 'Pedro Conductor', 'pedro@correo.test', 'LIC-4455', current_date + 4)");

            Assert.Equal(0, Entorno.Ejecutar("ComprobarCorreosVencimiento"));

            var correos = Entorno.Correos();
            Assert.Equal(new[] { "X-Envelope-To: <ana@correo.test>", "X-Envelope-To: <flota@correo.test>", "X-Envelope-To: <pedro@correo.test>" }, Destinatarios());
            Assert.All(correos, c => Assert.Contains("Cc: novedades@transportes.test", c));
            Assert.All(correos, c => Assert.Contains("<strong>Transportes Andinos S.A.S.</strong>", c));
            Assert.Contains("La tarjeta de operaci&oacute;n vence hoy", correos[0]);
            Assert.Contains("El SOAT vence en 3 dias", correos[1]);
            Assert.Contains("LIC-4455", correos[2]);
            Assert.Equal(new[] { "101/1=1", "102/2=1", "103/6=" + Cantidad, "301/3=1" }, Registros());
        }

        [Fact]
        public void AlertaSeSuprimeAlAlcanzarCantidadAlertasDelMismoTipo()
        {
            // 111: su RCC ya llego a CantidadAlertas; 112: llego, pero con otro tipo (RCC) y vence
            // su tecnomecanica; 113: a su preventiva le falta un envio.
            Tercero(111, "Uno", null, "uno@correo.test");
            Vehiculo(211, 111, "AAA111", "fechavenrcc", 2);
            Registro(111, 6, Cantidad);
            Tercero(112, "Dos", null, "dos@correo.test");
            Vehiculo(212, 112, "BBB222", "fechavenctecnicomecanica", 2);
            Registro(112, 6, Cantidad);
            Tercero(113, "Tres", null, "tres@correo.test");
            Vehiculo(213, 113, "CCC333", "fechavenpreventiva", 2);
            Registro(113, 5, Cantidad - 1);

            using (var form = new Form1())
            {
                form.ComprobarCorreosVencimiento(false);
                // On the first pass, 111 is suppressed, 112 gets a new tipo 4 row at 1 next to its
                // RCC row at the limit, and 113's preventive count goes from Cantidad - 1 to
                // Cantidad.
                Assert.Equal(new[] { "X-Envelope-To: <dos@correo.test>", "X-Envelope-To: <tres@correo.test>" }, Destinatarios());
                Assert.Equal(new[] { "111/6=" + Cantidad, "112/4=1", "112/6=" + Cantidad, "113/5=" + Cantidad }, Registros());

                // El envio suma en el mismo registro, asi que la preventiva ya no sale.
                form.ComprobarCorreosVencimiento(false);
                Assert.Equal(new[] { "X-Envelope-To: <dos@correo.test>", "X-Envelope-To: <tres@correo.test>", "X-Envelope-To: <dos@correo.test>" }, Destinatarios());
                Assert.Equal(new[] { "111/6=" + Cantidad, "112/4=2", "112/6=" + Cantidad, "113/5=" + Cantidad }, Registros());
            }
        }

        [Fact]
        public void AvisoDiceHoyMananaOEnNDiasYSaludaALaCompaniaSinNombre()
        {
            Tercero(121, "", "Flota Sur Ltda", "flota@correo.test");
            Vehiculo(221, 121, "SOA121", "fechavencimientosoat", 0);
            Tercero(122, "Rosa Rcc", "Rosa SAS", "rosa@correo.test");
            Vehiculo(222, 122, "RCC122", "fechavenrcc", 3);
            Entorno.Sql("INSERT INTO trp_conductor (id, nombre, email, licencia, vigencialicencia) VALUES (321, 'Pedro Conductor', 'pedro@correo.test', 'LIC-1', current_date + 1)");

            using (var form = new Form1())
            {
                // The address passed first is not where these mails go: the first envelope
                // recipient is each owner's or driver's stored email. The last argument is the
                // vehicle id, which is empty for the driver licence.
                form.PlantillaVencimientoLicencia("otro@correo.test", "Alerta", 121, "VENCIMIENTOPROPIETARIOSOAT", "221");
                form.PlantillaVencimientoLicencia("otro@correo.test", "Alerta", 321, "VENCIMIENTOLICENCIACONDUCTOR", "");
                form.PlantillaVencimientoLicencia("otro@correo.test", "Alerta", 122, "FECHAVENRCC", "222");
            }

            var correos = Entorno.Correos();
            Assert.Equal(new[] { "X-Envelope-To: <flota@correo.test>", "X-Envelope-To: <pedro@correo.test>", "X-Envelope-To: <rosa@correo.test>" }, Destinatarios());
            Assert.Contains("Se&ntilde;or(a).Flota Sur Ltda.", correos[0]);
            Assert.Contains("El SOAT vence hoy.", correos[0]);
            // The days left choose the wording: 0 gives hoy, 1 gives mañana and 3 gives en 3 dias.
            Assert.Contains("Su licencia de conducci&oacute;n vence mañana.", correos[1]);
            Assert.Contains("Se&ntilde;or(a).Rosa Rcc.", correos[2]);
            Assert.Contains("EL RCC vence en 3 dias.", correos[2]);
        }
    }
}
