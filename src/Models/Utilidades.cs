/*
 * Static helpers for checking email format, sending SMTP mail configured from app settings, making
 * a QR bitmap and its BMP bytes, and exporting a report to PDF that is returned as base64.
 * CrearPDF relies on encodeFileToBase64Binary, and no helper keeps state. Failures come back as
 * return values, except in ImageToByteArray.
 */
using MessagingToolkit.QRCode.Codec;
using SendEmailDelay.Reportes;
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace SendEmailDelay.Models
{
    public class Utilidades
    {
        /// <summary>
        /// Null or empty input fails. The pattern needs a local part, an "@" and dot-separated
        /// labels of 1 to 63 characters that start and end with a letter or digit; no dot is
        /// required, so "a@b" passes and "a@-b.com" fails.
        /// </summary>
        public static bool ValidarEmail(string email)
        {
            if (email == null)
                return false;
            else
                return Regex.IsMatch(email, @"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$");
        }
        public static bool SendMail(string to, string subject, string body, bool IsBodyHtml, string ccTo = "")
        {
            try
            {
                // The sender address doubles as the SMTP user name. The port comes from
                // "Emailserver"; a missing value converts to 0, which the SmtpClient.Port setter
                // rejects, and the outer catch then returns false.
                var From = ConfigurationManager.AppSettings["EmailEnvioDespacho_From"];
                var ServerPort = Convert.ToInt32(ConfigurationManager.AppSettings["Emailserver"]);
                using (MailMessage mail = new MailMessage())
                {
                    

                    mail.To.Add(to);
                    if (!string.IsNullOrWhiteSpace(ccTo))
                    {
                        string[] CCId = ccTo.Split(',');

                        foreach (string CCEmail in CCId)
                        {
                            mail.CC.Add(CCEmail); //Adding Multiple CC email Id
                        }
                    }
               
                    mail.From = new MailAddress(From, "", System.Text.Encoding.UTF8);
                    mail.Subject = subject;
                    mail.SubjectEncoding = System.Text.Encoding.UTF8;
                    mail.Body = body;
                    mail.BodyEncoding = System.Text.Encoding.UTF8;
                    mail.IsBodyHtml = IsBodyHtml;
                    SmtpClient smtp = new SmtpClient();
                    var Password = System.Configuration.ConfigurationManager.AppSettings["EmailPassWord"];

                    smtp.Credentials = new System.Net.NetworkCredential(From, Password);

                    smtp.Port = ServerPort;
                    smtp.Host = System.Configuration.ConfigurationManager.AppSettings["mailServer"];
                    smtp.EnableSsl = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["EnableSsl"]); // runtime encrypt the SMTP communications using SSL

                    // An SmtpException is printed and yields false; the finally disposes the
                    // client on every path.
                    try
                    {
                        smtp.Send(mail);
                        return true;
                    }
                    catch (SmtpException ex)
                    {
                        Console.WriteLine(ex.Message);
                        return false;
                    }
                    finally
                    {
                        smtp.Dispose();
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// On an exception, Item1 is false and Item3 is null.
        /// </summary>
        public static Tuple<bool, string, System.Drawing.Bitmap> GenerarQR(string content)
        {
            try
            {
                // On success the caller receives (true, "ok", bitmap) and is responsible for
                // disposing the Bitmap.
                QRCodeEncoder encoder = new QRCodeEncoder();
                System.Drawing.Bitmap qr = encoder.Encode(content);
                return new Tuple<bool, string, System.Drawing.Bitmap>(true, "ok", qr);
            }
            catch (Exception ex)
            {
                return new Tuple<bool, string, System.Drawing.Bitmap>(false, "GenerarQR eror: " + ex.Message, null);
            }

        }
        /// <summary>
        /// Writes a complete BMP file, headers included, into a new array; a null image throws,
        /// since nothing here catches it.
        /// </summary>
        public static byte[] ImageToByteArray(System.Drawing.Bitmap imageIn)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// Exports dtPDF through the Remitente report to a PDF file, reads the file back and
        /// returns (true, base64). A missing folder or any exception returns false with a message.
        /// </summary>
        public static Tuple<bool, string> CrearPDF(DataTable dtPDF, string TipoNota)
        {
            try
            {
                Remitente rpt = new Reportes.Remitente();
                rpt.SetDataSource(dtPDF);

                rpt.ExportOptions.ExportFormatType = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
                CrystalDecisions.Shared.DiskFileDestinationOptions oDiskFileDestinationOptions = new CrystalDecisions.Shared.DiskFileDestinationOptions();

                var rutapdf = ConfigurationManager.AppSettings["FE_path_pdf"];
                var nombreArchivo = "";
                if (!System.IO.Directory.Exists(rutapdf))
                {
                    return new Tuple<bool, string>(false, string.Format("La ruta : {0} no existe, verifique el archivo de configuración o cree la carpeta", rutapdf));
                }
                else
                {
                    // The path is built by plain concatenation, so FE_path_pdf must end with a
                    // separator: "C:\pdf\" with codofi "01", congui "77" and TipoNota "NC" gives
                    // "C:\pdf\0177-NC.pdf". Only row 0 is used, and an empty table throws into the
                    // catch.
                    nombreArchivo = rutapdf + dtPDF.Rows[0]["codofi"].ToString() + dtPDF.Rows[0]["congui"].ToString() + "-" + TipoNota + ".pdf";
                }
                oDiskFileDestinationOptions.DiskFileName = nombreArchivo;
                rpt.ExportOptions.DestinationOptions = oDiskFileDestinationOptions;
                rpt.ExportOptions.ExportDestinationType = CrystalDecisions.Shared.ExportDestinationType.DiskFile;

                rpt.Export();
                rpt.Close();


                // The PDF stays on disk. A read error makes this call return null, so Item1 can be
                // true with a null Item2.
                var base64 = encodeFileToBase64Binary(nombreArchivo, "");


                return new Tuple<bool, string>(true, base64);


            }
            catch (Exception ex)
            {
                var inner = ex.InnerException == null ? "null" : ex.InnerException.Message;
                return new Tuple<bool, string>(false, "Error CrearPDF: Se ha producido un error cargando los archivos a PDF. Error: " + ex.Message + " -- InnerException:" + inner);
            }
        }
        /// <summary>
        /// Base64-encodes the file and, when a second path is given, decodes the text back and
        /// writes it there as a copy. Errors are swallowed: a read failure returns null, while a
        /// write failure still returns the encoded text.
        /// </summary>
        public static string encodeFileToBase64Binary(string nombrearchivopdf, string nombrearchivopdfDecode = "")
        {
            string encodedString = null;
            try
            {
                byte[] pdfByteArray = System.IO.File.ReadAllBytes(nombrearchivopdf);
                encodedString = Convert.ToBase64String(pdfByteArray);
                if (!string.IsNullOrWhiteSpace(nombrearchivopdfDecode))
                {
                    byte[] decodedByteArray = Convert.FromBase64String(encodedString);
                    System.IO.File.WriteAllBytes(nombrearchivopdfDecode, decodedByteArray);
                }

            }
            catch (Exception)
            {

            }
            return encodedString;
        }

    }
}
