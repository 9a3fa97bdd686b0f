using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// What the tests share: the checkout, the program's start with a process name (as the
    /// scheduled task runs it), the database behind the SQL Server stand-in and the stand-ins'
    /// output folder. .ci/run starts the database and the stand-ins before the tests.
    /// </summary>
    public static class Entorno
    {
        public static readonly string Raiz = BuscarRaiz();
        public static string Salida => Path.Combine(Raiz, "out", "stubs");

        /// <summary>Mails kept by the SMTP stand-in, oldest first: headers, then the body decoded.</summary>
        public static string[] Correos()
        {
            string carpeta = Path.Combine(Salida, "correos");
            string[] archivos = Directory.Exists(carpeta) ? Directory.GetFiles(carpeta, "*.eml") : new string[0];
            Array.Sort(archivos, StringComparer.Ordinal);
            return Array.ConvertAll(archivos, archivo =>
            {
                string texto = File.ReadAllText(archivo);
                int cuerpo = texto.IndexOf("\r\n\r\n");
                return texto.Contains("Content-Transfer-Encoding: base64")
                    ? texto.Substring(0, cuerpo) + "\r\n\r\n" + System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(texto.Substring(cuerpo)))
                    : texto;
            });
        }

        static string BuscarRaiz()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "SendEmailDelay.slnx")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        /// <summary>Starts the program with a process name and waits until it closes.</summary>
        public static int Ejecutar(string proceso)
        {
            var inicio = new ProcessStartInfo("mono", "--debug src/bin/Debug/net48/SendEmailDelay.exe " + proceso)
            {
                WorkingDirectory = Raiz,
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            inicio.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Standard input stays open, as a terminal that nobody types into.
            using (var programa = Process.Start(inicio))
            {
                Assert.True(programa.WaitForExit(180000), "the program did not close after " + proceso);
                return programa.ExitCode;
            }
        }

        public static DataTable Consultar(string sql, params object[] valores)
        {
            using (var cnn = new SqlConnection(ConfigurationManager.AppSettings["connectionStringBD"]))
            using (var cmd = Comando(cnn, sql, valores))
            {
                var tabla = new DataTable();
                new SqlDataAdapter(cmd).Fill(tabla);
                return tabla;
            }
        }

        public static void Sql(string sql, params object[] valores)
        {
            using (var cnn = new SqlConnection(ConfigurationManager.AppSettings["connectionStringBD"]))
            using (var cmd = Comando(cnn, sql, valores))
            {
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        static SqlCommand Comando(SqlConnection cnn, string sql, object[] valores)
        {
            var cmd = new SqlCommand(sql, cnn);
            for (int i = 0; i < valores.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
            return cmd;
        }
    }
}
