// Stand-in for the SMS gateway (urlMsjCel in src/App.config) at /sms. It takes the two ways the
// program sends a text: GET ?username=&password=&to=&text= (EnviarSms.SendSms) and a form POST
// user=&password=&msisdn=&sid=&msg=&fl= (Form1.EnvioPostMSN). Both callers URL-encode the values; the
// query or body is split on "&" as a gateway does, and a piece without a known "name=" is dropped.
// Wrong user/password (usuarioSms/claveSms) gives 401; each accepted message is appended to
// <salida>/sms.jsonl as {number, text, time, method}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Servicios
{
    static class Sms
    {
        public static void Iniciar() => Program.Mapear("/sms", Atender);

        static void Atender(HttpListenerContext ctx)
        {
            string metodo = ctx.Request.HttpMethod;
            Dictionary<string, string> campos;
            string usuario, numero, texto;
            if (metodo == "GET")
            {
                string url = ctx.Request.RawUrl;
                campos = Campos(url.Contains("?") ? url.Substring(url.IndexOf('?') + 1) : "", "username", "password", "to", "text");
                usuario = Valor(campos, "username"); numero = Valor(campos, "to"); texto = Valor(campos, "text");
            }
            else if (metodo == "POST")
            {
                campos = Campos(Program.Cuerpo(ctx), "user", "password", "msisdn", "sid", "msg", "fl");
                usuario = Valor(campos, "user"); numero = Valor(campos, "msisdn"); texto = Valor(campos, "msg");
            }
            else { Program.Responder(ctx, 405, "{\"error\":\"metodo no permitido\"}"); return; }

            if (usuario != Program.Config("usuarioSms") || Valor(campos, "password") != Program.Config("claveSms"))
            {
                Program.Responder(ctx, 401, "{\"error\":\"usuario o clave invalidos\"}");
                return;
            }
            if (string.IsNullOrEmpty(numero) || texto == null)
            {
                Program.Responder(ctx, 400, "{\"error\":\"faltan el numero o el texto\"}");
                return;
            }
            string id = Guid.NewGuid().ToString("N");
            Program.Registrar("sms.jsonl", new { number = numero, text = texto, time = DateTime.Now.ToString("o"), method = metodo, id });
            Program.Responder(ctx, 200, "{\"estado\":\"enviado\",\"id\":\"" + id + "\"}");
        }

        static string Valor(Dictionary<string, string> campos, string llave) =>
            campos.TryGetValue(llave, out var v) ? Uri.UnescapeDataString(v.Replace('+', ' ')) : null;

        static Dictionary<string, string> Campos(string texto, params string[] llaves)
        {
            var campos = new Dictionary<string, string>();
            foreach (var parte in texto.Split('&'))
            {
                int igual = parte.IndexOf('=');
                string llave = igual > 0 ? parte.Substring(0, igual) : null;
                if (llave != null && llaves.Contains(llave) && !campos.ContainsKey(llave))
                    campos[llave] = parte.Substring(igual + 1);
            }
            return campos;
        }
    }
}
