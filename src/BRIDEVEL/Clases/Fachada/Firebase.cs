using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace BRIDEVEL.Clases.Fachada
{
    /// <summary>
    /// Notificaciones push al servicio de mensajeria ("urlFirebase", con la llave "keyFirebase").
    /// </summary>
    public class Firebase
    {
        /// <summary>
        /// Envia la notificacion al tema indicado para el conductor con esa identificacion.
        /// Devuelve la respuesta del servicio, o el error.
        /// </summary>
        public string SendNotificationTo(string titulo, string mensaje, string tema, string identificacion)
        {
            var notificacion = new
            {
                to = "/topics/" + tema,
                notification = new { title = titulo, body = mensaje },
                data = new { identificationId = identificacion }
            };
            using (WebClient cliente = new WebClient())
            {
                cliente.Encoding = Encoding.UTF8;
                cliente.Headers[HttpRequestHeader.ContentType] = "application/json";
                cliente.Headers[HttpRequestHeader.Authorization] = "key=" + ConfigurationManager.AppSettings["keyFirebase"];
                try
                {
                    return cliente.UploadString(ConfigurationManager.AppSettings["urlFirebase"], JsonConvert.SerializeObject(notificacion));
                }
                catch (WebException ex)
                {
                    return ex.Message;
                }
            }
        }
    }
}
