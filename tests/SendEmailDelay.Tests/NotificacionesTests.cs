/*
 * Runs both push jobs, as processes or by calling the public form methods, against freshly seeded
 * driver, maintenance and biosafety tables, and reads the pushes back from push.jsonl in send
 * order. Maintenance pushes go to drivers who have both a history row and a driver record, titled
 * with their current kilometres and listing the parameter's questions in the listed order.
 * Biosafety pushes go to drivers with no compliant control dated today.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// Notificaciones push a conductores: NotificacionesPush (preguntas de mantenimiento del rango
    /// de kilometros de su parametro) y NotificacionesPushBioPre (recordatorio a quien no ha
    /// cumplido hoy el control de bioseguridad). El stand-in deja cada push en push.jsonl.
    /// </summary>
    public class NotificacionesTests
    {
        static string ArchivoPush => Path.Combine(Entorno.Salida, "push.jsonl");

        /// <summary>
        /// Empties the five tables and seeds questions 1 to 5, which the parameters refer to by id.
        /// </summary>
        public NotificacionesTests()
        {
            foreach (var tabla in new[] { "trp_historicomtoparametros", "trp_parametrosmto", "trp_sispreguntamto", "trp_bioseguridad", "trp_conductor" })
                Entorno.Sql("DELETE FROM " + tabla);
            Entorno.Sql(@"INSERT INTO trp_sispreguntamto (id, sis_pregunta) VALUES (1, 'Revisar nivel de aceite'), (2, 'Revisar pastillas de freno'),
                          (3, 'Rotar llantas'), (4, 'Cambiar filtro de aire'), (5, 'Revisar liquido refrigerante')");
            File.Delete(ArchivoPush);
        }

        /// <summary>
        /// Driver id equals codusu, and || builds the name, so codusu 501 gives Conductor 501.
        /// </summary>
        static void Conductor(int codusu, string identificacion) =>
            Entorno.Sql("INSERT INTO trp_conductor (id, nombre, codusu, identificationid) VALUES (@p0, 'Conductor ' || @p0, @p0, @p1)", codusu, identificacion);

        /// <summary>
        /// controlmto holds comma-separated question ids; ON CONFLICT DO NOTHING lets two history
        /// rows share one parameter.
        /// </summary>
        static void Historico(int parametro, string preguntas, int rango, int codusu, int kilometros)
        {
            Entorno.Sql("INSERT INTO trp_parametrosmto (id, controlmto, rangokl) VALUES (@p0, @p1, @p2) ON CONFLICT DO NOTHING", parametro, preguntas, rango);
            Entorno.Sql("INSERT INTO trp_historicomtoparametros (id_parametro, codusu, klactual) VALUES (@p0, @p1, @p2)", parametro, codusu, kilometros);
        }

        /// <summary>Control de bioseguridad hecho hoy (dias = 0) o antes, a la hora dada.</summary>
        static void Control(int codusu, int dias, string hora, bool cumple) =>
            Entorno.Sql("INSERT INTO trp_bioseguridad (codusu, fecha, cumple) VALUES (@p0, current_date + @p1 + @p2::time, @p3)", codusu, dias, hora, cumple);

        static JObject[] Pushes() =>
            File.Exists(ArchivoPush) ? File.ReadAllLines(ArchivoPush).Select(JObject.Parse).ToArray() : new JObject[0];

        /// <summary>
        /// Recipients in send order, taken from the push data.
        /// </summary>
        static string[] Destinos() => Pushes().Select(p => (string)p["data"]["identificationId"]).ToArray();

        /// <summary>
        /// Splits on newlines and trims carriage returns; a body ending in a newline gives a final
        /// empty line.
        /// </summary>
        static string[] Lineas(JObject push) => ((string)push["body"]).Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

        [Fact]
        public void NotificacionesPushEnviaLasPreguntasDelRangoDeCadaConductor()
        {
            Conductor(501, "CC-1010");
            Conductor(502, "CC-2020");
            // Driver 501 is at 5120 km with parameter 11 (range 5000, questions 1 and 2); 502 is
            // at 10340 with parameter 12 (range 10000, questions 3 to 5).
            Historico(11, "1,2", 5000, 501, 5120);
            Historico(12, "3,4,5", 10000, 502, 10340);

            Assert.Equal(0, Entorno.Ejecutar("NotificacionesPush"));

            var pushes = Pushes();
            Assert.Equal(new[] { "CC-1010", "CC-2020" }, Destinos());
            Assert.All(pushes, p => Assert.Equal("/topics/all", (string)p["to"]));
            Assert.Equal("Rango segun su KL: 5120", (string)pushes[0]["title"]);
            Assert.Equal("Rango segun su KL: 10340", (string)pushes[1]["title"]);
            // The title carries klactual and the body the parameter's range, then one question per
            // line.
            Assert.Equal(new[] { "Buen dia, Sr Conductor recuerda realizar los siguientes MTO cuando llegues a 5000KM:",
                "Revisar nivel de aceite", "Revisar pastillas de freno", "" }, Lineas(pushes[0]));
            Assert.Equal(new[] { "Buen dia, Sr Conductor recuerda realizar los siguientes MTO cuando llegues a 10000KM:",
                "Rotar llantas", "Cambiar filtro de aire", "Revisar liquido refrigerante", "" }, Lineas(pushes[1]));
        }

        [Fact]
        public void NotificacionesPushBioPreRecuerdaAQuienNoCumplioHoy()
        {
            Conductor(501, "CC-1010");
            Conductor(502, "CC-2020");
            Conductor(503, "CC-3030");
            // 501 complied today and gets no push; 502's control today failed and 503 complied
            // only yesterday, so both get the reminder.
            Control(501, 0, "07:45", true);
            Control(502, 0, "08:10", false);
            Control(503, -1, "09:00", true);

            Assert.Equal(0, Entorno.Ejecutar("NotificacionesPushBioPre"));

            var pushes = Pushes();
            Assert.Equal(new[] { "CC-2020", "CC-3030" }, Destinos());
            Assert.All(pushes, p => Assert.Equal("Registro De Control", (string)p["title"]));
            Assert.All(pushes, p => Assert.StartsWith("Buen dia sr Operador, Recuerda realizar las preguntas de control de bioseguridad", (string)p["body"]));
        }

        [Fact]
        public void PushLlevaUnaPreguntaPorLineaSoloSiElConductorTieneIdentificacion()
        {
            Conductor(601, "CC-6060");
            // Two history rows on parameter 21, but only 601 has a driver record, so 602 gets no
            // push.
            Historico(21, "5,3,1", 15000, 601, 15010);
            Historico(21, "5,3,1", 15000, 602, 15500);

            using (var form = new Form1())
                form.NotificacionesPush();

            var pushes = Pushes();
            Assert.Equal(new[] { "CC-6060" }, Destinos());
            // Questions follow the order 5,3,1 given in controlmto, not their ids.
            Assert.Equal(new[] { "Buen dia, Sr Conductor recuerda realizar los siguientes MTO cuando llegues a 15000KM:",
                "Revisar liquido refrigerante", "Rotar llantas", "Revisar nivel de aceite", "" }, Lineas(pushes[0]));
        }

        [Fact]
        public void VentanaDeHoyVaDeLaMedianocheHastaLas2359()
        {
            // Cumplen hoy a las 00:00 y a las 23:30 (dentro de la ventana); ayer a las 23:58 no cuenta.
            Conductor(701, "CC-7070");
            Conductor(702, "CC-7171");
            Conductor(703, "CC-7272");
            // Only 703 lacks a compliant control today, so only it is reminded.
            Control(701, 0, "00:00", true);
            Control(702, 0, "23:30", true);
            Control(703, -1, "23:58", true);

            using (var form = new Form1())
                form.NotificacionesPushBioPre();

            Assert.Equal(new[] { "CC-7272" }, Destinos());
        }
    }
}
