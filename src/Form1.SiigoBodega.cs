/*
 * Runs three kinds of batch jobs from the form: issuing electronic invoices through a remote
 * invoicing API, starting a credit-note request, and copying customers, suppliers and products
 * from a warehouse system into local SQL tables. The invoice run reads pending rows from the
 * database and gets one bearer token for the whole batch. For each row it checks the customer
 * data, posts a JSON invoice, writes the returned number back with retries, then builds a PDF and
 * stores it. Failed checks, rejected calls and caught exceptions go to GrabarInconsistencia
 * instead of being rethrown, and the run stops early once a configured number of seconds has
 * passed. The three warehouse syncs follow one pattern: fetch JSON, find the keys that already
 * exist with one IN query, insert the rest on the same connection, and log any exception.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using MessagingToolkit.QRCode.Codec;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SendEmailDelay.Models;
using SendEmailDelay.Siigo;
using SendEmailDelay.Services;
using SendEmailDelay.SiigoResponse;
using BRIDEVEL.Componentes.BD;
using SREP.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Xml.Schema;

namespace SendEmailDelay
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Works through the pending invoice rows one at a time, with an outer try around the whole
        /// batch and an inner try per row. When cerrar is true the form is closed in the finally
        /// block, whether the run ends normally, stops at the deadline or is caught by the outer
        /// handler.
        /// </summary>
        private void EnviarFacturaElectronicaSIIGO(bool cerrar)
        {
            // Calling ToString on a missing userService key throws before the try block is
            // entered. The method then ends with no log entry, and the form stays open even when
            // cerrar is true.
            string usuario = ConfigurationManager.AppSettings["userService"].ToString();
            string Clave = ConfigurationManager.AppSettings["ServiceAccessPassword"];
            bool insertarInconsistencia = false;
            string descripcionInconsistencia = string.Empty;
            string titulo = string.Empty;
            bool sms = false;
            string csEmpresa = string.Empty;
            bool mostrarMensaje = false;
            // Holds the last step reached and is sent with each log entry: 1 for a failed data
            // check, 2 once invoice creation starts, and 9 to 14 through the PDF stage. It is not
            // reset at the start of each row, so until a row sets it, it still holds the previous
            // row's value.
            int paso = 0;
            int pasoFE = 0;
            string user = string.Empty;
            string _o_gui = string.Empty;
            string _o_con = string.Empty;
            string tipoFactura = string.Empty;
            string numero_resolucion = string.Empty;
            string comentario = string.Empty;
            string centro_costo = string.Empty;
            string doc_digital = string.Empty;
            uint cantFacElectDesde = 0;
            short idModulo = Convert.ToInt16(ConfigurationManager.AppSettings["IdModulo"]);
            bool reproceso = false;
            string info = string.Empty;
            // Holds the first and last name sent to the API. It lives outside the loop, is
            // refilled whenever a row's company name is not blank, and is only read for rows that
            // passed every check.
            string[] nombres = new string[2];

            try
            {
                #region Facturación Electrónica SIIGO
                // A missing FE_segundosejecucion key converts to 0. That makes the deadline
                // already past after the first row, so only one row is processed. A value of 240
                // allows about four minutes.
                int _segundosejecucion = (Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["FE_segundosejecucion"]));
                // The deadline is set before the pending rows are fetched, so query time counts
                // against it. It is only checked between rows, so the row in progress always
                // finishes and may run past it.
                DateTime tiempoMaximo = DateTime.Now.AddSeconds(_segundosejecucion);
                int contadorMaximo = 0;
                // Each row in table 0 must carry CODOFI, CONGUI, TipoFacturaNota, noProcesar,
                // IDECLI, TELCLI, AdquirerEmail, NOMBRE_COMPANIAORI, ID_IDENTIFICACION,
                // AcquirerAddress and VALPAG. A missing column throws inside the row try and is
                // logged for that row.
                DataSet ds = GETGUIAPENDIENTEFACTURAELECTRONICA("INVOIC");
                if (ds.Tables[0].Rows.Count > 0)
                {
                    //Obtener el token autorizado acceso
                    string username = ConfigurationManager.AppSettings["usernameSiigo"];
                    string access_key = ConfigurationManager.AppSettings["access_keySiigo"];
                    string urlAPIToken = ConfigurationManager.AppSettings["urlAPITokenSiigo"];
                    // The token is fetched once for the batch and is not checked. If the call
                    // fails, the returned object has an empty or null access_token, and each post
                    // in this run then carries a bearer header with no token after it.
                    SiigoTokenResponse tokenAutorizacion = GetSiigoToken(username, access_key, urlAPIToken);
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        cantFacElectDesde++;
                        DataSet dsRegEnvio = null;
                        numero_resolucion = "";
                        centro_costo = "";
                        comentario = "";
                        doc_digital = "";
                        try
                        {
                            // Per-row state is reset here so that one row's failure text and flags
                            // never reach the next row's log. The surrounding try keeps a single
                            // bad row from stopping the batch.
                            insertarInconsistencia = false;
                            descripcionInconsistencia = string.Empty;
                            titulo = string.Empty;
                            sms = false;
                            csEmpresa = string.Empty;
                            _o_gui = row["CODOFI"].ToString();
                            _o_con = row["CONGUI"].ToString();
                            tipoFactura = row["TipoFacturaNota"].ToString();
                            // noProcesar marks a row that went through processing before.
                            // Convert.ToBoolean throws on DBNull, and the row catch logs that.
                            reproceso = Convert.ToBoolean(row["noProcesar"]);
                            pasoFE = 0;
                            mostrarMensaje = false;
                            // Only the part before the first dash is sent as the identification,
                            // so "900123456-7" gives "900123456". The length check further down
                            // still looks at the whole field.
                            string[] identificacionRecibe = row["IDECLI"].ToString().Split('-');
                            string[] phoneRecibe = row["TELCLI"].ToString().Split('-');
                            string phone = string.Empty;

                            // TELCLI may hold two numbers separated by a dash. With one part, that
                            // part is used. With two or more, the first is taken when it is
                            // exactly 10 characters before trimming; otherwise the second is
                            // taken. For "3001234567-6011234" the first wins. For "601
                            // 1234-3001234567" the first part has 8 characters, so "3001234567" is
                            // sent. A blank field leaves phone empty.
                            if (!string.IsNullOrWhiteSpace(row["TELCLI"].ToString()))
                            {
                                if (phoneRecibe.Length == 1)
                                    phone = phoneRecibe[0].Trim();
                                else if (phoneRecibe.Length > 1)
                                {
                                    if (phoneRecibe[0].Length == 10)
                                        phone = phoneRecibe[0].Trim();
                                    else
                                        phone = phoneRecibe[1].Trim();
                                }
                            }
                            //Revisar si el registro ya fue procesado anteriormente o paso por reproceso
                            if (reproceso)
                            {
                                // The stored step is read from the first row of the reprocess
                                // query. An empty result throws IndexOutOfRangeException, which
                                // the row catch logs.
                                dsRegEnvio = GETGUIAREPROCESOFACTURAELECTRONICA(_o_gui, _o_con, tipoFactura);
                                pasoFE = Convert.ToInt32(dsRegEnvio.Tables[0].Rows[0]["paso"]);
                            }
                            //validacion email
                            if (!ValidarEmail(row["AdquirerEmail"].ToString()))
                            {
                                // The three checks run one after another, and each one overwrites
                                // the description. When several fail, only the last failing
                                // check's text is logged.
                                insertarInconsistencia = true;
                                descripcionInconsistencia = $"Revice la guia porque el email del cliente {row["AdquirerEmail"].ToString()} no es valido";
                                titulo = "Inconsistencia de datos";
                                paso = 1;
                            }
                            //Revisión Company Name
                            if (string.IsNullOrWhiteSpace(row["NOMBRE_COMPANIAORI"].ToString()))
                            {
                                insertarInconsistencia = true;
                                descripcionInconsistencia = $"Revice la guia porque el apellido del cliente {row["NOMBRE_COMPANIAORI"].ToString()} no es valido";
                                titulo = "Inconsistencia de datos";
                                paso = 1;
                            }
                            else
                            {
                                // The company name is split on spaces into two name parts. "ALFA"
                                // fills both parts with "ALFA". "ALFA BETA" gives "ALFA" and
                                // "BETA". "ALFA BETA GAMMA" gives "ALFA" and "BETA GAMMA", which
                                // is everything after the first space.
                                string[] partesNombre = row["NOMBRE_COMPANIAORI"].ToString().Split(' ');
                                if (partesNombre.Count() == 1)
                                {
                                    nombres[0] = row["NOMBRE_COMPANIAORI"].ToString();
                                    nombres[1] = row["NOMBRE_COMPANIAORI"].ToString();
                                }
                                else if (partesNombre.Count() == 2)
                                {
                                    nombres[0] = partesNombre[0];
                                    nombres[1] = partesNombre[1];
                                }
                                else
                                {
                                    nombres[0] = partesNombre[0];
                                    nombres[1] = row["NOMBRE_COMPANIAORI"].ToString().Substring(partesNombre[0].Length + 1);
                                }
                            }
                            // The length test runs on the raw IDECLI text, dash and check digit
                            // included. So "12-3" passes, even though only "12" is sent as the
                            // identification.
                            if (row["IDECLI"].ToString().Length < 3)
                            {
                                insertarInconsistencia = true;
                                descripcionInconsistencia = $"Revice la guia porque el numero de identificación del cliente {row["IDECLI"].ToString()} es menor a 3 caracteres";
                                titulo = "Inconsistencia de datos";
                                paso = 1;
                            }
                            // Only a row that passed all three checks reaches the API. A row that
                            // failed any check skips this block and is logged below with paso 1.
                            if (!insertarInconsistencia)
                            {
                                #region Creación Factura

                                // The request mixes row data with literals. The document id,
                                // seller, payment id, country, state and city codes and the item
                                // code are fixed. Every invoice is therefore sent as one item
                                // whose price and payment both equal VALPAG. A customer whose
                                // ID_IDENTIFICACION is "31" is sent as a Company and any other
                                // value as a Person.
                                paso = 2;
                                //Obtener el request de creación del documento

                                InvoiceCreate requestBody = new InvoiceCreate
                                {
                                    document = new Siigo.Document
                                    {
                                        id = 2372
                                    },
                                    date = DateTime.Now.ToString("yyyy-MM-dd"),
                                    customer = new Siigo.Customer
                                    {
                                        person_type = row["ID_IDENTIFICACION"].ToString() == "31" ? "Company" : "Person",
                                        id_type = row["ID_IDENTIFICACION"].ToString(),
                                        identification = identificacionRecibe[0],
                                        branch_office = "0",
                                        name = new []
                                        {
                                            nombres[0],
                                            nombres[1]
                                        },
                                        address = new Siigo.Address
                                        {
                                            address = row["AcquirerAddress"].ToString(),
                                            city = new Siigo.City
                                            {
                                                country_code = "Co",
                                                state_code = "11",
                                                city_code ="11001"
                                            }
                                        },
                                        phones = new Siigo.Phone[]
                                        {
                                            new Siigo.Phone
                                            {
                                                // An empty phone is still sent, as a single phone
                                                // entry with an empty number.
                                                number = phone
                                            }
                                        },
                                        contacts = new Siigo.Contact[]
                                        {
                                            new Siigo.Contact
                                            {
                                                first_name= nombres[0],
                                                last_name = nombres[1],
                                                email = row["AdquirerEmail"].ToString()
                                            }
                                        }
                                    },
                                    seller = 62,
                                    items = new Siigo.Item[]
                                                {
                                                    new Siigo.Item
                                                    {
                                                        // int.Parse on VALPAG throws for a decimal such as
                                                        // "1500.50" or for an empty value. The row catch
                                                        // then logs the error, and no request is sent for
                                                        // that row.
                                                        code = "Code-1",
                                                        description = ConfigurationManager.AppSettings["FE_DetalleFactura"],
                                                        quantity = "1",
                                                        price = int.Parse(row["VALPAG"].ToString())
                                                    }
                                                },
                                    payments = new Siigo.Payment[]
                                                {
                                                    new Siigo.Payment
                                                    {
                                                        id = "541",
                                                        value = int.Parse(row["VALPAG"].ToString())
                                                    }
                                                }
                                };

                                // Set up the API endpoint URL
                                string url = ConfigurationManager.AppSettings["urlSiigo"] + "invoices";


                                // Set up the HTTP client
                                using HttpClient client = new System.Net.Http.HttpClient();
                                // A new client is created for each row and disposed when this
                                // block ends, through the using declaration above. PostAsync is
                                // given the same absolute url, so that url is where the request
                                // goes.
                                client.BaseAddress = new System.Uri(url);
                                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                                client.DefaultRequestHeaders.Add("Authorization", $"Bearer {tokenAutorizacion.access_token}");
                                client.DefaultRequestHeaders.Add("Partner-Id", ConfigurationManager.AppSettings["Partner-Id"]);


                                // Newtonsoft writes properties under their declared names.
                                // Renaming a member of the request classes therefore changes the
                                // JSON field name the API receives.
                                string json_Request = JsonConvert.SerializeObject(requestBody);

                                // Send the request and get the response
                                Task<HttpResponseMessage> task = client.PostAsync(url, new StringContent(json_Request, Encoding.UTF8, "application/json"));
                                // Wait blocks until the post completes. A network failure surfaces
                                // as an AggregateException whose Message is the generic aggregate
                                // text, and that is what the row catch logs.
                                task.Wait();
                                // The body is read before the status check because both branches
                                // need it: the success branch parses it and the failure branch
                                // quotes it.
                                Task<string> readTask = task.Result.Content.ReadAsStringAsync();

                                DataSet _tableEncabezado = new DataSet();


                                //Primero se valida si la responde es exitosa para tomar el request del invoice
                                int _retry = 4;
                                // The invoice number is written back, and the PDF built and stored,
                                // only when the service answers with a success status; a rejection
                                // is logged with the service's answer.
                                if (task.Result.IsSuccessStatusCode)
                                {
                                    // An empty body makes DeserializeObject return null. The first
                                    // access to number then throws, and the row catch logs it.
                                    InvoiceResponse invoiceResponse = JsonConvert.DeserializeObject<InvoiceResponse>(readTask.Result);
                                    // Up to four update attempts. A success sets _retry to 0 and
                                    // the decrement then makes it -1, which ends the loop. Four
                                    // failures count 4→3→2→1→0 and stop after the fourth call; the
                                    // row is then logged and gets no PDF.
                                    Tuple<bool, string> respuestaUpdateBD;
                                    do
                                    {
                                        // The description and title are set before each call that
                                        // can throw. If the call does throw, the row catch puts
                                        // this stage's text at the front of its log message.
                                        descripcionInconsistencia = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA, el servicio genero el QR y CUFE pero no se actualizo la guia en la BD";
                                        titulo = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA";
                                        // Sends the number returned by the API, keyed by the row's
                                        // CODOFI, CONGUI and invoice type. user is still empty at
                                        // this point.
                                        respuestaUpdateBD = Guia.UPDATEGUIAPENDIENTEFACTURAELECTRONICA("111", 0, invoiceResponse.number, 0, user, DateTime.Now, DateTime.Now, "", "", null, _o_gui, _o_con, tipoFactura, "", "");
                                        if (respuestaUpdateBD.Item1)
                                        {
                                            _retry = 0;
                                        }
                                        _retry--;
                                    }
                                    while (_retry > 0);

                                #endregion
                                // After the loop, Item1 reflects only the last attempt, and Item2
                                // carries that attempt's error text into the log.
                                if (!respuestaUpdateBD.Item1)
                                {
                                    insertarInconsistencia = true;
                                    descripcionInconsistencia = $"Revice la guia se generó la factura {invoiceResponse.number}, pero no se pudo actualizar en la Base de datos -- Error: {respuestaUpdateBD.Item2}";
                                    titulo = "Factura Generada, pero no guardada en la BD";
                                }
                                else
                                {
                                    // Clone copies the schema of the pending rows without their
                                    // data, and ImportRow adds just this row. CrearPDF therefore
                                    // receives a one-row table with the same columns as the batch.
                                    paso = 9;
                                    //Se toma el pedido para proceder con la generación del pdf
                                    _tableEncabezado = ds.Clone();
                                    _tableEncabezado.Clear();
                                    _tableEncabezado.Tables[0].ImportRow(row);
                                    paso = 10;
                                    // On success, Item2 holds the content stored by the update
                                    // below. On failure, it holds the error text quoted in the
                                    // log.
                                    var resultadoPDF = CrearPDF(_tableEncabezado.Tables[0], "FE");
                                    paso = 11;
                                    if (resultadoPDF.Item1)
                                    {
                                        // Steps 12 and 14 and their descriptions are set back to
                                        // back. A failure in the stored-PDF update is therefore
                                        // logged with paso 14 and the PDF_PENDIENTE_ENVIAR
                                        // description.
                                        paso = 12;
                                        descripcionInconsistencia = "Error al setear datos para ActualizarFacturaElectronicaRegistradaPdf";
                                        titulo = "Error al consumir ws";
                                        paso = 14;
                                        descripcionInconsistencia = "Error al actualizar el campo PDF_PENDIENTE_ENVIAR Y BASE64";
                                        var respPDF = UPDATEENVIOPDFFACTURAELECTRONICA(_o_gui, _o_con, tipoFactura, resultadoPDF.Item2);
                                        if (!respPDF.Item1)
                                        {
                                            insertarInconsistencia = true;
                                            descripcionInconsistencia = $"Revice la guia se generó el QR y CUFE pero no se actualizo el campo PDF_PENDIENTE_ENVIAR";
                                            titulo = "Error al actualizar BD";
                                        }
                                    }
                                    else
                                    {
                                        insertarInconsistencia = true;
                                        descripcionInconsistencia = $"Revice la guia se presentó un error al crear el PDF -- {resultadoPDF.Item2}";
                                        titulo = "Factura Generada, pero no se transmitio el PDF";
                                    }
                                }
                                }
                                else
                                {
                                    // A non-success status logs the raw response body as returned.
                                    // Nothing is written back to the guide, so the row stays
                                    // pending for the next run.
                                    insertarInconsistencia = true;
                                    descripcionInconsistencia = $"Revice la guia porque el servicio rechazo la factura -- {readTask.Result}";
                                    titulo = "Inconsistencia respuesta ws API";
                                }
                            }
                            // This one log call covers failed checks, a rejected post, a failed
                            // number update and the PDF failures. A row that completes every step
                            // writes nothing.
                            if (insertarInconsistencia)
                            {
                                GrabarInconsistencia($"{version}--{info}", descripcionInconsistencia, titulo,
                            sms, _o_gui, _o_con, paso, numero_resolucion, comentario, user, centro_costo, doc_digital, tipoFactura, mostrarMensaje);
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any exception in a row is logged with the last description set,
                            // which names the stage that was running. The loop then continues with
                            // the next row.
                            GrabarInconsistencia(version, $"{descripcionInconsistencia} --- Error no controlado en exProcesar.: {ex.Message}--{info}", "Error",
                                    sms, _o_gui, _o_con, paso, numero_resolucion, comentario, user, centro_costo, doc_digital, tipoFactura, mostrarMensaje);
                        }
                        // Se valida el tiempo máximo de ejecución para el timmer
                        contadorMaximo++;
                        // Runs after every row, whether it succeeded or failed. Past the deadline,
                        // it logs a message such as "12 of 40" with the last CONGUI and returns,
                        // and the finally block still runs.
                        if (DateTime.Compare(DateTime.Now, tiempoMaximo) > 0)
                        {
                            GrabarInconsistencia(version, $"Tiempo robot superado: se procesaron {contadorMaximo} de un total de {ds.Tables[0].Rows.Count.ToString()}, última guia procesada {_o_con}", "Info",
                                    false, "", "", 0, "", "", "", "", "", tipoFactura, false);
                            return;
                        }
                    }
                }
                else
                {
                    // An empty pending set is logged as well, so a run with nothing to do still
                    // leaves an entry.
                    descripcionInconsistencia = $"NO existen ninguna registros para procesar, metodo GETGUIAPENDIENTEFACTURAELECTRONICA ";
                    GrabarInconsistencia(version, descripcionInconsistencia, titulo, sms, _o_gui,
                        _o_con, paso, numero_resolucion, comentario, user, centro_costo, doc_digital, tipoFactura, mostrarMensaje);
                }
                #endregion

            }
            catch (Exception ex)
            {

                // Catches failures outside the row loop, such as the pending-rows query, a missing
                // table 0, or a malformed token URL thrown from GetSiigoToken. The inner
                // exception's message is added when one is present.
                GrabarInconsistencia(version, $"{descripcionInconsistencia} --- Error no controlado en Try Principal:. {ex.Message} -- {ex.InnerException?.Message}--{info}", "Error",
                                    sms, _o_gui, _o_con, paso, numero_resolucion, comentario, user, centro_costo, doc_digital, tipoFactura, mostrarMensaje);
            }
            finally
            {
                // Runs after normal completion, after the early return at the deadline, and after
                // any exception caught above.
                if (cerrar)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Posts username and access_key as JSON to the token URL and returns the parsed token when
        /// the status is a success. A non-success status returns the blank object created below,
        /// with nothing logged. An exception during the call is logged and returns a token with
        /// empty strings and zero expiry, so callers get an object in every handled case.
        /// </summary>
        private Siigo.SiigoTokenResponse GetSiigoToken(string username, string access_key, string urlAPIToken)
        {
            //Obtener el request de creación del documento
            SiigoTokenRequest getTokenRequest = new SiigoTokenRequest
            {
                username = username,
                access_key = access_key
            };

            SiigoTokenResponse tokenAutorizacion = new SiigoTokenResponse();

            // Set up the HTTP client
            HttpClient httpClient = new HttpClient();
            // BaseAddress is set outside the try. A null or malformed urlAPIToken therefore throws
            // to the caller instead of being logged here.
            httpClient.BaseAddress = new Uri(urlAPIToken);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            string json_Request = JsonConvert.SerializeObject(getTokenRequest);
            try
            {
                // Send the request and get the response
                Task<HttpResponseMessage> task = httpClient.PostAsync(urlAPIToken, new StringContent(json_Request, Encoding.UTF8, "application/json"));
                task.Wait();
                Task<string> readTask = task.Result.Content.ReadAsStringAsync();

                if (task.Result.IsSuccessStatusCode)
                {
                    tokenAutorizacion = JsonConvert.DeserializeObject<SiigoTokenResponse>(readTask.Result);
                    return tokenAutorizacion;
                }
            }
            catch (Exception ex)
            {
                // Logged with invoice type INVOIC and blank guide fields, because this failure
                // belongs to no row.
                GrabarInconsistencia(version, "Error al obtener el token SIIGO: " + ex.Message, "Error", false, "", "", 0, "", "", "", "", "", "INVOIC", false);
                tokenAutorizacion = new SiigoTokenResponse
                {
                    access_token = "",
                    expires_in = 0,
                    scope = "",
                    token_type = ""
                };
            }
            return tokenAutorizacion;
        }

        /// <summary>
        /// The returned task is not awaited, so the handler returns at once. Any exception from the
        /// credit-note call stays inside that task and does not reach the form.
        /// </summary>
        private void btnSIIGO_NC_Click(object sender, EventArgs e)
        {
            EmisionNotaCreditoSiigo();
        }

        /// <summary>
        /// Gets a token through ClientLogin and passes only its access_token to CrearRequestNC,
        /// returning that call's result. Being static, it uses none of the form's state.
        /// </summary>
        public static async Task<InvoiceResponse> EmisionNotaCreditoSiigo()
        {
            SiigoTokenResponse responseLogin = await ClientLogin.GetSiigoTokenSiigo();

            return await ClienteEmisionSiigo.CrearRequestNC(responseLogin.access_token);
        }

        /// <summary>
        /// Copies customers from the warehouse system (type 1) into cli_clientes, inserting only
        /// the nits not already present. Any failure ends the sync in the catch, which logs it.
        /// </summary>
        private void WMSClientes_Click()
        {
            int tipoWMS = 1; //(En el WMS 1=Cliente,2=Producto,5=Proveedor)

            try
            {
                BRIDEVEL.WSServices.Estrategias.Services.ClientWMS _clientWMS = new BRIDEVEL.WSServices.Estrategias.Services.ClientWMS(tipoWMS);
                // ObtenerDatosJSON returns the JSON for the type given to the constructor. A null
                // datos list makes the Select below throw, and the catch logs that.
                string json = _clientWMS.ObtenerDatosJSON();

                RespuestaC _respuestaC = Newtonsoft.Json.JsonConvert.DeserializeObject<RespuestaC>(json);

                // The nits are written into the SQL text as a quoted IN list. An empty datos list
                // gives "IN (NULL)", which matches nothing.
                List<string> quotedNits = _respuestaC.datos
                                                     .Select(cliente => $"'{cliente.nit}'")
                                                     .ToList();
                string formattedNits = string.Join(",", quotedNits.DefaultIfEmpty("NULL"));

                BRIDEVEL.Componentes.BD.BDAcceso bDAccesos = new BDAcceso();

                // One connection serves the lookup and all the inserts. The inserts run one by one
                // without a transaction, so a failure partway through keeps the rows already
                // inserted.
                using (SqlConnection connection = bDAccesos.GetConnectionPVentas())
                {
                    connection.Open();

                    // Crear el query SQL para buscar múltiples IDECLI
                    string query = $"SELECT * FROM cli_clientes WHERE idecli IN ({formattedNits})";

                    // Crear el DataTable para almacenar el resultado del query
                    DataTable resultadoDataTable = new DataTable();

                    // Ejecutar el query SQL
                    using (SqlCommand command = new SqlCommand(query, connection))
                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        adapter.Fill(resultadoDataTable);
                    }

                    // Stored ids are trimmed so trailing spaces do not block a match. Matching is
                    // by exact text, so "0123" in the table does not match nit 123.
                    var idecliEnBD = resultadoDataTable.AsEnumerable()
                                                        .Select(row => row["idecli"].ToString().Trim())
                                                        .ToList();


                    var nitsCliente = quotedNits.Select(nit => nit.Trim('\'')).ToList();
                    // Except is a set operation. A nit that appears twice in the warehouse data is
                    // inserted once, using the first record found for it.
                    var nitsFaltantes = nitsCliente.Except(idecliEnBD).ToList();
                    // Insertar los registros faltantes
                    foreach (var nit in nitsFaltantes)
                    {
                        string nitSinComillas = nit.Trim('\'');
                        if (long.TryParse(nitSinComillas, out long nitLong))
                        {
                            // The text key is turned back into a number so it can be matched
                            // against the numeric nit of the warehouse records.
                            var clienteFaltante = _respuestaC.datos.FirstOrDefault(c => c.nit == nitLong);
                            if (clienteFaltante != null)
                            {
                                // Crear el query de inserción
                                string insertQuery = "INSERT INTO cli_clientes (IDECLI,NOMBRE_COMPANIA,NOMCLI,APECLI,CELCLI,CODCIU,CODDEP,CODPAI,ABRDEP,ZIPCODCLI,DIRCLI,CODUSUCRE,CODUSUMOD) VALUES (@nit, @nombre_cliente, @nombre_vendedor,'',@telefono,'BOG',3,'CO','BO','',@direccion,'40','40')";

                                // Ejecutar el query de inserción
                                using (SqlCommand insertCommand = new SqlCommand(insertQuery, connection))
                                {
                                    // Null text fields are sent as DBNull, because a null value
                                    // would count as a missing parameter when the command runs.
                                    // NOMCLI takes the seller name, and the city, department,
                                    // country and user columns get fixed values.
                                    insertCommand.Parameters.AddWithValue("@nit", clienteFaltante.nit);
                                    insertCommand.Parameters.AddWithValue("@nombre_cliente", (object)clienteFaltante.nombre_cliente ?? DBNull.Value);
                                    insertCommand.Parameters.AddWithValue("@nombre_vendedor", (object)clienteFaltante.nombre_vendedor ?? DBNull.Value);
                                    insertCommand.Parameters.AddWithValue("@telefono", (object)clienteFaltante.telefono ?? DBNull.Value);
                                    insertCommand.Parameters.AddWithValue("@direccion", (object)clienteFaltante.direccion ?? DBNull.Value);
                                    insertCommand.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with blank guide fields. Rows inserted before the failure stay in the
                // table.
                GrabarInconsistencia(version, "Error no controlado WMSClientes: " + ex.Message, "Error", false, "", "", 0, "", "", "", "", "", "", false);
            }
        }

        /// <summary>
        /// Same flow as WMSClientes_Click, but with warehouse type 5, and suppliers are inserted
        /// with an empty NOMCLI. Both syncs write to cli_clientes, so a supplier whose nit is
        /// already stored as a customer is not inserted again, and the reverse holds too.
        /// </summary>
        private void WMSProveedores_Click()
        {
            int tipoWMS = 5;

            try
            {
                BRIDEVEL.WSServices.Estrategias.Services.ClientWMS _clientWMS = new BRIDEVEL.WSServices.Estrategias.Services.ClientWMS(tipoWMS);
                string json = _clientWMS.ObtenerDatosJSON();

                RespuestaC _respuestaC = Newtonsoft.Json.JsonConvert.DeserializeObject<RespuestaC>(json);

                List<string> quotedNits = _respuestaC.datos
                                                     .Select(cliente => $"'{cliente.nit}'")
                                                     .ToList();
                string formattedNits = string.Join(",", quotedNits.DefaultIfEmpty("NULL"));

                BRIDEVEL.Componentes.BD.BDAcceso bDAccesos = new BDAcceso();

                using (SqlConnection connection = bDAccesos.GetConnectionPVentas())
                {
                    connection.Open();

                    // Crear el query SQL para buscar múltiples IDECLI
                    string query = $"SELECT * FROM cli_clientes WHERE idecli IN ({formattedNits})";

                    // Crear el DataTable para almacenar el resultado del query
                    DataTable resultadoDataTable = new DataTable();

                    // Ejecutar el query SQL
                    using (SqlCommand command = new SqlCommand(query, connection))
                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        adapter.Fill(resultadoDataTable);
                    }

                    var idecliEnBD = resultadoDataTable.AsEnumerable()
                                                        .Select(row => row["idecli"].ToString().Trim())
                                                        .ToList();


                    var nitsCliente = quotedNits.Select(nit => nit.Trim('\'')).ToList();
                    // Only nits absent from cli_clientes are inserted. Existing rows are never
                    // updated with supplier data.
                    var nitsFaltantes = nitsCliente.Except(idecliEnBD).ToList();
                    // Insertar los registros faltantes
                    foreach (var nit in nitsFaltantes)
                    {
                        string nitSinComillas = nit.Trim('\'');
                        if (long.TryParse(nitSinComillas, out long nitLong))
                        {
                            var clienteFaltante = _respuestaC.datos.FirstOrDefault(c => c.nit == nitLong);
                            if (clienteFaltante != null)
                            {
                                // Crear el query de inserción
                                string insertQuery = "INSERT INTO cli_clientes (IDECLI,NOMBRE_COMPANIA,NOMCLI,APECLI,CELCLI,CODCIU,CODDEP,CODPAI,ABRDEP,ZIPCODCLI,DIRCLI,CODUSUCRE,CODUSUMOD) VALUES (@nit, @nombre_cliente,'','',@telefono,'BOG',3,'CO','BO','',@direccion,'40','40')";

                                // Ejecutar el query de inserción
                                using (SqlCommand insertCommand = new SqlCommand(insertQuery, connection))
                                {
                                    insertCommand.Parameters.AddWithValue("@nit", clienteFaltante.nit);
                                    insertCommand.Parameters.AddWithValue("@nombre_cliente", (object)clienteFaltante.nombre_cliente ?? DBNull.Value);
                                    insertCommand.Parameters.AddWithValue("@nombre_vendedor", (object)clienteFaltante.nombre_vendedor ?? DBNull.Value);
                                    insertCommand.Parameters.AddWithValue("@telefono", (object)clienteFaltante.telefono ?? DBNull.Value);
                                    insertCommand.Parameters.AddWithValue("@direccion", (object)clienteFaltante.direccion ?? DBNull.Value);
                                    insertCommand.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GrabarInconsistencia(version, "Error no controlado WMSProveedores: " + ex.Message, "Error", false, "", "", 0, "", "", "", "", "", "", false);
            }
        }

        /// <summary>
        /// Syncs products into inv_producto. Missing codes are inserted, and for codes already
        /// present only the supplier reference CODCLIPROV is updated. The supplier is found by
        /// looking up each product's nit in CLI_CLIENTES, so running the supplier sync first lets
        /// more products resolve to their own supplier.
        /// </summary>
        private void WMSProductos_Click()
        {
            int tipoWMS = 2; //(En el WMS 1=Cliente,2=Producto,5=Proveedor)

            try
            {
                BRIDEVEL.WSServices.Estrategias.Services.ClientWMS _clientWMS = new BRIDEVEL.WSServices.Estrategias.Services.ClientWMS(tipoWMS);
                string json = _clientWMS.ObtenerDatosJSON();

                RespuestaP _respuestaP = Newtonsoft.Json.JsonConvert.DeserializeObject<RespuestaP>(json);

                List<string> quotedNits = _respuestaP.datos.Select(producto => $"'{producto.nit}'").ToList();
                List<string> quotedCodigos = _respuestaP.datos.Select(producto => $"'{producto.codigo}'").ToList();
                // Nits are written into the SQL text as in the customer sync, while the product
                // codes below go in as parameters.
                string formattedNits = string.Join(",", quotedNits.DefaultIfEmpty("NULL"));
                // Product codes are bound as numbered parameters, so three codes give
                // "@codigo0,@codigo1,@codigo2", and none gives "NULL". SQL Server accepts at most
                // 2100 parameters per command, which caps the codes one call can handle.
                string formattedCodigos = string.Join(",", quotedCodigos.Select((codigo, i) => "@codigo" + i).DefaultIfEmpty("NULL"));

                BRIDEVEL.Componentes.BD.BDAcceso bDAccesos = new BDAcceso();

                using (SqlConnection connection = bDAccesos.GetConnectionPVentas())
                {
                    connection.Open();

                    // Crear el query SQL para obtener el código del cliente basado en el NIT
                    string queryClientes = $"SELECT idecli, codcli FROM CLI_CLIENTES WHERE idecli IN ({formattedNits})";
                    SqlCommand commandClientes = new SqlCommand(queryClientes, connection);

                    // Crear el DataTable para almacenar el resultado del query
                    DataTable clientesDataTable = new DataTable();
                    // After this fill, each idecli is converted to long and each codcli to int to
                    // build the map. A duplicate or non-numeric idecli throws, which ends the sync
                    // in the catch before any product is written.
                    using (SqlDataAdapter adapter = new SqlDataAdapter(commandClientes))
                    {
                        adapter.Fill(clientesDataTable);
                    }

                    // Crear un diccionario para mapear los idecli con sus codcli
                    Dictionary<long, int> idecliToCodcliMap = clientesDataTable.AsEnumerable()
                        .ToDictionary(row => Convert.ToInt64(row["idecli"].ToString().Trim()),
                                      row => Convert.ToInt32(row["codcli"].ToString().Trim()));

                    // Crear el query SQL para buscar múltiples códigos de productos
                    string query = $"SELECT * FROM inv_producto WHERE codigo IN ({formattedCodigos})";

                    // Crear el DataTable para almacenar el resultado del query
                    DataTable resultadoDataTable = new DataTable();

                    // Ejecutar el query SQL
                    using (SqlCommand command = new SqlCommand(query, connection))
                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        // Values are bound with the quotes stripped, and the names match the ones
                        // generated for formattedCodigos, so the i-th code fills @codigo{i}.
                        for (int i = 0; i < quotedCodigos.Count; i++)
                        {
                            command.Parameters.AddWithValue("@codigo" + i, quotedCodigos[i].Trim('\''));
                        }
                        adapter.Fill(resultadoDataTable);
                    }

                    var codigosEnBD = resultadoDataTable.AsEnumerable()
                                                        .Select(row => row["codigo"].ToString().Trim())
                                                        .ToList();

                    var codigosCliente = quotedCodigos.Select(codigo => codigo.Trim('\'')).ToList();
                    // Codes are compared as exact text after trimming the stored value. Except
                    // also drops duplicate codes from the feed, so each missing code is inserted
                    // once.
                    var codigosFaltantes = codigosCliente.Except(codigosEnBD).ToList();

                    // Insertar los registros faltantes
                    foreach (var codigo in codigosFaltantes)
                    {
                        string codigoSinComillas = codigo.Trim('\'');
                        var productoFaltante = _respuestaP.datos.FirstOrDefault(c => c.codigo == codigoSinComillas);
                        // A product whose nit has no entry in the map falls back to 1049 for
                        // CODCLIPROV. The insert itself always writes '1049' into CODCLI.
                        if (productoFaltante != null)
                        {
                            // Obtener el codcli correspondiente al nit del producto
                            int codcli = idecliToCodcliMap.TryGetValue(productoFaltante.nit, out int tempCodcli) ? tempCodcli : 1049;

                            // Crear el query de inserción
                            string insertQuery = "INSERT INTO inv_producto (CODIGO, NOMBRE, PRECIO, CODCLI, UPC, CANTIDAD, COSTO, IMAGEN, UDM, CODCLIPROV, UNIDADMEDIDA) VALUES (@codigo, @descripcion, @Costo_x_unidad, '1049', @cod_en_prov, @und_venta, @costo_und_venta, null, '3', @codcli, @unidadMedida)";

                            // Ejecutar el query de inserción
                            using (SqlCommand insertCommand = new SqlCommand(insertQuery, connection))
                            {
                                // PRECIO takes Costo_x_unidad, CANTIDAD takes und_venta and COSTO
                                // takes costo_und_venta. An empty cod_en_prov is stored as NULL
                                // rather than as an empty string.
                                insertCommand.Parameters.AddWithValue("@codigo", productoFaltante.codigo);
                                insertCommand.Parameters.AddWithValue("@descripcion", (object)productoFaltante.descripcion ?? DBNull.Value);
                                insertCommand.Parameters.AddWithValue("@cod_en_prov", string.IsNullOrEmpty(productoFaltante.cod_en_prov) ? (object)DBNull.Value : productoFaltante.cod_en_prov);
                                insertCommand.Parameters.AddWithValue("@Costo_x_unidad", productoFaltante.Costo_x_unidad);
                                insertCommand.Parameters.AddWithValue("@costo_und_venta", productoFaltante.costo_und_venta);
                                insertCommand.Parameters.AddWithValue("@und_venta", productoFaltante.und_venta);
                                insertCommand.Parameters.AddWithValue("@codcli", codcli);
                                // UDM is fixed at '3' and IMAGEN at null. UNIDADMEDIDA joins
                                // empaque and und_venta with an X, so empaque 12 and und_venta 6
                                // give "12X6".
                                string unidadMedida = productoFaltante.empaque + "X" + productoFaltante.und_venta;
                                insertCommand.Parameters.AddWithValue("@unidadMedida", unidadMedida);

                                insertCommand.ExecuteNonQuery();
                            }
                        }
                    }

                    // Actualizar los registros existentes con el proveedor
                    foreach (var codigo in codigosEnBD)
                    {
                        // Stored codes are matched back to the feed by exact code. Only CODCLIPROV
                        // changes, so the name, price and costs of existing products stay as
                        // stored.
                        string codigoSinComillas = codigo.Trim('\'');
                        var productoExistente = _respuestaP.datos.FirstOrDefault(c => c.codigo == codigoSinComillas);
                        if (productoExistente != null)
                        {
                            // Obtener el codcli correspondiente al nit del producto
                            int codcli = idecliToCodcliMap.TryGetValue(productoExistente.nit, out int tempCodcli) ? tempCodcli : 1049;

                            // Crear el query de actualización
                            string updateQuery = "UPDATE inv_producto SET CODCLIPROV = @codcli WHERE CODIGO = @codigo";

                            // Ejecutar el query de actualización
                            using (SqlCommand updateCommand = new SqlCommand(updateQuery, connection))
                            {
                                updateCommand.Parameters.AddWithValue("@codcli", codcli);
                                updateCommand.Parameters.AddWithValue("@codigo", productoExistente.codigo);
                                updateCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with blank guide fields. Inserts and updates already run before the
                // failure stay in the table.
                GrabarInconsistencia(version, "Error no controlado WMSProductos: " + ex.Message, "Error", false, "", "", 0, "", "", "", "", "", "", false);
            }
        }
        /// <summary>
        /// Disposes the components container only when called from Dispose rather than from the
        /// finalizer, then lets the Form base release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
