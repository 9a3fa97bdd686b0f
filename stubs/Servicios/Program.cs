// Stand-ins for the outside services the program calls (none of them can be reached here):
// one process on 127.0.0.1 that hosts the SOAP services (WCF, basicHttpBinding), the REST
// services (tax API, Siigo, Facture, warehouse, SMS gateway, push) and an SMTP server.
// Everything they receive is kept under the output folder (--salida, default out/stubs).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Servicios
{
    public static class Program
    {
        public static string Salida = Path.GetFullPath("out/stubs");
        static readonly List<KeyValuePair<string, Action<HttpListenerContext>>> rutas = new List<KeyValuePair<string, Action<HttpListenerContext>>>();

        public static string Config(string llave) => ConfigurationManager.AppSettings[llave];

        static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--salida") Salida = Path.GetFullPath(args[i + 1]);
            Directory.CreateDirectory(Salida);

            Rutas();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + Config("puertoRest") + "/");
            http.Start();
            new Thread(() => Atender(http)) { IsBackground = true }.Start();
            Console.WriteLine("Servicios listos en " + Salida);
            Thread.Sleep(Timeout.Infinite);
        }

        static void Rutas()
        {
            // Each stand-in adds its routes and starts its own listeners here.
            Smtp.Iniciar(); Sms.Iniciar(); Push.Iniciar(); Wms.Iniciar(); Siigo.Iniciar(); Facture.Iniciar();
            Soap.Iniciar(); ApiFactura.Iniciar();
        }

        public static void Mapear(string prefijo, Action<HttpListenerContext> atender)
        {
            rutas.Add(new KeyValuePair<string, Action<HttpListenerContext>>(prefijo, atender));
        }

        static void Atender(HttpListener http)
        {
            while (true)
            {
                var ctx = http.GetContext();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        var ruta = rutas.Find(r => ctx.Request.Url.AbsolutePath.StartsWith(r.Key, StringComparison.OrdinalIgnoreCase));
                        if (ruta.Value == null) Responder(ctx, 404, "{\"error\":\"ruta desconocida\"}");
                        else ruta.Value(ctx);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex);
                        try { Responder(ctx, 500, "{\"error\":" + Newtonsoft.Json.JsonConvert.ToString(ex.Message) + "}"); } catch { }
                    }
                });
            }
        }

        public static string Cuerpo(HttpListenerContext ctx)
        {
            using (var lector = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                return lector.ReadToEnd();
        }

        public static void Responder(HttpListenerContext ctx, int estado, string cuerpo, string tipo = "application/json")
        {
            var bytes = Encoding.UTF8.GetBytes(cuerpo);
            ctx.Response.StatusCode = estado;
            ctx.Response.ContentType = tipo + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>Hex SHA-384 of the UTF-8 text: the CUFE/CUDE and UUID of the stand-ins.</summary>
        public static string Sha384(string texto)
        {
            using (var sha = System.Security.Cryptography.SHA384.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(texto))).Replace("-", "").ToLowerInvariant();
        }

        static readonly object bloqueo = new object();

        /// <summary>Appends one JSON line to a file of the output folder.</summary>
        public static void Registrar(string archivo, object registro)
        {
            lock (bloqueo)
                File.AppendAllText(Path.Combine(Salida, archivo), Newtonsoft.Json.JsonConvert.SerializeObject(registro) + "\n");
        }
    }
}
