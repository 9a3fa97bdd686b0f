/*
 * Runs batch jobs from a Windows Forms window: queued emails with optional SMS, push notifications
 * to drivers, expiry-alert emails, and the electronic invoice and note jobs chosen by name. On
 * load it lists the configured settings and runs the warehouse sync. If a command-line argument
 * names a job, it runs that job through EjecutarProceso and then closes the window, so the same
 * executable can run as a scheduled task; the buttons run some jobs interactively with cerrar =
 * false. Each shown job reads rows through a stored procedure on the connection from
 * BDAcceso.GetConnectionPVentas, acts on each row, and writes back a status or send history.
 * Errors go different ways: some are logged through GrabarInconsistencia, some are written to the
 * console, and the rest reach the load handler's catch.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Configuration;
using System.Data.SqlClient;
using BRIDEVEL.Clases.EnviarSms;
using BRIDEVEL.Componentes.BD;
using System.Net.Mail;
using System.IO;
using System.Data.SqlTypes;
using System.Drawing.Imaging;
using BRIDEVEL.Clases.Fachada;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using System.Net.Security;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using CrystalDecisions.Shared;
using MessagingToolkit.QRCode.Codec;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json.Converters;

namespace SendEmailDelay
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set to an empty string before each expiry-alert template is sent; no other shown code
        /// reads it.
        /// </summary>
        private string mensaje;
        /// <summary>
        /// Of these controls, the shown code writes only to textBox1 (the settings summary on load)
        /// and lblMensaje (the expiry-alert error text).
        /// </summary>
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblMensaje;
        private System.Windows.Forms.Button btnFacturaElectronica;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button btnFacture;
        private System.Windows.Forms.Button btnSIIGO;
        private System.Windows.Forms.Button btnSIIGO_NC;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        /// <summary>
        /// Passed as the first argument to GrabarInconsistencia in every shown error log.
        /// </summary>
        String version = "V1.1.2 2024-11-28.";
        int cont = 0;
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Stays empty here, so the load error log always carries an empty report argument.
            string reporte = String.Empty;
            try
            {
                // The settings are shown as read from configuration, with no checks on their
                // values; the mail password and the database password are masked.
                textBox1.Text = "Dias: " + ConfigurationManager.AppSettings["DiasAlertas"];
                textBox1.Text += "\n\r Cantidad: " + ConfigurationManager.AppSettings["CantidadAlertas"];
                textBox1.Text += "\n\r UrlSite: " + ConfigurationManager.AppSettings["UrlSite"];
                textBox1.Text += "\n\r PathImagenes: " + ConfigurationManager.AppSettings["PathImagenes"];
                textBox1.Text += "\n\r EmailNovedadesAdministrativas: " + ConfigurationManager.AppSettings["EmailNovedadesAdministrativas"];
                textBox1.Text += "\n\r EmailEnvioDespacho_From: " + ConfigurationManager.AppSettings["EmailEnvioDespacho_From"];
                textBox1.Text += "\n\r Emailserver: " + ConfigurationManager.AppSettings["Emailserver"];
                textBox1.Text += "\n\r EmailPassWord: ********";
                textBox1.Text += "\n\r Emailserver: " + ConfigurationManager.AppSettings["Emailserver"];
                textBox1.Text += "\n\r mailServer: " + ConfigurationManager.AppSettings["mailServer"];
                textBox1.Text += "\n\r EnableSsl: " + ConfigurationManager.AppSettings["EnableSsl"];
                textBox1.Text += "\n\r connectionStringBD: " + new SqlConnectionStringBuilder(ConfigurationManager.AppSettings["connectionStringBD"]) { Password = "********" };
                textBox1.Text += "\n\r FE_path_pdf: " + ConfigurationManager.AppSettings["FE_path_pdf"];
                textBox1.Text += "\n\r FE_path_report: " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reportes\\CrystalReport1.rpt");

                // The warehouse sync runs in the fixed order customers, suppliers, products on
                // every load. An error in one is logged by it, and the next still runs.
                WMSClientes_Click(); WMSProveedores_Click(); WMSProductos_Click();

                // Element 0 is the program path, so a job name is present only when the length is
                // above 1. Only argumentos[1] is used; any later arguments are ignored.
                string[] argumentos = Environment.GetCommandLineArgs();
                if (argumentos.Length > 1)
                    EjecutarProceso(argumentos[1]);

            }
            catch (Exception ex)
            {
                // Joins the message with the inner exception's message when there is one. This
                // also catches exceptions that escape a job run through EjecutarProceso, after its
                // finally has already closed the form.
                GrabarInconsistencia(version, "Error no controlado LOAD: " + ex.Message + " -- " + (ex.InnerException != null ? ex.InnerException.Message : String.Empty), "Error", true, "", "", 1000, "", "", "", "", "", reporte, false);
            }




        }

        /// <summary>
        /// Exports CrystalReport1 as a PDF to a fixed folder under c: and reports success or each
        /// error level in a message box. The report is closed only on the success path.
        /// </summary>
        private void pruebaPDF() 
        {
            try
            {
                Reportes.CrystalReport1 crptReporte = new Reportes.CrystalReport1();
                crptReporte.ExportOptions.ExportFormatType = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
                DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
                // The folder must already exist; the export does not create it.
                string path = "c://archivos//";
                string ruta = path + "pruebaPDF.pdf";
                diskOpts.DiskFileName =ruta ;
                crptReporte.ExportOptions.DestinationOptions = diskOpts;
                crptReporte.ExportOptions.ExportDestinationType = CrystalDecisions.Shared.ExportDestinationType.DiskFile;
                crptReporte.Export();
                crptReporte.Close();
                MessageBox.Show("Reporte generado");
            }
            catch (Exception ex) 
            {
                MessageBox.Show(ex.Message);
                if (ex.InnerException != null) 
                {
                    MessageBox.Show(ex.InnerException.Message);
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Runs with cerrar = false, so the window stays open and errors show in lblMensaje.
            ComprobarCorreosVencimiento(false);
        }

        private void btnFacturaElectronica_Click(object sender, EventArgs e)
        {
            // The closing message box appears once the call returns, whatever the job did with
            // individual records.
            EnviarFacturaElectronica(false);
            MessageBox.Show("Proceso terminado");
        }

        private void button3_Click(object sender, EventArgs e)
        {
            EnviarNotaCreditoElectronica(false, "NC");
            MessageBox.Show("Proceso terminado");
        }

        private void button4_Click(object sender, EventArgs e)
        {
            EnviarNotaDebitoElectronica(false, "ND");
            MessageBox.Show("Proceso terminado");
        }

        private void button5_Click(object sender, EventArgs e)
        {
            EnviarFacturaElectronica_SOAP(false);
            MessageBox.Show("Proceso terminado");
        }

        /// <summary>
        /// Ejecucion como tarea programada: el primer argumento nombra el proceso, que corre con
        /// cerrar = true; despues la ventana se cierra.
        /// </summary>
        private void EjecutarProceso(string proceso)
        {
            try
            {
                // Names are matched exactly and are case-sensitive. Any other name falls to
                // default and returns, but the finally below still closes the form.
                switch (proceso)
                {
                    case "ComprobarCorreosVencimiento": ComprobarCorreosVencimiento(true); break;
                    case "SenEmailDelay": SenEmailDelay(); break;
                    case "SenEmailDelayRetenidos": SenEmailDelayRetenidos(); break;
                    case "NotificacionesPush": NotificacionesPush(); break;
                    case "NotificacionesPushBioPre": NotificacionesPushBioPre(); break;
                    case "EnviarFacturaElectronica": EnviarFacturaElectronica(true); break;
                    case "EnviarFacturaElectronica_SOAP": EnviarFacturaElectronica_SOAP(true); break;
                    case "EnviarFacturaElectronicaSIIGO": EnviarFacturaElectronicaSIIGO(true); break;
                    case "NC": EnviarNotaCreditoElectronica(true, "NC"); break;
                    case "ND": EnviarNotaDebitoElectronica(true, "ND"); break;
                    default: return;
                }
            }
            finally
            {
                // Runs on success, on an unknown name and on an exception. Some jobs already call
                // Close themselves, so Close can run a second time here.
                Close();
            }
        }

        public void SenEmailDelay()
        {
            SqlConnection con = null;
            BDAcceso objBaseDatos = new BDAcceso();
            // SqlDataAdapter.Fill opens a closed connection and closes it again afterwards, so no
            // explicit Open is needed here.
            con = objBaseDatos.GetConnectionPVentas();

            SqlCommand cmd = new SqlCommand("ENV_GETEMAILDELAY", con);
            cmd.CommandType = CommandType.StoredProcedure;
            SqlDataAdapter daEmail = new SqlDataAdapter(cmd);

            DataSet dtsEmail = new DataSet();
            // SendMail reads Tables[0], which is the first table filled, named ENV_EMAIL here.
            daEmail.Fill(dtsEmail, "ENV_EMAIL");

            // The form is closed only after every row has been handled. An exception from Fill or
            // SendMail skips this Close; EjecutarProceso then closes the form in its finally.
            SendMail(dtsEmail);


            Close();
        }
        /// <summary>
        /// Walks the history rows from GETPARAMETROSHISTORICO. For each row it loads the parameter
        /// set by ID_PARAMETRO and the driver by CODUSU, and sends one push message listing the
        /// maintenance questions. Rows without a parameter set or a driver are skipped, and nothing
        /// is written back.
        /// </summary>
        public void NotificacionesPush()
        {
            DataSet dtsNotificacionesPush = GETPARAMETROSHISTORICO();
            if (dtsNotificacionesPush.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in dtsNotificacionesPush.Tables[0].Rows)
                {
                    DataSet dtsParametros = GETPARAMETROSID(Convert.ToInt32(row["ID_PARAMETRO"].ToString()));
                    if (dtsParametros.Tables[0].Rows.Count > 0)
                    {

                        //Buscamos el identification del conductor
                        DataSet dtsConductor = GETIDENTIFICATIONCONDUCTOR(Convert.ToInt32(row["CODUSU"].ToString()));
                        if (dtsConductor.Tables[0].Rows.Count > 0)
                        {
                            string messagesNotification = String.Empty;
                            // CONTROLMTO holds comma-separated question ids. For example, "3,7"
                            // causes two catalog lookups and adds two message lines in that order.
                            // An empty value gives one empty entry, which Convert.ToInt32 rejects
                            // with a FormatException, so the job stops there.
                            string[] preguntasMTO = dtsParametros.Tables[0].Rows[0]["CONTROLMTO"].ToString().Split(',');
                            StringBuilder messageMTOBuilder = new StringBuilder();
                            for (int i = 0; i < preguntasMTO.Length; i++)
                            {
                                //Buscamos la pregunta en el catalogo
                                DataSet dtsPregunta = GETLISTASISPREGUNTASMTO(Convert.ToInt32(preguntasMTO[i]));
                                //Realizamos el mensaje a enviar
                                messageMTOBuilder.AppendLine(dtsPregunta.Tables[0].Rows[0]["SIS_PREGUNTA"].ToString());


                            }
                            // The kilometre range comes from the parameter row, while the
                            // notification title below uses the row's current KLACTUAL.
                            messagesNotification = "Buen dia, Sr Conductor recuerda realizar los siguientes MTO cuando llegues a " + dtsParametros.Tables[0].Rows[0]["RANGOKL"].ToString() + "KM:\r\n" + messageMTOBuilder.ToString();
                            Firebase objFirebase = new Firebase();
                            // Sends to the driver's IDENTIFICATIONID, taken from the first row of
                            // the driver lookup.
                            objFirebase.SendNotificationTo("Rango segun su KL: " + row["KLACTUAL"].ToString(), messagesNotification, "all", dtsConductor.Tables[0].Rows[0]["IDENTIFICATIONID"].ToString());


                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the same fixed biosafety reminder to every driver returned for today's window who
        /// has a matching identification row. One Firebase instance is used for all sends.
        /// </summary>
        public void NotificacionesPushBioPre()
        {

            //Buscamos los registros que aun no cumplen la validacion de bioseguridad
            string fechaActualF, fechaActualI, messagesNotification;
            DateTime fechaActual = DateTime.Now;
            fechaActual = fechaActual.AddMinutes(0);
            // Builds today's window from 00:00:00 to 23:59:59 as text.
            fechaActualF = fechaActual.ToString("yyyy-MM-dd 23:59:59");
            fechaActual = DateTime.Now;
            fechaActual = fechaActual.AddMinutes(0);
            fechaActualI = fechaActual.ToString("yyyy-MM-dd 00:00:00");
            Firebase objFirebase = new Firebase();
            // Both bounds are passed as text, so the stored procedure receives them in the
            // yyyy-MM-dd layout.
            DataSet dtsNotificacionesPush = GETBIOSEGURIDADNOCUMPLIDOS(fechaActualI, fechaActualF);
            if (dtsNotificacionesPush.Tables[0].Rows.Count > 0)
            {
                //Enviamos las respectivas notificaciones
                foreach (DataRow row in dtsNotificacionesPush.Tables[0].Rows)
                {

                    //Buscamos el identification del conductor
                    DataSet dtsConductor = GETIDENTIFICATIONCONDUCTOR(Convert.ToInt32(row["CODUSU"]));
                    if (dtsConductor.Tables[0].Rows.Count > 0)
                    {
                        messagesNotification = "Buen dia sr Operador, Recuerda realizar las preguntas de control de bioseguridad y PESV con el fin de tener un control por ultimo realizar la  desinfeccion de cada servicio";
                        objFirebase.SendNotificationTo("Registro De Control", messagesNotification, "all", dtsConductor.Tables[0].Rows[0]["IDENTIFICATIONID"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as SenEmailDelay, fed by ENV_GETEMAILDELAYRETENIDOS instead.
        /// </summary>
        public void SenEmailDelayRetenidos()
        {
            SqlConnection con = null;
            BDAcceso objBaseDatos = new BDAcceso();
            con = objBaseDatos.GetConnectionPVentas();

            SqlCommand cmd = new SqlCommand("ENV_GETEMAILDELAYRETENIDOS", con);
            cmd.CommandType = CommandType.StoredProcedure;
            SqlDataAdapter daEmail = new SqlDataAdapter(cmd);

            DataSet dtsEmail = new DataSet();
            daEmail.Fill(dtsEmail, "ENV_EMAIL");

            SendMail(dtsEmail);


            Close();
        }

        /// <summary>
        /// Sends one email per row of the first table, using the SMTP host, port, SSL flag and
        /// credentials carried on that row, then stores the result text for the row's ID through
        /// ActualizarBD.
        /// </summary>
        public void SendMail(DataSet dtsEmail)
        {
            foreach (DataRow row in dtsEmail.Tables[0].Rows)
            {
                string from = row["from"].ToString();
                string to = row["to"].ToString();
                // These conversions sit outside any try. An empty or non-numeric port, ID or flag
                // throws out of SendMail, and the remaining rows are neither sent nor updated.
                int intPuerto = Convert.ToInt32(row["intPuerto"].ToString());
                string subject = row["subject"].ToString();
                string body = row["body"].ToString();
                bool IsBodyHtml = Convert.ToBoolean(row["IsBodyHtml"]);
                string pass = row["EmailPassWord"].ToString();
                string host = row["Host"].ToString();
                int id = Convert.ToInt32(row["ID"].ToString());
                bool EnableSsl = Convert.ToBoolean(row["EnableSsl"]);
                MailMessage message = new MailMessage();
                // To.Add accepts a comma-separated list. A malformed recipient or sender address is
                // stored as the row's status, like an SMTP error, and the next row follows.
                try
                {
                    message.To.Add(to);
                    message.From = new System.Net.Mail.MailAddress(from, "", System.Text.Encoding.UTF8);
                }
                catch (Exception direccion)
                {
                    ActualizarBD(id, "Email: " + direccion.Message);
                    continue;
                }
                message.Subject = subject;
                message.SubjectEncoding = System.Text.Encoding.UTF8;
                message.Body = body;
                message.BodyEncoding = System.Text.Encoding.UTF8;
                message.IsBodyHtml = IsBodyHtml;
                // The sender address doubles as the SMTP user name, paired with the password from
                // the row.
                SmtpClient client = new SmtpClient
                {
                    Credentials = new System.Net.NetworkCredential(from, pass),
                    Port = intPuerto,
                    Host = host,
                    EnableSsl = EnableSsl
                };

                string Mensaje;
                try
                {
                    client.Send(message);
                    Mensaje = "Correo Enviado";
                    // An SMS is attempted only after a successful send, and only when celular is
                    // exactly 10 characters and not "0".
                    if (row["celular"].ToString() != "0" && row["celular"].ToString().Length == 10)
                        EnviarSms.SendSms(row["celular"].ToString(), row["mensajeMSN"].ToString());
                }
                catch (SmtpException smtp)
                {
                    Console.WriteLine("Email: " + smtp.Message);
                    Mensaje = "Email: " + smtp.Message;
                }
                finally
                {
                    // Disposing on every path releases the SMTP connection before the next row
                    // builds its own client.
                    message.Dispose();
                    client.Dispose();
                }
                // Stores either "Correo Enviado" or "Email: " plus the SMTP error, one update per
                // row.
                ActualizarBD(id, Mensaje);
            }
        }

        /// <summary>
        /// Writes the send result for one email row through ENV_UPDATEEMAILDELAY. Failures only go
        /// to the console, so the caller keeps going with the next row.
        /// </summary>
        private void ActualizarBD(int id, String Mensaje)
        {
            SqlConnection con = null;
            try
            {
                BDAcceso objBaseDatos = new BDAcceso();
                con = objBaseDatos.GetConnectionPVentas();
                SqlCommand cmd = new SqlCommand("ENV_UPDATEEMAILDELAY", con);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter pid = new SqlParameter("@id", SqlDbType.Int);
                pid.Value = id;
                cmd.Parameters.Add(pid);

                SqlParameter pMensaje = new SqlParameter("@Mensaje", SqlDbType.VarChar);
                pMensaje.Value = Mensaje;
                cmd.Parameters.Add(pMensaje);

                // ExecuteNonQuery, unlike an adapter Fill, needs the connection opened explicitly.
                con.Open();
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine("Base: " + e.Message);
            }
            finally
            {
                if (con != null) con.Close();
            }
        }


        /// <summary>
        /// Emails expiry alerts for third parties whose due date falls DiasAlertas days from now,
        /// respecting a per-send-type limit of CantidadAlertas recorded sends. When cerrar is true,
        /// as from EjecutarProceso, the form closes on success or error.
        /// </summary>
        public void ComprobarCorreosVencimiento(bool cerrar)
        {
            // A missing key makes Convert.ToInt32 return 0. Zero days checks today, and a zero
            // quantity marks the limit as reached for any send type already in the history.
            // Non-numeric values throw here, outside the try.
            int dias = Convert.ToInt32(ConfigurationManager.AppSettings["DiasAlertas"]);
            int Cantidad = Convert.ToInt32(ConfigurationManager.AppSettings["CantidadAlertas"]);

            try
            {
                DataSet dtsvencimientos = null;
                // For example, DiasAlertas = 5 asks for items expiring five days ahead.
                // getListaVencimiento passes only the short date string, so the time of day is
                // dropped.
                dtsvencimientos = getListaVencimiento(DateTime.Now.AddDays(dias));

                if (dtsvencimientos != null)
                {
                    if (dtsvencimientos.Tables[0].Rows.Count > 0)
                    {
                        string para = string.Empty;
                        string placaVehiculo = string.Empty;
                        string tipoTercero = string.Empty;
                        string titulo = "Alerta servicio de transportes";
                        int id = 0;
                        int idTipoEnvio = 0;
                        foreach (DataRow row in dtsvencimientos.Tables[0].Rows)
                        {
                            // Reset on each row so that empty cells do not inherit the previous
                            // row's values.
                            para = string.Empty;
                            placaVehiculo = string.Empty;
                            id = 0;
                            tipoTercero = string.Empty;
                            idTipoEnvio = 0;
                            if (row["EMAIL"] != null && row["EMAIL"].ToString() != string.Empty)
                            {
                                para = row["EMAIL"].ToString();
                            }
                            if (row["ID"] != null && row["ID"].ToString() != string.Empty)
                            {

                                id = Convert.ToInt32(row["ID"].ToString());
                            }
                            if (row["IDVEHICULO"] != null && row["IDVEHICULO"].ToString() != string.Empty)
                            {
                                placaVehiculo = row["IDVEHICULO"].ToString();
                            }
                            if (row["TIPOTERCERO"] != null && row["TIPOTERCERO"].ToString() != string.Empty)
                            {
                                tipoTercero = row["TIPOTERCERO"].ToString();
                            }
                            if (row["IDTIPOENVIO"] != null && row["IDTIPOENVIO"].ToString() != string.Empty)
                            {
                                idTipoEnvio = Convert.ToInt32(row["IDTIPOENVIO"].ToString());
                            }

                            // A row needs an email, a third-party type and a positive ID;
                            // otherwise it is skipped without any history lookup.
                            if (!string.IsNullOrEmpty(para) && !string.IsNullOrEmpty(tipoTercero) && id > 0)
                            {
                                DataSet dtsregistroenviocorreos = getListaRegistroEnvioCorreos(id);
                                Boolean limiteAlcanzado = false;
                                if (dtsregistroenviocorreos != null)
                                {
                                    int intNumEnvios;
                                    int intId = 0;
                                    RegistroEnvioCorreos registro = new RegistroEnvioCorreos();

                                    if (dtsregistroenviocorreos.Tables[0].Rows.Count > 0)
                                    {
                                        foreach (DataRow rowRegistroEnvio in dtsregistroenviocorreos.Tables[0].Rows)
                                        {
                                            intNumEnvios = Convert.ToInt32(rowRegistroEnvio["NUMENVIOS"].ToString());
                                            // Matches on the trimmed text of the send type. intId
                                            // ends as the ID of the last matching history row and
                                            // stays 0 when none match.
                                            if ((row["IDTIPOENVIO"].ToString().Trim() == rowRegistroEnvio["ID_TIPOENVIOCORREO"].ToString().Trim()))
                                            {
                                                // For example, with Cantidad = 3, a matching row
                                                // with NUMENVIOS 3 blocks the mail, while NUMENVIOS
                                                // 2 lets it through and records a send with that
                                                // history row's ID.
                                                if (intNumEnvios >= Cantidad)
                                                {
                                                    limiteAlcanzado = true;
                                                }
                                                intId = Convert.ToInt32(rowRegistroEnvio["ID"].ToString());

                                            }
                                        }
                                        if (!limiteAlcanzado)
                                        {
                                            // Called with NumEnvios = 1 and intId, which is 0 when
                                            // the history holds rows of other send types only.
                                            registro.Id = intId;
                                            registro.IdTercero = id;
                                            registro.DiaAntes = true;
                                            registro.NumEnvios = 1;
                                            registro.IdTipoEnvioCorreo = idTipoEnvio;
                                            registro.Adicionar();
                                        }
                                    }
                                    else
                                    {

                                        // With no history at all, Id keeps its default value.
                                        registro.IdTercero = id;
                                        registro.DiaAntes = true;
                                        registro.NumEnvios = 1;
                                        registro.IdTipoEnvioCorreo = idTipoEnvio;
                                        registro.Adicionar();
                                    }
                                }

                                // limiteAlcanzado is still false when the history query returned
                                // null. In that case the mail goes out without anything being
                                // registered.
                                if (!limiteAlcanzado)
                                {
                                    mensaje = "";

                                    PlantillaVencimientoLicencia(para, titulo, id,tipoTercero,placaVehiculo);



                                }
                            }

                        }


                    }
                }
                // Reached only when every row was handled. An exception in any row jumps to the
                // catch, and the later rows are not processed.
                if (cerrar)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                // The error is shown in the window, logged, and the form closed when cerrar is
                // true.
                lblMensaje.Text = "Se presento un error en las alertas de vencimiento: " + ex.Message;
                GrabarInconsistencia(version, "Error no controlado ComprobarCorreosVencimiento: " + ex.Message, "Error", true, "", "", 1000, "", "", "", "", "", "", false);
                if (cerrar)
                {
                    Close();
                }
            }

        }

        /// <summary>
        /// metodo para obtener una lista de vencimientos 
        /// </summary>
        /// <returns></returns>
        public DataSet getListaVencimiento(DateTime dtFecha)
        {
            try
            {
                BDAcceso objBaseDatos = new BDAcceso();
                SqlConnection con = objBaseDatos.GetConnectionPVentas();
                SqlCommand cmd = new SqlCommand("get_Lista_TRP_ALERTAVENCIMIENTO", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(BDAcceso.getSqlParameter("FECHA", SqlDbType.DateTime, 0, dtFecha.ToShortDateString(), false));
                SqlDataAdapter daDtsdetalle = new SqlDataAdapter(cmd);
                // The timeout is set before Fill, the only point where the command runs: 2400
                // seconds, that is 40 minutes.
                cmd.CommandTimeout = 2400;
                DataSet dtsInfo = new DataSet();
                daDtsdetalle.Fill(dtsInfo, "get_Lista_TRP_ALERTAVENCIMIENTO");
                return dtsInfo;
            }
            catch (Exception ex)
            {
                // Rethrows to ComprobarCorreosVencimiento, whose catch logs it. As a result, this
                // method returns either a filled DataSet or nothing at all.
                throw;
            }
        }



        /// <summary>
        /// metodo para tener un historico de RegistroEnvioCorreos
        /// </summary>
        /// <param name="intIdTercero"></param>
        /// <returns></returns>
        public DataSet getListaRegistroEnvioCorreos(int intIdTercero)
        {
            try
            {
                BDAcceso objBaseDatos = new BDAcceso();
                SqlConnection con = objBaseDatos.GetConnectionPVentas();
                SqlCommand cmd = new SqlCommand("get_Lista_TRP_REGISTROENVIOCORREOS", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(BDAcceso.getSqlParameter("IDTERCERO", SqlDbType.Int, 0, intIdTercero.ToString(), false));

                SqlDataAdapter daDtsdetalle = new SqlDataAdapter(cmd);

                DataSet dtsInfo = new DataSet();
                daDtsdetalle.Fill(dtsInfo, "TRP_REGISTROENVIOCORREOS");
                return dtsInfo;
            }
            catch (Exception ex)
            {
                // Rethrows, so a failed history query ends the whole expiry run in the caller's
                // catch rather than skipping one row.
                throw;

            }
        }

    }
}
