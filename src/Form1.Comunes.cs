/*
 * Shared helpers for the form's electronic invoicing work: a JSON post to a web service,
 * stored-procedure calls that read and update pending guides and write a log table, QR and PDF
 * generation, Base64 file encoding, e-mail checking and an SMS post. Every database method builds
 * its own BDAcceso and connection, so calls share no state beyond the application settings. The
 * pieces fit by type: GenerarQR's bitmap becomes bytes through ImageToByteArray, which fits the
 * byte[] QRCODE parameter, and CrearPDF's Base64 text fits the PDFBASE64 and PDFbase64 parameters.
 * Failure handling differs by method: some rethrow, some return a (success, message) tuple, and
 * some swallow the exception.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BRIDEVEL.Componentes.BD;
using System.Data.SqlClient;
using System.Configuration;
using System.IO;

namespace SendEmailDelay
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Envia la facura electrónica al api
        /// </summary>
        /// <param name="url">url del metodo del api</param>
        /// <param name="token">token enviado en el encabezado AuthorizedToken</param>
        /// <param name="json">objeto a enviar</param>
        /// <returns>respuesta objeto ServiceResponse</returns>
        public async System.Threading.Tasks.Task<bool> apiPost(string url, string token, string json)
        {
            try
            {
                // A new HttpClient is built on each call. BaseAddress is set to the same url that
                // PostAsync then receives, so the absolute url decides the target.
                var httpCliente = new System.Net.Http.HttpClient { BaseAddress = new Uri(url) };
                httpCliente.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                // If the userService setting is missing, indexing gives null and ToString throws.
                // The catch below then turns that into false before any request is sent.
                httpCliente.DefaultRequestHeaders.Add("User", ConfigurationManager.AppSettings["userService"].ToString());

                // The token goes in a custom AuthorizedToken header rather than an Authorization
                // header, so the service must read that exact header name.
                httpCliente.DefaultRequestHeaders.Add("AuthorizedToken", token);
                var consu = httpCliente.PostAsync(url,
                       new System.Net.Http.StringContent(json, Encoding.UTF8, "application/json"));
                // Wait blocks until the response arrives, so the returned task is already complete
                // by the time the caller gets it.
                consu.Wait();

                // The body is read whatever the HTTP status is. Reading Result on the next line
                // blocks again, and a body that does not deserialize into a ServiceResponse ends
                // in the catch.
                var Content = consu.Result.Content.ReadAsStringAsync();

                // True only when the service accepted the invoice: a CodeMessage of 300 or more is
                // a rejection, as in the invoice and note runs.
                FacturacionElectronica_v2.Model.Bill.ServiceResponse myResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<FacturacionElectronica_v2.Model.Bill.ServiceResponse>(Content.Result.ToString());
                return myResponse.CodeMessage < 300;
            }
            catch (Exception ex)
            {
                // Every failure gives the same false as a rejection: a bad url, a network error, a
                // missing setting or an unreadable body. A caller cannot tell these cases apart.
                return false;
            }
        }



        /// <summary>
        /// Convierte una imagen en arreglo de bytes
        /// </summary>
        /// <param name="imageIn">imagen a convertir</param>
        /// <returns>Bytes de la imagen</returns>
        public byte[] ImageToByteArray(Bitmap imageIn)
        {
            using (var ms = new MemoryStream())
            {
                // The image is always written as BMP, whatever format it came from, so the bytes
                // are a complete bitmap file with headers. The using block disposes the stream
                // after ToArray has copied its contents.
                imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Almacena el log errores
        /// </summary>
        /// <param name="version">version prod/test</param>
        /// <param name="mensaje">mensaje a almacenar</param>
        /// <param name="clasificadorError">Tipo de error que se almacenará</param>
        /// <param name="noProcesar">Indica si es el resultado del servicio queda almcecenado y no se vuelve a procesar</param>
        /// <param name="CODOFI">Codigo de la factura electronica</param>
        /// <param name="CONGUI">Guia del envío</param>
        /// <param name="paso">paso alcanzado del proceso de facturacion electrónica; el reproceso lo lee para saltar los pasos ya cumplidos (0 en los registros informativos)</param>
        /// <param name="RESOLUCION">Número de la resolución</param>
        /// <param name="CONSECUTIVODIAN">Consecutivo de la factura dian</param>
        /// <param name="PREFIJOPUNTO">Prefijo de la factura</param>
        /// <param name="CUFE">CUFE del registro</param>
        /// <param name="QR">string del código qr plataforma en DIAN</param>
        /// <param name="TIPOFACTURANOTA">Tipo factura nota, calificacion servicio, incapacidad entre otros</param>
        /// <param name="FechaVencida">Indica si se reprocesa aunque la factura electronica esta vencida</param>
        private void GrabarInconsistencia(string version, string mensaje, string clasificadorError, Boolean noProcesar, string CODOFI, string CONGUI, int paso, string RESOLUCION, string CONSECUTIVODIAN, string PREFIJOPUNTO, string CUFE, string QR, string TIPOFACTURANOTA, Boolean FechaVencida)
        {
            BDAcceso miConexion = new BDAcceso();
            // The version tag leads every stored message, so "prod" and "timeout" are logged as
            // "prod -- timeout".
            mensaje = version + " -- " + mensaje;

            using (SqlConnection cnn = miConexion.GetConnectionPVentas())
            {
                using (SqlCommand cmd = new SqlCommand("ENV_INSERTLOGFACTURAELECTRONICA", cnn))
                {
                    // Any exception here is swallowed, whether it comes from opening the
                    // connection or from the procedure. Logging therefore never interrupts the
                    // caller, and a failed log entry leaves no trace.
                    try
                    {

                        cmd.CommandType = CommandType.StoredProcedure;

                        SqlParameter miParametroSql;
                        miParametroSql = new SqlParameter("@mensaje", SqlDbType.VarChar);
                        miParametroSql.Value = mensaje;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@CODOFI", SqlDbType.VarChar);
                        miParametroSql.Value = CODOFI;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@clasificadorError", SqlDbType.VarChar);
                        miParametroSql.Value = clasificadorError;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@noProcesar", SqlDbType.Bit);
                        miParametroSql.Value = noProcesar;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@CONGUI", SqlDbType.VarChar);
                        miParametroSql.Value = CONGUI;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@PASO", SqlDbType.Int);
                        miParametroSql.Value = paso;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@RESOLUCION", SqlDbType.VarChar);
                        miParametroSql.Value = RESOLUCION;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@CONSECUTIVODIAN", SqlDbType.VarChar);
                        miParametroSql.Value = CONSECUTIVODIAN;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@PREFIJOPUNTO", SqlDbType.VarChar);
                        miParametroSql.Value = PREFIJOPUNTO;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@CUFE", SqlDbType.VarChar);
                        miParametroSql.Value = CUFE;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@QR", SqlDbType.VarChar);
                        miParametroSql.Value = QR;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                        miParametroSql.Value = TIPOFACTURANOTA;
                        cmd.Parameters.Add(miParametroSql);

                        miParametroSql = new SqlParameter("@FECHAVENCIDA", SqlDbType.Int);
                        // FechaVencida goes as an int 1 or 0, while noProcesar goes as a Bit; the
                        // procedure receives the two flags in different SQL types.
                        miParametroSql.Value = FechaVencida ? 1 : 0;
                        cmd.Parameters.Add(miParametroSql);

                        // The connection opens only after every parameter is built and closes
                        // straight after the single execute. The using blocks still dispose it if
                        // ExecuteNonQuery throws.
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Trae el log de los parámetros de la aplicación.
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet GETPARAMETROSHISTORICO()
        {
            // The catch only rethrows with throw, which keeps the original stack trace. Callers
            // therefore see exactly the exception they would see with no handler at all.
            try
            {
                BDAcceso miConexion = new BDAcceso();
                using (SqlConnection cnn = miConexion.GetConnectionPVentas())
                {
                    // Opening the connection before Fill means the adapter leaves it open, and the
                    // using block closes it when the method returns.
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("get_TRP_HISTORICOMTOPARAMETROS", cnn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The 300-second timeout lets a long history query run for five minutes before
                    // SqlClient gives up.
                    cmd.CommandTimeout = 300;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    da.Fill(ds, "Parametros");
                    miConexion = null;
                    cmd.Dispose();
                    return ds;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Reads one parameter row by its integer id into a table named "Parametro". It follows the
        /// same open, fill and rethrow pattern as the history query above.
        /// </summary>
        public DataSet GETPARAMETROSID(int intId)
        {
            try
            {
                BDAcceso miConexion = new BDAcceso();
                using (SqlConnection cnn = miConexion.GetConnectionPVentas())
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("get_TRP_PARAMETROSMTOID", cnn);
                    SqlParameter miParametroSql = new SqlParameter("@ID", SqlDbType.Int);
                    miParametroSql.Value = intId;
                    cmd.Parameters.Add(miParametroSql);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandTimeout = 300;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    da.Fill(ds, "Parametro");
                    miConexion = null;
                    cmd.Dispose();
                    return ds;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Static, so it can be called without a form instance. The user code is turned into a
        /// string before it is handed to the helper that builds the parameter.
        /// </summary>
        public static DataSet GETIDENTIFICATIONCONDUCTOR(int idCodusu)
        {

            try
            {
                BDAcceso miConexion = new BDAcceso();

                // The connection is never opened here. SqlDataAdapter.Fill opens a closed
                // connection itself and closes it again when it finishes.
                SqlConnection cnn = miConexion.GetConnectionPVentas();

                SqlCommand cmd = new SqlCommand("set_IDENTIFICATIONIDCONDUCTOR", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                // The name is passed without "@" and with size 10; BDAcceso.getSqlParameter shapes
                // the final parameter.
                cmd.Parameters.Add(BDAcceso.getSqlParameter("CODUSU", SqlDbType.Int, 10, idCodusu.ToString(), false));

                SqlDataAdapter da = new SqlDataAdapter(cmd);

                DataSet ds = new DataSet();

                da.Fill(ds, "DATOSIDENTIFICATIONID");

                return ds;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// There is no try block, so any SQL or connection error propagates straight to the caller.
        /// </summary>
        public DataSet GETLISTASISPREGUNTASMTO(int intPregunta)
        {
            BDAcceso miConexion = new BDAcceso();

            SqlConnection cnn = miConexion.GetConnectionPVentas();

            SqlCommand cmd = new SqlCommand("get_TRP_SISPREGUNTAMTO", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(BDAcceso.getSqlParameter("ID", SqlDbType.Int, 0, intPregunta.ToString(), false));

            SqlDataAdapter da = new SqlDataAdapter(cmd);

            DataSet ds = new DataSet();

            da.Fill(ds, "SisPreguntaMTO");

            return ds;
        }



        /// <summary>
        /// Lists the guides still waiting for electronic invoicing for one document type, such as
        /// an invoice or a note. The result comes back in a table named "guia".
        /// </summary>
        public DataSet GETGUIAPENDIENTEFACTURAELECTRONICA(string TipoFacturaNota)
        {
            try
            {
                BDAcceso miConexion = new BDAcceso();

                using (SqlConnection cnn = miConexion.GetConnectionPVentas())
                {
                    cnn.Open();
                    SqlCommand cmd = new SqlCommand("ENV_GETGUIAPENDIENTEFACTURAELECTRONICA", cnn);
                    SqlParameter miParametroSql = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                    miParametroSql.Value = TipoFacturaNota;
                    cmd.Parameters.Add(miParametroSql);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // As with the parameter queries, the command may run for up to 300 seconds.
                    cmd.CommandTimeout = 300;
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataSet ds = new DataSet();
                    da.Fill(ds, "guia");
                    miConexion = null;
                    cmd.Dispose();
                    return ds;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Both dates travel as text, so the database does the conversion and the caller decides
        /// the format.
        /// </summary>
        public DataSet GETBIOSEGURIDADNOCUMPLIDOS(string strFecha, string strFechaFin)
        {
            try
            {
                BDAcceso miConexion = new BDAcceso();

                SqlConnection cnn = miConexion.GetConnectionPVentas();
                SqlCommand cmd = new SqlCommand("get_BIOSEGURIDADNOCUMPLIDA", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                // A size of 19 means any longer text is cut to 19 characters before it is sent.
                SqlParameter miParametroSql = new SqlParameter("@fechaIni", SqlDbType.VarChar, 19);
                miParametroSql.Value = strFecha;
                cmd.Parameters.Add(miParametroSql);
                SqlParameter miParametroSql2 = new SqlParameter("@fechaFin", SqlDbType.VarChar, 19);
                miParametroSql2.Value = strFechaFin;
                cmd.Parameters.Add(miParametroSql2);

                SqlDataAdapter da = new SqlDataAdapter(cmd);

                DataSet ds = new DataSet();

                da.Fill(ds, "BIOSEGURIDADOCUMPLIDA");

                return ds;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Fetches a single guide, keyed by office code, guide and document type, for reprocessing.
        /// It uses the same "guia" table name as the pending query, so both results have the same
        /// shape for readers.
        /// </summary>
        public DataSet GETGUIAREPROCESOFACTURAELECTRONICA(string CODOFI, string CONGUI, string TipoFacturaNota)
        {
            try
            {
                BDAcceso miConexion = new BDAcceso();
                SqlConnection cnn = miConexion.GetConnectionPVentas();
                SqlCommand cmd = new SqlCommand("ENV_GETGUIAREPROCESOFACTURAELECTRONICA", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter miParametroSql = new SqlParameter("@CODOFI", SqlDbType.VarChar);
                miParametroSql.Value = CODOFI;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@CONGUI", SqlDbType.VarChar);
                miParametroSql.Value = CONGUI;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                miParametroSql.Value = TipoFacturaNota;
                cmd.Parameters.Add(miParametroSql);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                DataSet ds = new DataSet();
                // Fill opens and closes the connection itself because it was left closed. No
                // command timeout is set, so the SqlClient default applies.
                da.Fill(ds, "guia");
                return ds;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Records the numbering, CUFE, QR data, QR image and PDF for one guide in one procedure
        /// call. It reports the outcome as a tuple instead of throwing.
        /// </summary>
        public Tuple<bool, string> UPDATEGUIAPENDIENTEFACTURAELECTRONICA(string RESOLUCION, long NR_DESDE, long? CONSECUTIVODIAN, long NR_HASTAORI,
            string PREFIJOPUNTO, DateTime? FECINICIALRESOL, DateTime? FECFINALRESOL, string CUFE, string QR, byte[] QRCODE, string CODOFI, string CONGUI, string TipoFacturaNota, string PDFBASE64)
        {
            try
            {

                BDAcceso miConexion = new BDAcceso();
                using SqlConnection cnn = miConexion.GetConnectionPVentas();
                SqlCommand cmd = new SqlCommand("ENV_UPDATEGUIAPENDIENTEFACTURAELECTRONICA", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                // RESOLUCION arrives as text but is sent as BigInt, so it must hold a number.
                // Otherwise execution throws, and the catch returns false with the conversion
                // message.
                SqlParameter miParametroSql = new SqlParameter("@RESOLUCION", SqlDbType.BigInt);
                miParametroSql.Value = RESOLUCION;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@NR_DESDE", SqlDbType.BigInt);
                miParametroSql.Value = NR_DESDE;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@CONSECUTIVODIAN", SqlDbType.BigInt);
                miParametroSql.Value = CONSECUTIVODIAN;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@NR_HASTAORI", SqlDbType.BigInt);
                miParametroSql.Value = NR_HASTAORI;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@PREFIJOPUNTO", SqlDbType.VarChar, 20);
                miParametroSql.Value = PREFIJOPUNTO;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@FECINICIALRESOL", SqlDbType.Date);
                miParametroSql.Value = FECINICIALRESOL;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@FECFINALRESOL", SqlDbType.Date);
                miParametroSql.Value = FECFINALRESOL;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@CUFE", SqlDbType.VarChar, 4000);
                miParametroSql.Value = CUFE;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@QR", SqlDbType.VarChar, 4000);
                miParametroSql.Value = QR;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@QRCODE", SqlDbType.Image);
                miParametroSql.Value = QRCODE;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@CODOFI", SqlDbType.VarChar, 10);
                miParametroSql.Value = CODOFI;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@CONGUI", SqlDbType.VarChar, 50);
                miParametroSql.Value = CONGUI;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar, 50);
                miParametroSql.Value = TipoFacturaNota;
                cmd.Parameters.Add(miParametroSql);
                // @CONPEDACT is the only output parameter. Its value can be read only after
                // ExecuteNonQuery has run.
                SqlParameter miParametroSql2 = new SqlParameter("@CONPEDACT", SqlDbType.VarChar, 10);
                miParametroSql2.Direction = ParameterDirection.Output;
                cmd.Parameters.Add(miParametroSql2);
                // Size -1 makes this a varchar(max), so a whole Base64 PDF fits. Binding is by
                // name, so its place after the output parameter does not matter.
                miParametroSql = new SqlParameter("@PDFBASE64", SqlDbType.VarChar, -1);
                miParametroSql.Value = PDFBASE64;
                cmd.Parameters.Add(miParametroSql);
                cnn.Open();
                cmd.ExecuteNonQuery();
                cnn.Close();

                // The procedure signals exhausted numbering with the text "-1". Any other value
                // counts as success and is returned as it is. A DBNull output becomes an empty
                // string through Convert.ToString, so it also yields true with "".
                if (Convert.ToString(miParametroSql2.Value) != "-1")
                {
                    return new Tuple<bool, string>(true, miParametroSql2.Value.ToString());
                }
                else
                {
                    return new Tuple<bool, string>(false, "Numeracion agotada");
                }
            }
            catch (Exception ex)
            {
                // Connection and SQL errors are returned as (false, message) rather than rethrown.
                // The using declaration disposes the connection when the method exits.
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Stores only the PDF for a guide that already exists, and returns (true, "") when the
        /// procedure runs without error.
        /// </summary>
        public Tuple<bool, string> UPDATEENVIOPDFFACTURAELECTRONICA(string CODOFI, string CONGUI, string TipoFacturaNota, string PDFbase64)
        {
            try
            {

                BDAcceso miConexion = new BDAcceso();
                using SqlConnection cnn = miConexion.GetConnectionPVentas();
                SqlCommand cmd = new SqlCommand("ENV_UPDATEENVIOPDFFACTURAELECTRONICA", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                SqlParameter miParametroSql = new SqlParameter("@CODOFI", SqlDbType.VarChar);
                miParametroSql.Value = CODOFI;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@CONGUI", SqlDbType.VarChar);
                miParametroSql.Value = CONGUI;
                cmd.Parameters.Add(miParametroSql);
                miParametroSql = new SqlParameter("@TIPOFACTURANOTA", SqlDbType.VarChar);
                miParametroSql.Value = TipoFacturaNota;
                cmd.Parameters.Add(miParametroSql);
                // No size is given, so SqlClient takes the size from the string length of each
                // call.
                miParametroSql = new SqlParameter("@PDFbase64", SqlDbType.VarChar);
                miParametroSql.Value = PDFbase64;
                cmd.Parameters.Add(miParametroSql);
                cnn.Open();
                cmd.ExecuteNonQuery();
                cnn.Close();
                return new Tuple<bool, string>(true, "");
            }
            catch (Exception ex)
            {
                return new Tuple<bool, string>(false, ex.Message);
            }
        }

        /// <summary>
        /// Cierra un cliente de servicio; uno que quedo en estado Faulted se aborta, porque Close
        /// lanzaria una excepcion.
        /// </summary>
        private static void CerrarCliente(System.ServiceModel.ICommunicationObject cliente)
        {
            if (cliente.State == System.ServiceModel.CommunicationState.Faulted) cliente.Abort(); else cliente.Close();
        }

        /// <summary>
        /// Genera el código QR
        /// </summary>
        /// <param name="content">texto a codificar</param>
        /// <returns></returns>
        private Tuple<bool, string, Bitmap> GenerarQR(string content)
        {
            try
            {
                var encoder = new MessagingToolkit.QRCode.Codec.QRCodeEncoder();
                // The encoder's default settings choose the QR version and error correction level.
                Bitmap img = encoder.Encode(content);
                return new Tuple<bool, string, Bitmap>(true, "ok", img);
            }
            catch (Exception ex)
            {
                // On failure the bitmap slot is null, so callers must check Item1 before they use
                // Item3.
                return new Tuple<bool, string, Bitmap>(false, "GenerarQR eror: " + ex.Message, null);
            }
        }

        /// <summary>
        /// Crear los pdf para cada registro
        /// </summary>
        /// <param name="dtPDF">objeto a enviar a los pdf</param>
        /// <param name="TipoNota">tipo de documento a crear en PDF ejemplo DECALARACION, FACTURAVENTA</param>
        /// <returns>retorna una tupla (bool, pdfbase64)</returns>
        private Tuple<bool, string> CrearPDF(DataTable dtPDF, string TipoNota)
        {
            try
            {
                // The same Remitente report layout is used for every document type. TipoNota only
                // changes the output file name.
                SendEmailDelay.Reportes.Remitente rptRemitente = new Reportes.Remitente();
                rptRemitente.SetDataSource(dtPDF);
                rptRemitente.ExportOptions.ExportFormatType = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
                CrystalDecisions.Shared.DiskFileDestinationOptions crDestFileOpts = new CrystalDecisions.Shared.DiskFileDestinationOptions();
                string TempFileName;
                // FE_path_pdf is joined to the file name with no separator, so the setting must
                // end in a path separator.
                string fopdfLocation = ConfigurationManager.AppSettings["FE_path_pdf"];
                if (!Directory.Exists(fopdfLocation))
                {
                    return new Tuple<bool, string>(false, string.Format("La ruta : {0} no existe, verifique el archivo de configuración o cree la carpeta", fopdfLocation));
                }
                // The file name comes from the first row's office code and guide. With "C:\pdf\",
                // codofi 001, congui 123 and FACTURAVENTA, the file is
                // C:\pdf\001123-FACTURAVENTA.pdf. An empty table throws here and ends in the
                // catch.
                TempFileName = fopdfLocation + dtPDF.Rows[0]["codofi"].ToString() + dtPDF.Rows[0]["congui"].ToString() + "-" + TipoNota + ".pdf";
                crDestFileOpts.DiskFileName = TempFileName;
                rptRemitente.ExportOptions.DestinationOptions = crDestFileOpts;
                rptRemitente.ExportOptions.ExportDestinationType = CrystalDecisions.Shared.ExportDestinationType.DiskFile;
                // Export writes the PDF to disk. The file is then read back in full to build its
                // Base64 form.
                rptRemitente.Export();
                // Clean up
                rptRemitente.Close();

                string filePDFDeco = ConfigurationManager.AppSettings["FE_path_pdf"] + dtPDF.Rows[0]["codofi"].ToString() + dtPDF.Rows[0]["congui"].ToString() + "_deco.pdf";

                //Convierte PDF a Base64
                string pdfBase64 = encodeFileToBase64Binary(TempFileName);
                // encodeFileToBase64Binary returns null when the exported file cannot be read.
                if (pdfBase64 == null)
                {
                    return new Tuple<bool, string>(false, "Error CrearPDF: no se pudo leer el archivo " + TempFileName);
                }
                // On success Item2 holds the Base64 text; on failure it holds an error message.
                // Only Item1 tells the two apart.
                return new Tuple<bool, string>(true, pdfBase64);
            }
            catch (Exception ex)
            {
                // The inner exception's message is added because report export errors often carry
                // the real cause there.
                string strmessage = "Error CrearPDF: Se ha producido un error cargando los archivos a PDF. Error: " + ex.Message + " -- InnerException:" + (ex.InnerException == null ? "null" : ex.InnerException.Message);
                return new Tuple<bool, string>(false, strmessage);
            }
        }


        /// <summary>
        /// Función que permite pasar archivo a base64encode
        /// </summary>
        /// <param name="nombrearchivopdf">ruta completa incluido nombre archivo preferiblemente pdf</param>
        /// <param name="nombrearchivopdfDecode">incluir solo si se quiere almacenar el base64 en un archivo físico, depronto base64decode es suficiente</param>
        /// <returns>Retorna la codificación hecha en base64encode ejemplo: UEsDBBQABgAIAAAAIQBtWGUs9QEAAJgGAA</returns>
        private string encodeFileToBase64Binary(string nombrearchivopdf, string nombrearchivopdfDecode = "")
        {
            // Starts as null so that any failure before the encoding finishes returns null.
            // CrearPDF relies on that value.
            string encodefile = null;

            try
            {
                byte[] bytes = File.ReadAllBytes(nombrearchivopdf);

                encodefile = Convert.ToBase64String(bytes);


                // When a second path is given, the Base64 text is decoded back into bytes and
                // written there. If that write fails, the encoded text is still returned because
                // it was already assigned.
                if (!string.IsNullOrWhiteSpace(nombrearchivopdfDecode))
                {
                    byte[] decodebytes = Convert.FromBase64String(encodefile);
                    File.WriteAllBytes(nombrearchivopdfDecode, decodebytes);
                }

            }
            catch (Exception ex)
            {

            }
            return encodefile;
        }


        /// <summary>
        /// Soap servicios elaboracion
        /// </summary>
        /// <returns></returns>
        private SendEmailDelay.ServiceAccess.RespuestaValidacionT AsignarToken()
        {
            // Delegates fully to EnlaceServiceAccess and lets any exception from it reach the
            // caller.
            Fenrilor.ExternalService.EnlaceServiceAccess enlaceServiceAccess = new Fenrilor.ExternalService.EnlaceServiceAccess();
            return enlaceServiceAccess.AsignarToken();
        }

        /// <summary>
        /// función que valida estructura de un correo
        /// </summary>
        /// <param name="email">email a validar</param>
        /// <returns></returns>
        public static bool ValidarEmail(string email)
        {
            return email != null && System.Text.RegularExpressions.Regex.IsMatch(email, @"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)*$");
        }


        /// <summary>
        /// Envio de MSN
        /// </summary>
        /// <param name="mensaje"></param>
        /// <param name="strTELMOVILUSU"></param>
        private void EnvioPostMSN(string mensaje, string strTELMOVILUSU)
        {
            try
            {
                // Only a 10-digit number gets the prefix 57, so 3001234567 becomes 573001234567.
                // Other lengths are sent as given, and a null number throws into the silent catch.
                if (strTELMOVILUSU.Length == 10)
                {
                    strTELMOVILUSU = "57" + strTELMOVILUSU;
                }

                string urlMsjCel = ConfigurationManager.AppSettings["urlMsjCel"];
                string userMsjCel = ConfigurationManager.AppSettings["userMsjCel"];
                string passwordMsjCel = ConfigurationManager.AppSettings["passwordMsjCel"];
                string msisdnMsjCel = strTELMOVILUSU;
                string sidMsjCel = ConfigurationManager.AppSettings["sidMsjCel"];
                string flMsjCel = ConfigurationManager.AppSettings["flMsjCel"];



                // Only the phone number and the message are percent-escaped with
                // Uri.EscapeDataString. The user, password, sid and fl settings go into the form
                // body exactly as stored.
                string postData = String.Format("user={0}&password={1}&msisdn={2}&sid={3}&msg={4}&fl={5}",
                    userMsjCel, passwordMsjCel, Uri.EscapeDataString(msisdnMsjCel), sidMsjCel, Uri.EscapeDataString(mensaje), flMsjCel);

                // The url comes from urlMsjCel. The response is cast to HttpWebResponse further
                // down, so this setting must be an http or https address.
                System.Net.WebRequest request = System.Net.WebRequest.Create(urlMsjCel);
                request.Method = "POST";
                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(postData);
                // Set the ContentType property of the WebRequest.  
                request.ContentType = "application/x-www-form-urlencoded";
                // Set the ContentLength property of the WebRequest.  
                request.ContentLength = byteArray.Length;
                // Get the request stream.  
                System.IO.Stream dataStream = request.GetRequestStream();
                // Write the data to the request stream.  
                dataStream.Write(byteArray, 0, byteArray.Length);
                // Close the Stream object.  
                dataStream.Close();
                // Get the response.  
                System.Net.WebResponse response = request.GetResponse();
                // Display the status.  
                Console.WriteLine(((System.Net.HttpWebResponse)response).StatusDescription);
                // Get the stream containing content returned by the server.  
                dataStream = response.GetResponseStream();
                // Open the stream using a StreamReader for easy access.  
                System.IO.StreamReader reader = new System.IO.StreamReader(dataStream);
                // Read the content.  
                string responseFromServer = reader.ReadToEnd();
                // Display the content.  
                Console.WriteLine(responseFromServer);
                // Clean up the streams.  
                reader.Close();
                // The reply is only written to the console. Nothing is returned, and every failure
                // is swallowed, so callers get no sign of whether the SMS went out.
                dataStream.Close();
                response.Close();
            }
            catch
            {
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Only forwards the click to pruebaPDF.
            pruebaPDF();
        }

        /// <summary>
        /// Responsable de emitir factura electrónica Envios / Facture
        /// </summary>
        /// <returns>Info segun Fact electrónica Envios</returns>
        public static async System.Threading.Tasks.Task<SendEmailDelay.Models.ResponseEmision> EmisionFacturaElectronica()
        {
            // Login must finish first, because the emission request is built with the access token
            // that login returns. Exceptions from either call surface through the returned task.
            var _responseLogin = await Services.ClientLogin.CrearRequest();
            var _responseEmision = await Services.ClientEmision.CrearRequest(_responseLogin.accessToken);
            return _responseEmision;
        }

        private void btnFacture_Click(object sender, EventArgs e)
        {
            // The task is not awaited, so the handler returns at once, the emission response is
            // discarded, and any exception stays inside the task.
            EmisionFacturaElectronica();
        }

        private void btnSIIGO_Click(object sender, EventArgs e)
        {
            // Same pattern as the other button: the task is started and not awaited, and its
            // result is not used.
            EmisionFacturaElectronicaSiigo();
        }

        /// <summary>
        /// Responsable de emitir factura electrónica para SIIGO
        /// </summary>
        /// <returns>Info suministrada por Siigo segun Fact electrónica Envios</returns>
        public static async System.Threading.Tasks.Task<SendEmailDelay.SiigoResponse.InvoiceResponse> EmisionFacturaElectronicaSiigo()
        {
            // The token field here is access_token instead of accessToken, because this login
            // returns a different response type. Emission again waits until the token is
            // available.
            var _responseLogin = await Services.ClientLogin.GetSiigoTokenSiigo();
            var _responseEmision = await Services.ClienteEmisionSiigo.CrearRequest(_responseLogin.access_token);
            return _responseEmision;
        }
    }
}
