// Stand-in for the mail server (mailServer/Emailserver in src/App.config, and the Host/intPuerto of
// each row of the mail queue): plain SMTP without STARTTLS on 127.0.0.1:<puertoSmtp>. It asks for
// AUTH LOGIN/PLAIN with the configured account (usuarioSmtp/claveSmtp), refuses recipients on the
// domains of dominioRechazado with 550, and keeps each accepted message as
// <salida>/correos/<timestamp>-<n>.eml: X-Envelope-From / X-Envelope-To lines, then the raw message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servicios
{
    static class Smtp
    {
        static int contador;
        // Latin-1 maps every byte to one char and back, so the message is stored byte for byte.
        static readonly Encoding bytes = Encoding.GetEncoding(28591);

        public static void Iniciar()
        {
            var escucha = new TcpListener(IPAddress.Loopback, int.Parse(Program.Config("puertoSmtp")));
            escucha.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var cliente = escucha.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try { Sesion(cliente); }
                        catch (Exception ex) { Console.Error.WriteLine("SMTP: " + ex.Message); }
                        finally { cliente.Close(); }
                    });
                }
            }) { IsBackground = true }.Start();
        }

        static void Sesion(TcpClient cliente)
        {
            var flujo = cliente.GetStream();
            flujo.ReadTimeout = 120000;
            var entrada = new StreamReader(flujo, bytes);
            var salida = new StreamWriter(flujo, bytes) { NewLine = "\r\n", AutoFlush = true };
            bool autenticado = false;
            string remitente = null;
            var destinatarios = new List<string>();

            salida.WriteLine("220 127.0.0.1 ESMTP stand-in");
            string linea;
            while ((linea = entrada.ReadLine()) != null)
            {
                int espacio = linea.IndexOf(' ');
                string verbo = (espacio < 0 ? linea : linea.Substring(0, espacio)).ToUpperInvariant();
                string resto = espacio < 0 ? "" : linea.Substring(espacio + 1).Trim();
                switch (verbo)
                {
                    // EHLO and HELO here keep a started MAIL FROM and its recipients. Standard
                    // SMTP has a greeting sent in mid-session clear them, as RSET does.
                    case "EHLO":
                        salida.WriteLine("250-127.0.0.1");
                        salida.WriteLine("250-8BITMIME");
                        salida.WriteLine("250 AUTH LOGIN PLAIN");
                        break;
                    case "HELO":
                        salida.WriteLine("250 127.0.0.1");
                        break;
                    case "AUTH":
                        if (autenticado) { salida.WriteLine("503 5.5.1 Already authenticated"); break; }
                        autenticado = Autenticar(resto, entrada, salida);
                        salida.WriteLine(autenticado ? "235 2.7.0 Authentication successful" : "535 5.7.8 Authentication credentials invalid");
                        break;
                    case "MAIL":
                        if (!autenticado) { salida.WriteLine("530 5.7.0 Authentication required"); break; }
                        remitente = Direccion(resto, "FROM:");
                        destinatarios.Clear();
                        salida.WriteLine(remitente == null ? "501 5.5.4 Syntax: MAIL FROM:<address>" : "250 2.1.0 Ok");
                        break;
                    case "RCPT":
                        string para = Direccion(resto, "TO:");
                        if (remitente == null) salida.WriteLine("503 5.5.1 MAIL first");
                        else if (string.IsNullOrEmpty(para)) salida.WriteLine("501 5.5.4 Syntax: RCPT TO:<address>");
                        else if (Rechazado(para)) salida.WriteLine("550 5.1.1 <" + para + ">: Recipient address rejected");
                        else { destinatarios.Add(para); salida.WriteLine("250 2.1.5 Ok"); }
                        break;
                    case "DATA":
                        if (destinatarios.Count == 0) { salida.WriteLine("503 5.5.1 RCPT first"); break; }
                        salida.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var mensaje = new StringBuilder();
                        mensaje.Append("X-Envelope-From: <" + remitente + ">\r\n");
                        foreach (var d in destinatarios) mensaje.Append("X-Envelope-To: <" + d + ">\r\n");
                        while ((linea = entrada.ReadLine()) != null && linea != ".")
                            mensaje.Append(linea.StartsWith(".") ? linea.Substring(1) : linea).Append("\r\n");
                        if (linea == null) return;
                        string nombre = Guardar(mensaje.ToString());
                        Console.WriteLine("SMTP: " + remitente + " -> " + string.Join(", ", destinatarios) + " (" + nombre + ")");
                        remitente = null;
                        destinatarios.Clear();
                        salida.WriteLine("250 2.0.0 Ok: queued as " + nombre);
                        break;
                    case "RSET":
                        remitente = null;
                        destinatarios.Clear();
                        salida.WriteLine("250 2.0.0 Ok");
                        break;
                    case "NOOP":
                        salida.WriteLine("250 2.0.0 Ok");
                        break;
                    case "QUIT":
                        salida.WriteLine("221 2.0.0 Bye");
                        return;
                    default:
                        salida.WriteLine("502 5.5.2 Command not implemented");
                        break;
                }
            }
        }

        /// <summary>AUTH PLAIN [respuesta] or AUTH LOGIN [usuario]; true only for the configured account.</summary>
        static bool Autenticar(string argumentos, StreamReader entrada, StreamWriter salida)
        {
            var partes = argumentos.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length == 0) return false;
            string mecanismo = partes[0].ToUpperInvariant();
            string inicial = partes.Length > 1 ? partes[1] : null;
            string usuario, clave;
            if (mecanismo == "PLAIN")
            {
                if (inicial == null) { salida.WriteLine("334 "); inicial = entrada.ReadLine(); }
                var campos = Base64(inicial)?.Split('\0');   // autorizacion \0 usuario \0 clave
                if (campos == null || campos.Length != 3) return false;
                usuario = campos[1];
                clave = campos[2];
            }
            else if (mecanismo == "LOGIN")
            {
                if (inicial == null) { salida.WriteLine("334 VXNlcm5hbWU6"); inicial = entrada.ReadLine(); }
                // A client answer of "*" to cancel the exchange decodes to null here, yet the
                // password prompt still follows and the result is 535. Standard SMTP AUTH ends a
                // cancelled exchange at once with 501.
                usuario = Base64(inicial);
                salida.WriteLine("334 UGFzc3dvcmQ6");
                clave = Base64(entrada.ReadLine());
            }
            else return false;
            return usuario == Program.Config("usuarioSmtp") && clave == Program.Config("claveSmtp");
        }

        static string Base64(string texto)
        {
            try { return texto == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(texto.Trim())); }
            catch (FormatException) { return null; }
        }

        /// <summary>Address of "FROM:<a@b> ..." / "TO:<a@b>"; null when the prefix is missing.</summary>
        static string Direccion(string argumento, string prefijo)
        {
            if (!argumento.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase)) return null;
            string valor = argumento.Substring(prefijo.Length).Trim();
            int abre = valor.IndexOf('<'), cierra = valor.IndexOf('>');
            if (abre >= 0 && cierra > abre) return valor.Substring(abre + 1, cierra - abre - 1).Trim();
            return valor.Split(' ')[0];
        }

        static bool Rechazado(string direccion)
        {
            string dominio = direccion.Substring(direccion.LastIndexOf('@') + 1);
            return (Program.Config("dominioRechazado") ?? "").Split(',')
                .Any(d => d.Trim().Length > 0 && string.Equals(d.Trim(), dominio, StringComparison.OrdinalIgnoreCase));
        }

        static string Guardar(string mensaje)
        {
            string carpeta = Path.Combine(Program.Salida, "correos");
            Directory.CreateDirectory(carpeta);
            string nombre = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Interlocked.Increment(ref contador) + ".eml";
            File.WriteAllBytes(Path.Combine(carpeta, nombre), bytes.GetBytes(mensaje));
            return nombre;
        }
    }
}
