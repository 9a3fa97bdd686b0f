/*
 * Sends one SMS through an HTTP GET whose query string carries the configured account name and
 * password plus the escaped number and text, and reports the outcome as a Spanish status string
 * rather than throwing when the request fails.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;

namespace BRIDEVEL.Clases.EnviarSms
{
    public static  class EnviarSms
    {
        public static string SendSms(string strNumber, string strText)
        {
            // Account values are appended unescaped, so they must already be valid inside a query
            // string.
            var reqUser = "username=" + ConfigurationManager.AppSettings["userMsjCel"];
            var reqDetailsPass = "&password=" + ConfigurationManager.AppSettings["passwordMsjCel"];
            var reqDetailsNumber = "&to=" + Uri.EscapeDataString(strNumber);
            var reqBody = "&text=" + Uri.EscapeDataString(strText);
            // The base URL is joined with no separator, so it must end where the first parameter
            // starts, for example with "?".
            var url = ConfigurationManager.AppSettings["urlMsjCel"];
            var reqBulk = url + reqUser + reqDetailsPass + reqDetailsNumber + reqBody;
            var wReq = (HttpWebRequest)WebRequest.Create(reqBulk);
            wReq.Method = "GET";
            wReq.ContentType = "application/json";
            wReq.Accept = "application/json";

            try
            {
                // GetResponse throws WebException for non-success status codes, so those end in
                // the catch below, which returns the failure text.
                using (var response = wReq.GetResponse())
                    using (var dataStream = response.GetResponseStream())
                    {
                        if (dataStream != null)
                            using (var reader = new StreamReader(dataStream))
                            {
                                var responseFromServer = reader.ReadToEnd();
                                return "Se envio sms con exito";
                            }
                        return "Respuesta nula";
                    }
            }
            catch (WebException e)
            {
                // Only WebException is caught; an error from WebRequest.Create above is raised
                // outside the try and reaches the caller.
                return "fallo proceso: " + e.Message;
            }
        }
    }
}
