using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// Cola de correos (SenEmailDelay: pendientes; SenEmailDelayRetenidos: retenidos): cada fila
    /// sale por su servidor SMTP, con SMS al celular de 10 digitos tras un envio, y su estado
    /// queda en env_emaildelay ("Correo Enviado" o el error SMTP).
    /// </summary>
    public class CorreosTests
    {
        static string ArchivoSms => Path.Combine(Entorno.Salida, "sms.jsonl");

        public CorreosTests()
        {
            Entorno.Sql("DELETE FROM env_emaildelay");
            string carpeta = Path.Combine(Entorno.Salida, "correos");
            if (Directory.Exists(carpeta)) Directory.Delete(carpeta, true);
            File.Delete(ArchivoSms);
        }

        /// <summary>
        /// The row id also builds the subject "Guia &lt;id&gt;" and the SMS text "Guia &lt;id&gt;
        /// despachada". celular decides the SMS, and retenido decides which run picks the row up.
        /// </summary>
        static void Encolar(int id, string para, string celular, bool retenido) =>
            Entorno.Sql(@"INSERT INTO env_emaildelay (id, ""from"", ""to"", intpuerto, subject, body, isbodyhtml, emailpassword, host, enablessl, celular, mensajemsn, retenido)
                          VALUES (@p0, 'despachos@transportes.test', @p1, 2525, 'Guia ' || @p0, '<p>Guia despachada</p>', true, 'clave-smtp', '127.0.0.1', false, @p2, 'Guia ' || @p0 || ' despachada', @p3)",
                id, para, celular, retenido);

        static string[] Destinatarios() =>
            Entorno.Correos().Select(c => c.Split(new[] { "\r\n" }, StringSplitOptions.None)[1]).ToArray();

        /// <summary>
        /// Each line is cut just before its ,"time" field, leaving for example
        /// {"number":"3001234567","text":"Guia 1 despachada". A missing file means no SMS was sent.
        /// </summary>
        static string[] Sms() =>
            File.Exists(ArchivoSms) ? File.ReadAllLines(ArchivoSms).Select(l => l.Substring(0, l.IndexOf(",\"time\""))).ToArray() : new string[0];

        /// <summary>
        /// A sent row reads like "1|True|Correo Enviado"; a row left in the queue with no mensaje
        /// reads "3|False|".
        /// </summary>
        static string[] Estados() =>
            Entorno.Consultar("SELECT id, enviado, mensaje FROM env_emaildelay ORDER BY id")
                .AsEnumerable().Select(r => r[0] + "|" + r[1] + "|" + r[2]).ToArray();

        [Fact]
        public void SenEmailDelayEnviaLosPendientesConSuSmsUnaSolaVez()
        {
            Encolar(1, "cliente1@correo.test", "3001234567", false);
            // Celular "0" does not have ten digits, so row 2 is mailed without an SMS.
            Encolar(2, "cliente2@correo.test", "0", false);
            Encolar(3, "cliente3@correo.test", "3109876543", true);

            // The second run must change nothing: sent rows are not mailed again and no SMS
            // repeats.
            for (int corrida = 0; corrida < 2; corrida++)
            {
                Assert.Equal(0, Entorno.Ejecutar("SenEmailDelay"));
                Assert.Equal(new[] { "X-Envelope-To: <cliente1@correo.test>", "X-Envelope-To: <cliente2@correo.test>" }, Destinatarios());
                Assert.Equal(new[] { "{\"number\":\"3001234567\",\"text\":\"Guia 1 despachada\"" }, Sms());
                Assert.Equal(new[] { "1|True|Correo Enviado", "2|True|Correo Enviado", "3|False|" }, Estados());
            }
        }

        [Fact]
        public void SenEmailDelayRetenidosEnviaSoloLosRetenidos()
        {
            Encolar(1, "cliente1@correo.test", "3001234567", false);
            Encolar(3, "cliente3@correo.test", "3109876543", true);

            Assert.Equal(0, Entorno.Ejecutar("SenEmailDelayRetenidos"));

            Assert.Equal(new[] { "X-Envelope-To: <cliente3@correo.test>" }, Destinatarios());
            Assert.Contains("<p>Guia despachada</p>", Entorno.Correos()[0]);
            Assert.Equal(new[] { "{\"number\":\"3109876543\",\"text\":\"Guia 3 despachada\"" }, Sms());
            Assert.Equal(new[] { "1|False|", "3|True|Correo Enviado" }, Estados());
        }

        [Fact]
        public void SmsSoloTrasUnEnvioYParaCelularDeDiezDigitos()
        {
            // Nine and eleven digits get the mail but no SMS. Row 3 has ten digits, yet its mail
            // is refused, so it gets no SMS either.
            Encolar(1, "nueve@correo.test", "300123456", false);
            Encolar(2, "once@correo.test", "30012345678", false);
            Encolar(3, "nadie@rechazo.test", "3005556677", false);
            Encolar(4, "sin arroba.test", "3009998877", false);
            Encolar(5, "diez@correo.test", "3001112233", false);

            // Con la entrada estandar abierta, un rechazo no espera a la consola.
            Assert.Equal(0, Entorno.Ejecutar("SenEmailDelay"));

            Assert.Equal(new[] { "X-Envelope-To: <nueve@correo.test>", "X-Envelope-To: <once@correo.test>", "X-Envelope-To: <diez@correo.test>" }, Destinatarios());
            Assert.Equal(new[] { "{\"number\":\"3001112233\",\"text\":\"Guia 5 despachada\"" }, Sms());
            var estados = Estados();
            // Rows 3 and 4 sit at positions 2 and 3 and are checked separately below.
            Assert.Equal(new[] { "1|True|Correo Enviado", "2|True|Correo Enviado", "5|True|Correo Enviado" }, estados.Where((e, i) => i != 2 && i != 3));
            // El rechazo del servidor y la direccion mal formada quedan como estado y sacan la fila
            // de la cola.
            Assert.StartsWith("3|True|Email: ", estados[2]);
            Assert.StartsWith("4|True|Email: ", estados[3]);
        }

        [Fact]
        public void SmsLlevaElTextoCompletoConSusSimbolos()
        {
            Encolar(1, "cliente1@correo.test", "3001234567", false);
            // The characters #, & and + must reach the SMS text unchanged.
            Entorno.Sql("UPDATE env_emaildelay SET mensajemsn = 'Guia 1 #45: caja & sobre + 2' WHERE id = 1");

            // The queue is sent in-process on a Form1, rather than by starting the program with an
            // argument.
            using (var form = new Form1())
                form.SenEmailDelay();

            Assert.Equal(new[] { "{\"number\":\"3001234567\",\"text\":\"Guia 1 #45: caja & sobre + 2\"" }, Sms());
        }
    }
}
