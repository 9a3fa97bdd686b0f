// Stand-in for the push notification service (urlFirebase in src/App.config) at /push: a POST of
// {to, notification{title, body}, data{identificationId}} with "Authorization: key=<llavePush>"
// (BRIDEVEL.Clases.Fachada.Firebase). A wrong key gives 401; each accepted push is appended to
// <salida>/push.jsonl and answered with {"message_id": n}.
using System;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Servicios
{
    static class Push
    {
        static long ultimo = DateTime.UtcNow.Ticks / 10000;

        public static void Iniciar() => Program.Mapear("/push", Atender);

        static void Atender(HttpListenerContext ctx)
        {
            if (ctx.Request.HttpMethod != "POST") { Program.Responder(ctx, 405, "{\"error\":\"metodo no permitido\"}"); return; }
            if (ctx.Request.Headers["Authorization"] != "key=" + Program.Config("llavePush"))
            {
                Program.Responder(ctx, 401, "{\"error\":\"InvalidKey\"}");
                return;
            }
            JObject cuerpo;
            try { cuerpo = JObject.Parse(Program.Cuerpo(ctx)); }
            catch (Newtonsoft.Json.JsonException) { Program.Responder(ctx, 400, "{\"error\":\"InvalidJson\"}"); return; }
            var notificacion = cuerpo["notification"] as JObject;
            if (string.IsNullOrEmpty((string)cuerpo["to"]) || notificacion == null)
            {
                Program.Responder(ctx, 400, "{\"error\":\"MissingRecipientOrNotification\"}");
                return;
            }
            long id = Interlocked.Increment(ref ultimo);
            Program.Registrar("push.jsonl", new
            {
                message_id = id,
                time = DateTime.Now.ToString("o"),
                to = (string)cuerpo["to"],
                title = (string)notificacion["title"],
                body = (string)notificacion["body"],
                data = cuerpo["data"]
            });
            Program.Responder(ctx, 200, "{\"message_id\":" + id + "}");
        }
    }
}
