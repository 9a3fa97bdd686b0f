/*
 * Turns pending waybills from the database into electronic invoices and credit notes on the Siigo
 * API, then writes the returned number, CUFE and id back to each waybill. CrearRequest and
 * CrearRequestNC each read the pending rows for one document type. Rows with a zero PLACRE are
 * emitted on their own. Other rows are merged per CODCLI into the first row chosen for that
 * customer. Each chosen row is then validated, serialized to JSON and posted with a bearer token
 * and a Partner-Id header, and the database is updated with a bounded retry. A shared
 * Inconsistencia records the step reached (Paso), so each log entry shows how far a waybill got;
 * GetInvoiceByID reads an invoice back for its CUFE, and SendEmailSiigo asks the service to mail a
 * document.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Security.Cryptography;
using MessagingToolkit.QRCode.Codec;
using System.Configuration;
using SendEmailDelay.Siigo;

namespace SendEmailDelay.Services
{
    /// <summary>
    /// Holds only static methods. The only shared state is the version string, which is copied into
    /// every Log and Inconsistencia these methods create.
    /// </summary>
    class ClienteEmisionSiigo
    {

        /// <summary>
        /// Stamped on every log and inconsistency record written here, so a stored record shows
        /// which build produced it.
        /// </summary>
        private static string version = "V1.1.1 2022-3-23.";
        /// <summary>
        /// Emits every pending invoice waybill in one pass using the given bearer token. Each
        /// waybill's failures are logged and the loop moves on, but any exception ends the whole
        /// pass: it is logged with the step and message last set, and the remaining waybills wait
        /// for the next run. Both return paths give null, so callers learn about results only
        /// through the database and the log.
        /// </summary>
        public static async Task<SiigoResponse.InvoiceResponse> CrearRequest(string Token)
        {
            // urlSiigo is joined to "invoices" by plain concatenation, so the setting must end
            // with a slash for the path to come out right.
            string urlEmision = ConfigurationManager.AppSettings["urlSiigo"] + "invoices";
            string strBody = string.Empty;
            string strTipoDocumento = string.Empty;
            // Replaced for each waybill inside the loop. This first instance only reaches the
            // catch block when the failure happens before any waybill is processed.
            Models.Inconsistencia inconsistencia = new Models.Inconsistencia();
            Models.Log log = new Models.Log() { Version = version };
            try
            {

                // This document type selects which pending rows the query returns. It is also
                // passed to every later database update and carried in each log record.
                strTipoDocumento = "INVOIC";
                DataSet dtsGuiaTmp = Models.Guia.GetGuiasPendientesFE(strTipoDocumento);
                DataTable dtEmpresa = Models.Empresa.GetEmpresa();
                // Clone copies the schema but no rows, so dtsGuia starts empty. It collects the
                // rows to emit: one per standalone waybill, or one leading row per customer group.
                DataSet dtsGuia = dtsGuiaTmp.Clone();
                // Rows are visited in the order the query returns them. The first qualifying
                // credit waybill of a customer therefore becomes the leading row that later
                // waybills of that customer are folded into.
                foreach (DataRow item in dtsGuiaTmp.Tables[0].Rows)
                {
                    
                    // A PLACRE of 0 sends the waybill straight to emission with no date check. A
                    // non-zero value routes it through the billing-day grouping below, and an
                    // empty or non-numeric PLACRE throws and ends the pass.
                    if (int.Parse(item["PLACRE"].ToString()) == 0)
                    {
                        dtsGuia.Tables[0].Rows.Add(item.ItemArray);
                    }
                    else
                    {
                        //validar los dias de Corte
                        DateTime dtFechaRegistro = DateTime.Parse(item["FECREGGUI"].ToString());
                        TimeSpan ts = DateTime.Now - dtFechaRegistro;
                        // DiaCorte and DiaFactura are days of the month stored on each row, so
                        // different customers can have different cycles in the same run.
                        int DiaCorte = int.Parse(item["DiaCorte"].ToString());
                        int DiaFactura = int.Parse(item["DiaFactura"].ToString());
                        // A billing or cut-off day past the end of its month falls on that month's
                        // last day. For example, day 31 is 30 April.
                        DateTime fechaFactura = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Math.Min(DiaFactura, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)));
                        DateTime fechaCorte;
                        // When the billing day comes before the cut-off day, the cut-off falls in
                        // the previous month. Example: cut-off 25, billing 5, run on 5 March,
                        // gives fechaFactura 5 March and fechaCorte 25 February. With cut-off 5
                        // and billing 10, both dates fall in the current month.
                        if (DiaFactura < DiaCorte)
                        {
                            // AddMonths(-1) keeps the day of fechaFactura, clamped to the month's
                            // length. The next line then replaces the day with the cut-off day,
                            // clamped again for that earlier month.
                            fechaCorte = fechaFactura.AddMonths(-1);
                            fechaCorte = new DateTime(fechaCorte.Year, fechaCorte.Month, Math.Min(DiaCorte, DateTime.DaysInMonth(fechaCorte.Year, fechaCorte.Month)));
                        }
                        else
                            fechaCorte = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Math.Min(DiaCorte, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)));


                        // Credit waybills are emitted only on the billing day itself; on any other
                        // day they are skipped and stay pending. fechaCorte has no time part, so a
                        // waybill registered after midnight on the cut-off day fails the
                        // comparison and waits for the next cycle.
                        if (DateTime.Now.Day == fechaFactura.Day && dtFechaRegistro <= fechaCorte)
                        {
                            // The search covers rows already chosen for emission, including PLACRE
                            // 0 rows of the same customer, so a credit waybill can fold into one
                            // of those. CODCLI is inserted unquoted into the filter, so the column
                            // is compared as a number.
                            DataRow[] dtr = dtsGuia.Tables[0].Select($"CODCLI = {item["CODCLI"]}");
                            // With exactly one match, the waybill is merged into that row. With no
                            // match, or with more than one, it is added as a row of its own at the
                            // else branch.
                            if (dtr.Count() == 1)
                            {
                                //Consulta para determinar la forma de pago
                                DataSet dtsMedioPago = Models.Guia.GetSiigoItemsPago(item["CODFORPAG"].ToString());

                                foreach (DataRow drItem in dtsMedioPago.Tables[0].Rows)
                                {
                                    // campo is a column name that is looked up in both the current
                                    // waybill and the leading row. A name missing from the waybill
                                    // schema throws and ends the pass.
                                    string campo = drItem["campo"].ToString();

                                    // Only the charge fields that have a value are added to the
                                    // first row. Empty or "0" fields are skipped because
                                    // decimal.Parse would throw on an empty string; an empty field
                                    // of the first row counts as 0.
                                    if (!string.IsNullOrEmpty(item[campo].ToString()) && item[campo].ToString() != "0") //Verificar que el item tenga valor 
                                    {                            
                                        // The Select returns the same leading row as dtr[0], so
                                        // the merged amount is written into that row. Example:
                                        // leading freight 10000 and this waybill's freight 5000
                                        // leave 15000 on the leading row.
                                        dtsGuia.Tables[0].Select($"CODCLI = {item["CODCLI"]}")[0][campo] = (string.IsNullOrEmpty(dtr[0][campo].ToString()) ? 0 : decimal.Parse(dtr[0][campo].ToString())) + decimal.Parse(item[campo].ToString());
                                    }
                                }

                                // VALPAG is summed without the empty-value guard used for the
                                // charges, so an empty VALPAG on either row makes decimal.Parse
                                // throw.
                                dtsGuia.Tables[0].Select($"CODCLI = {item["CODCLI"]}")[0]["VALPAG"] = decimal.Parse(dtr[0]["VALPAG"].ToString()) + decimal.Parse(item["VALPAG"].ToString());
                                
                                // The key is written on the source row in dtsGuiaTmp, not in
                                // dtsGuia. It is the leading row's office code followed by its
                                // waybill number with no separator, and the emission loop uses it
                                // to find the merged waybills again.
                                item["GUIARELACIONADA"] = dtr[0]["CODOFI"] + dtr[0]["CONGUI"].ToString();
                            }
                            else
                            {
                                // This waybill becomes the leading row for its customer. Later
                                // credit waybills of the same customer on the same billing day
                                // merge into it.
                                dtsGuia.Tables[0].Rows.Add(item.ItemArray);
                            }
                        }
                    }
                }

                // When no row qualified, nothing is posted and the method returns null.
                if (dtsGuia.Tables[0].Rows.Count > 0)
                {
                    // Each emitted row gets its own Inconsistencia, so a log record always carries
                    // the office, waybill, document type and step of the row that failed.
                    foreach (DataRow drGuia in dtsGuia.Tables[0].Rows)
                    {


                        NameValueCollection queryString = HttpUtility.ParseQueryString(string.Empty);

                        string strOficina = drGuia["CODOFI"].ToString();
                        string strGuia = drGuia["CONGUI"].ToString();

                        string strFormatoFechaXML = ConfigurationManager.AppSettings["FormatoFechaXML"];
                        string strFormatoHoraXML = ConfigurationManager.AppSettings["FormatoHoraXML"];
                        string strDetalleFactura = ConfigurationManager.AppSettings["FE_DetalleFactura"];

                        // DateTime.Parse reads FECREGGUI with the process culture. A value that
                        // does not parse throws and ends the pass.
                        string dtFechaEmision = DateTime.Parse(drGuia["FECREGGUI"].ToString()).ToString(strFormatoFechaXML);
                        string dtHoraEmision = DateTime.Parse(drGuia["FECREGGUI"].ToString()).ToString(strFormatoHoraXML);
                        string dtFechaOrdenCompra = string.Empty;
                        string dtFechaVencimiento = dtFechaEmision;
                        string dtFechaVencimientoPago = dtFechaEmision;

                        // blnInconsistencia decides whether the row is posted at all. intPaso is
                        // the step reached in this run, and intPasoPendiente is the step a
                        // previous run reached for the same waybill.
                        bool blnInconsistencia = false;
                        string[] name = new string[2];
                        bool blnPendienteProcesar = false;
                        int intPaso = 1;
                        int intPasoPendiente = 0;
                        DataSet dsGuiaReprocesar = new DataSet();

                        inconsistencia = new Models.Inconsistencia() { Version = version };
                        // Convert.ToBoolean throws on a null column, which ends the pass. A true
                        // value means an earlier run left this waybill part-way done.
                        blnPendienteProcesar = Convert.ToBoolean(drGuia["noProcesar"]);
                        inconsistencia.Procesar = blnPendienteProcesar;
                        inconsistencia.Oficina = strOficina;
                        inconsistencia.Guia = strGuia;
                        inconsistencia.Paso = intPaso;
                        inconsistencia.Tipodocumento = strTipoDocumento;


                        #region Validaciones

                        // The numeric identification type is sent as id_type. It also picks
                        // person_type: Company for NIT, Person otherwise.
                        int tipoIdentificacion = int.Parse(drGuia["ID_IDENTIFICACION"].ToString());

                        // Starts at "0" and is overwritten by the Payment_ID of each charge row
                        // that has a value, so the last such row decides the payment id sent.
                        string strFormaPago = "0";  //0 = Crédito
                        // Only the part before the first hyphen is sent as the identification.
                        // Example: "12345-6" sends "12345" and drops the trailing digit.
                        string[] NumeroIdentificacion = drGuia["IDECLI"].ToString().Split('-');

                        // A phone field holding two numbers separated by a hyphen is reduced to
                        // one. Empty or blank fields leave numeroTelefono empty, and the empty
                        // string is sent as the phone number.
                        string[] NumeroTelefonoArray = drGuia["TELCLI"].ToString().Split('-');
                        string numeroTelefono = string.Empty;
                        if (!string.IsNullOrWhiteSpace(drGuia["TELCLI"].ToString()))
                        {
                            if (NumeroTelefonoArray.Length == 1)
                            {
                                numeroTelefono = NumeroTelefonoArray[0].Trim();
                            }
                            else if (NumeroTelefonoArray.Length > 1)
                            {
                                // The first part is kept when it is exactly 10 characters long,
                                // otherwise the second part is used. Example: "6012345-3001234567"
                                // sends "3001234567". Parts after the second are never looked at.
                                if (NumeroTelefonoArray[0].Length == 10)
                                {
                                    numeroTelefono = NumeroTelefonoArray[0].Trim();
                                }
                                else
                                {
                                    numeroTelefono = NumeroTelefonoArray[1].Trim();
                                }
                            }
                        }


                        // Each failed check logs a record at once and sets the flag, but the
                        // checks go on, so one waybill can produce several log records in one run.
                        if (!Models.Utilidades.ValidarEmail(drGuia["AdquirerEmail"].ToString()))
                        {
                            blnInconsistencia = true;
                            inconsistencia.Mensaje = string.Format("Revice la guia porque el email del cliente " + drGuia["AdquirerEmail"].ToString() + " no es valido");
                            inconsistencia.TipoError = "Inconsistencia de datos";
                            log.GrabarInconsistencia(inconsistencia);
                        }

                        // A company name takes priority over the person name whenever it is
                        // present. The waybill is rejected only when both are blank.
                        if (string.IsNullOrWhiteSpace(drGuia["NOMBRE_COMPANIAORI"].ToString()) && string.IsNullOrWhiteSpace(drGuia["AcquirerName"].ToString()))
                        {
                            blnInconsistencia = true;
                            inconsistencia.Mensaje = string.Format("Revice la guia porque el nombre-apellido del cliente " + drGuia["NOMBRE_COMPANIAORI"].ToString() + " no es valido");
                            inconsistencia.TipoError = "Inconsistencia de datos";
                            log.GrabarInconsistencia(inconsistencia);
                        }
                        else if (!string.IsNullOrWhiteSpace(drGuia["NOMBRE_COMPANIAORI"].ToString()))  //para persona juridica
                        {
                            // The name is split on single spaces into two parts: the first word,
                            // and the rest as written. Example: "ALFA BETA GAMMA" gives "ALFA" and
                            // "BETA GAMMA". A one-word name fills both parts. A double space
                            // yields an empty entry that still counts toward the three-way choice.
                            string[] names = drGuia["NOMBRE_COMPANIAORI"].ToString().Split(' ');
                            if (names.Count() == 1)
                            {
                                name[0] = drGuia["NOMBRE_COMPANIAORI"].ToString();
                                name[1] = drGuia["NOMBRE_COMPANIAORI"].ToString();
                            }
                            else if (names.Count() == 2)
                            {
                                name[0] = names[0];
                                name[1] = names[1];
                            }
                            else
                            {
                                name[0] = names[0];
                                name[1] = drGuia["NOMBRE_COMPANIAORI"].ToString().Substring(names[0].Length + 1);
                            }
                        }
                        else
                        {
                            //para personas naturales - colocar mas de un nombre y apellido
                            string nombres_apellidos = (drGuia["AcquirerName"].ToString() + " " + drGuia["AcquirerSurName"].ToString()).Trim();
                            // Trim removes the joining space when the surname is empty, so a
                            // single given name falls into the one-word branch and fills both
                            // parts.
                            string[] names = nombres_apellidos.Split(' ');

                            if (names.Count() == 1)
                            {
                                name[0] = nombres_apellidos;
                                name[1] = nombres_apellidos;
                            }
                            else if (names.Count() == 2)
                            {
                                name[0] = names[0];
                                name[1] = names[1];
                            }
                            else
                            {
                                name[0] = names[0];
                                name[1] = nombres_apellidos.Substring(names[0].Length + 1);
                            }
                        }

                        // This check sets its message without logging it here. The message reaches
                        // the log through the final else branch, which then replaces TipoError.
                        if (drGuia["IDECLI"].ToString().Length < 3)
                        {
                            blnInconsistencia = true;
                            inconsistencia.Mensaje = string.Format($"Revice la guia porque el numero de identificación del cliente {drGuia["IDECLI"].ToString()} es menor a 3 caracteres");
                            inconsistencia.TipoError = $"Inconsistencia de datos";
                        }

                        // For a waybill an earlier run left part-way, the saved step is read back;
                        // the query must return a row, or Rows[0] throws. The document is still
                        // built and posted again; the saved step is used only to skip the database
                        // write further down.
                        if (blnPendienteProcesar == true)
                        {
                            dsGuiaReprocesar = Models.Guia.GetGuiasPendienteProcesoFE(strOficina, strGuia, strTipoDocumento);
                            intPasoPendiente = Convert.ToInt32(dsGuiaReprocesar.Tables[0].Rows[0]["paso"]);
                            inconsistencia.Paso = intPaso;
                            log.GrabarInconsistencia(inconsistencia);
                        }

                        #endregion
                        // Only rows that passed every check are turned into a document. The others
                        // are logged once more at the final else branch.
                        if (blnInconsistencia == false)
                        {
                            // From here intPaso and inconsistencia.Paso are advanced together, so
                            // an exception or logged error reports the last step this waybill
                            // reached.
                            intPaso = 2;
                            inconsistencia.Paso = intPaso;

                            // The merged waybills are found in the unfiltered source set through
                            // the GUIARELACIONADA key set during grouping. The key is quoted in
                            // the filter, so it is compared as text.
                            DataRow[] dtrGuiasRelacionadas = dtsGuiaTmp.Tables[0].Select($"GUIARELACIONADA = '{strOficina + strGuia}'");

                            #region Creacion DatosAdicionales
                            Models.Extensiones extensiones = new Models.Extensiones();
                            Models.DatosAdicionales datosAdicionales = new Models.DatosAdicionales();
                            Models.CampoAdicional campoAdicional = new Models.CampoAdicional();
                            List<Models.CampoAdicional> lstCampoAdicional = new List<Models.CampoAdicional>();
                            // The count includes the leading waybill, so a row with two merged
                            // waybills reports 3.
                            int CantidadGuiasRelacionadas = dtrGuiasRelacionadas.Count() + 1;
                            string Observaciones = $"Guias relacionadas ({CantidadGuiasRelacionadas}): {strOficina}{strGuia},";

                            if (dtrGuiasRelacionadas.Count() > 0)
                            {
                                Observaciones = $"Guias relacionadas ({CantidadGuiasRelacionadas}): {strOficina}{strGuia},";
                                // At most 9 merged waybills are listed, so the text names 10
                                // waybills at most. The suffix is added only when the group holds
                                // more than 10.
                                int Contador = 0;
                                foreach (DataRow item in dtrGuiasRelacionadas)
                                {
                                    if (Contador == 9)
                                    {
                                        break;
                                    }
                                    Observaciones += $"{item["CODOFI"]}{item["CONGUI"]},";
                                    Contador++;
                                }

                                if (CantidadGuiasRelacionadas > 10)
                                {
                                    Observaciones += ".... (Ver anexo)";
                                }
                            }
                            // Drops the last character, which is the trailing comma of the list
                            // when the group has ten waybills or fewer. Example: "Guias
                            // relacionadas (2): 01100,01101," becomes "Guias relacionadas (2):
                            // 01100,01101".
                            Observaciones = Observaciones.Substring(0, Observaciones.Length - 1);
                            campoAdicional.Nombre = "TextoInferior1";
                            campoAdicional.Valor = Observaciones;
                            lstCampoAdicional.Add(campoAdicional);
                            datosAdicionales.CampoAdicional = lstCampoAdicional;
                            extensiones.DatosAdicionales = datosAdicionales;
                            #endregion
                            // ZIPCODCLI is the 5-digit city code; one stored without its leading
                            // zeros gets them back, so 5001 is 05001. The first 2 give the state
                            // code and the first 5 give the city code.
                            string ciudadCod = drGuia["ZIPCODCLI"].ToString().PadLeft(5, '0');
                            string stateCode = ciudadCod.Substring(0,2);
                            string cityCode = ciudadCod.Substring(0,5);
                            intPaso = 3;
                            inconsistencia.Paso = intPaso;
                            // The document date is the run date, while the payment due date below
                            // is the leading waybill's registration date. seller is read from
                            // configuration with Convert.ToInt32, so a missing setting sends 0 and
                            // a non-numeric one throws.
                            InvoiceCreate invoiceCreate = new InvoiceCreate
                            {
                                date = DateTime.Now.ToString("yyyy-MM-dd"),

                                customer = new Customer
                                {
                                        person_type = tipoIdentificacion == (int)Models.TipoIdentificacion.NIT ? "Company" : "Person",
                                        id_type = tipoIdentificacion.ToString(),
                                        identification = NumeroIdentificacion[0],
                                        branch_office = "0",
                                        name = new string[]
                                        {
                                            name[0],
                                            name[1]
                                        },
                                        address = new Siigo.Address
                                        {
                                                address = drGuia["AcquirerAddress"].ToString(),
                                                city = new Siigo.City
                                                {
                                                        country_code = "Co",
                                                        state_code = stateCode,
                                                        city_code = cityCode
                                                }
                                         },
                                        phones = new Phone[]
                                        {
                                            new Phone
                                            {
                                                // Can be an empty string when TELCLI was blank; the
                                                // phone entry is still sent.
                                                number = numeroTelefono
                                            }
                                        },
                                        contacts = new Contact[]
                                        {
                                            new Contact
                                            {
                                                // The contact reuses the two name parts chosen for
                                                // the customer, and the email that passed
                                                // validation.
                                                first_name = name[0],
                                                last_name = name[1],
                                                email = drGuia["AdquirerEmail"].ToString(),
                                             }
                                        }
                                },
                                seller = Convert.ToInt32(ConfigurationManager.AppSettings["seller"]),
                                stamp = new Stamp
                                {
                                    send = true
                                },
                                mail = new Mail
                                {
                                    send = true
                                },
                                observations = Observaciones,
                                
                            };
                            // The charge table is read again for the leading row, whose charge
                            // columns now hold the merged totals.
                            DataSet dtsMedioPago = Models.Guia.GetSiigoItemsPago(drGuia["CODFORPAG"].ToString());
                            int cantidad = 0;
                            // The first pass only counts charges with a value, so the items array
                            // has exactly one slot per item. Both passes must use the same test,
                            // or the array would keep null slots or overflow.
                            foreach (DataRow drItem in dtsMedioPago.Tables[0].Rows)
                            {
                                if (!string.IsNullOrEmpty(drGuia[drItem["campo"].ToString()].ToString()) && drGuia[drItem["campo"].ToString()].ToString() != "0")
                                {
                                    cantidad++;
                                }
                            }
                                invoiceCreate.items = new Item[cantidad];

                                int cont = 0;
                                int valor = 0;
                                foreach (DataRow drItem in dtsMedioPago.Tables[0].Rows)
                                {
                                    if (!string.IsNullOrEmpty(drGuia[drItem["campo"].ToString()].ToString()) && drGuia[drItem["campo"].ToString()].ToString() != "0")
                                    {
                                        // Set only when at least one charge has a value; with
                                        // none, the invoice is sent with an empty items array and
                                        // no document.
                                        invoiceCreate.document = new Document { id = 28144 };
                                        // Convert.ToInt32 reads the charge as a whole number, so a
                                        // stored value with a fractional part throws and ends the
                                        // pass.
                                        invoiceCreate.items[cont] = new Item
                                            {
                                                code = drItem["code"].ToString(),
                                                description = drItem["item"].ToString(),
                                                price = Convert.ToInt32(drGuia[drItem["campo"].ToString()].ToString()),
                                                quantity = "1",
                                                taxes = new Tax[0],
                                            };
                                        // The payment value is the sum of the item prices.
                                        // Example: charges of 10000 and 2000 give two items and a
                                        // payment of 12000.
                                        valor = valor + Convert.ToInt32(drGuia[drItem["campo"].ToString()].ToString());
                                        strFormaPago = drItem["Payment_ID"].ToString();

                                        cont++;
                                    }
                                }

                                // There is one payment line for the whole invoice, carrying the
                                // last Payment_ID seen and the summed value.
                                invoiceCreate.payments = new Payment[] { new Payment { id = strFormaPago, value = valor, due_date = DateTime.Parse(drGuia["FECREGGUI"].ToString()).ToString("yyyy-MM-dd") } };

                            intPaso = 4;
                            inconsistencia.Paso = intPaso;
                            // The message is set before the HTTP call, so an exception while
                            // posting is logged with this step and text, plus the exception
                            // message appended in the catch block.
                            inconsistencia.Mensaje = "Error al consumir el servicio SIIGO PostAsync invoice (" + strTipoDocumento + ")";
                            inconsistencia.TipoError = "Error al consumir ws";

                            using HttpClient htppCliente = new HttpClient
                            {
                                BaseAddress = new Uri(urlEmision)
                            };

                            htppCliente.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                            // Every request made here carries the same headers: the caller's
                            // bearer token and the Partner-Id from configuration.
                            htppCliente.DefaultRequestHeaders.Add("Authorization", "Bearer " + Token);
                            htppCliente.DefaultRequestHeaders.Add("Partner-Id", ConfigurationManager.AppSettings["Partner-Id"]);

                            var jsonRequest = JsonConvert.SerializeObject(invoiceCreate);

                            // Waits on the task instead of awaiting it. A network failure surfaces
                            // as an exception in the catch block and ends the pass for the
                            // remaining waybills too.
                            var result = htppCliente.PostAsync(urlEmision, new StringContent(jsonRequest, Encoding.UTF8, "application/json"));
                            result.Wait();
                            var Content = result.Result.Content.ReadAsStringAsync();

                            // A non-success status skips all database work for this waybill; the
                            // else branch logs the response body.
                            if (result.Result.IsSuccessStatusCode)
                            {
                                // The create response supplies the invoice id, number and
                                // public_url used in the database update.
                                SiigoResponse.InvoiceResponse invoiceResponse = JsonConvert.DeserializeObject<SiigoResponse.InvoiceResponse>(Content.Result);
                                string jsonResponse = Content.Result;

                                DataSet dsRespuesta = new DataSet();

                                intPaso = 5;
                                inconsistencia.Paso = intPaso;
                                inconsistencia.Mensaje = "Error al consumir el servicio SIIGO GetInvoiceByID (" + strTipoDocumento + ")";
                                inconsistencia.TipoError = "Error al consumir ws";

                                // The document is read back to get the CUFE from its stamp. The
                                // create response does not give it; when the GET fails, the create
                                // response stands in and the invoice is stored without a CUFE.
                                var responseEmisionGet = await GetInvoiceByID(invoiceResponse.id, Token) ?? invoiceResponse;
                                // A missing CUFE is logged and mailed to the configured
                                // administrative address through Form1.SendMail. A fixed text then
                                // takes its place, so the waybill is still updated.
                                if (responseEmisionGet.stamp.cufe == null)
                                {
                                    inconsistencia.Mensaje = "Error en la generacion del CUFE, guia = " + strGuia + " ";
                                    inconsistencia.TipoError = $"Error en la generacion deL CUFE. Tipo de documento: ({strTipoDocumento})";
                                    log.GrabarInconsistencia(inconsistencia);
                                    Form1 form = new Form1();
                                    form.SendMail(ConfigurationManager.AppSettings["EmailNovedadesAdministrativas"], "Error en la generacion del CUFE SIIGO", "Error en la generacion del CUFE SIIGO, guia: " + strGuia, true, "soporte@correo.example");
                                    responseEmisionGet.stamp.cufe = "CUFE NO GENERADO";  
                                }

                                // Gives at most 4 update attempts.
                                int reintentos = 4;
                                Tuple<bool, string> respuestaUpdateBD;

                                // A saved step above 5 means an earlier run already got past the
                                // read-back and database write. The stored PEDIDO1 is then reused
                                // as a successful result.
                                if (intPasoPendiente > intPaso)  //SI el paso pendiente se guardo correctamente, no vuelve a actualizar la BD
                                {
                                    respuestaUpdateBD = new Tuple<bool, string>(true, drGuia["PEDIDO1"].ToString());
                                }
                                else
                                {
                                    // The loop runs at most 4 attempts and stops after the first
                                    // success of the leading waybill. The related waybills are
                                    // updated once, after that success; a failed one is reported
                                    // as the result.
                                    do
                                    {
                                        inconsistencia.Mensaje = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA, el servicio genero el QR y CUFE pero no se actualizo la guia en la BD";
                                        inconsistencia.TipoError = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA";
                                        // The leading waybill gets the invoice number, the CUFE,
                                        // the public_url and the invoice id.
                                        respuestaUpdateBD = Models.Guia.UPDATEGUIAPENDIENTEFACTURAELECTRONICA("111", 0, invoiceResponse.number, 0, "", DateTime.Now, DateTime.Now, responseEmisionGet.stamp.cufe, invoiceResponse.public_url, null, strOficina, strGuia, strTipoDocumento, "", invoiceResponse.id);


                                        if (respuestaUpdateBD.Item1)
                                        {
                                            reintentos = 0;
                                            //hacer update a las guias relacionadas
                                            foreach (DataRow item in dtrGuiasRelacionadas)
                                            {
                                                // Merged waybills get the same number and CUFE, with
                                                // an empty url and id, so they point at the leading
                                                // waybill's invoice.
                                                Tuple<bool, string> respuestaRelacionada = Models.Guia.UPDATEGUIAPENDIENTEFACTURAELECTRONICA("111", 0, invoiceResponse.number, 0, "", DateTime.Now, DateTime.Now, responseEmisionGet.stamp.cufe, "", null, item["CODOFI"].ToString(), item["CONGUI"].ToString(), strTipoDocumento, "", "");
                                                if (!respuestaRelacionada.Item1)
                                                    respuestaUpdateBD = respuestaRelacionada;
                                            }
                                        }

                                        // After a success reintentos goes from 0 to -1 and the
                                        // loop ends. After a failure it counts down: 4, 3, 2, 1,
                                        // then stops.
                                        reintentos--;
                                    } while (reintentos > 0);
                                }




                                // The tuple is formatted into the message as "(False, text)", so
                                // the text returned by the failing update is kept in the log.
                                if (!respuestaUpdateBD.Item1)
                                {
                                    inconsistencia.Mensaje = $"Revice la guia se generó el QR y CUFE, pero no se pudo actualizar en la Base de datos -- Error: {respuestaUpdateBD}.";
                                    inconsistencia.TipoError = "Factura Generada, pero no guardada en la BD. Tipo documento (" + strTipoDocumento + ")";
                                    log.GrabarInconsistencia(inconsistencia);
                                }
                                else
                                {
                                    // PEDIDO1 is written only to the in-memory row. A later read
                                    // of this row in the same pass sees the value returned by the
                                    // update.
                                    drGuia["PEDIDO1"] = respuestaUpdateBD.Item2;
                                }
                            }
                            else
                            {
                                // The response body goes into TipoError, and Mensaje keeps the
                                // step-4 text, so the record shows both the call and the service's
                                // reply.
                                inconsistencia.TipoError = "Inconsistencia respuesta ws API. (" + Content.Result + ")";
                                log.GrabarInconsistencia(inconsistencia);
                            }
                            }
                        else
                        {
                            // Mensaje still holds the last validation message, so the record names
                            // the failed check. A waybill whose check already logged gets a second
                            // record here.
                            inconsistencia.TipoError = $"Inconsistencia respuesta ws API. Tipo documento ({strTipoDocumento})";
                            log.GrabarInconsistencia(inconsistencia);
                        }
                    }
                }

                // Reached after every chosen row has been handled, whether each was posted,
                // rejected or logged.
                return null;
            }
            catch (Exception ex)
            {
                inconsistencia.TipoError = "Error";
                // The exception message is appended to the text preset for the current step, so
                // the record shows both where the failure happened and its cause.
                inconsistencia.Mensaje += $" => {ex.Message}";
                log.GrabarInconsistencia(inconsistencia);
                return null;
            }
        }

        
        /// <summary>
        /// Posts mail_to and copy_to to the document's mail endpoint. It returns true only on a
        /// success status; the body is read but not examined. It has no try block, so a network
        /// failure reaches the caller as an exception.
        /// </summary>
        public static async Task<bool> SendEmailSiigo(string id, string token, string email, string copy)
        {
            // The id is inserted into the path as given, so it must be the service's document id
            // from the create response.
            string urlEmision = ConfigurationManager.AppSettings["urlSiigo"] + $"invoices/{id}/mail";
            Siigo.SendEmailSiigo sendEmail = new Siigo.SendEmailSiigo
            {
                mail_to = email,
                copy_to = copy
            };

            using HttpClient htppCliente = new HttpClient
            {
                BaseAddress = new Uri(urlEmision)
            };

            htppCliente.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            htppCliente.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            htppCliente.DefaultRequestHeaders.Add("Partner-Id", ConfigurationManager.AppSettings["Partner-Id"]);

            var jsonRequest = JsonConvert.SerializeObject(sendEmail);

            var result = htppCliente.PostAsync(urlEmision, new StringContent(jsonRequest, Encoding.UTF8, "application/json"));
            // Waits on the task, so a failure surfaces here as an exception rather than as false.
            result.Wait();
            var Content = result.Result.Content.ReadAsStringAsync();

            if (result.Result.IsSuccessStatusCode)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads one invoice by id and deserializes it on a success status. On any other status it
        /// returns null, and CrearRequest then falls back to its create response.
        /// </summary>
        public static async Task<SiigoResponse.InvoiceResponse> GetInvoiceByID(string id, string token)
        {
            string urlEmision = ConfigurationManager.AppSettings["urlSiigo"] + $"invoices/{id}";
            using HttpClient htppCliente = new HttpClient
            {
                BaseAddress = new Uri(urlEmision)
            };

            htppCliente.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            htppCliente.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            htppCliente.DefaultRequestHeaders.Add("Partner-Id", ConfigurationManager.AppSettings["Partner-Id"]);
            
            // Waits on the task; a network failure throws to the caller instead of returning null.
            var result = htppCliente.GetAsync(urlEmision);
            result.Wait();
            var Content = result.Result.Content.ReadAsStringAsync();

            if (result.Result.IsSuccessStatusCode)
            {
                SiigoResponse.InvoiceResponse invoiceResponse = JsonConvert.DeserializeObject<SiigoResponse.InvoiceResponse>(Content.Result);

                return invoiceResponse;
            }

            return null;
        }

        /// <summary>
        /// Emits credit notes for the pending NC waybills, following the same flow as CrearRequest,
        /// with three differences. Credit waybills are grouped once they are PLACRE days old rather
        /// than on a billing day. The payment value comes from VALPAG. A PDF is produced after a
        /// successful database update. Both return paths give null.
        /// </summary>
        public static async Task<SiigoResponse.InvoiceResponse> CrearRequestNC(string Token)
        {
            // Joined to urlSiigo by plain concatenation, so the setting must end with a slash, as
            // for invoices.
            string urlEmision = ConfigurationManager.AppSettings["urlSiigo"] + "credit-notes";

            string strBody = string.Empty;
            string strTipoDocumento = string.Empty;

            Models.Inconsistencia inconsistencia = new Models.Inconsistencia();
            Models.Log log = new Models.Log() { Version = version };
            try
            {
                // Pending rows, database updates and log records are all keyed by this type, so
                // credit notes never mix with invoice waybills.
                strTipoDocumento = "NC";
                DataSet dtsGuiaTmp = Models.Guia.GetGuiasPendientesFE(strTipoDocumento);
                DataTable dtEmpresa = Models.Empresa.GetEmpresa();
                DataSet dtsGuia = dtsGuiaTmp.Clone();
                foreach (DataRow item in dtsGuiaTmp.Tables[0].Rows)
                {
                    
                    if (int.Parse(item["PLACRE"].ToString()) == 0)
                    {
                        dtsGuia.Tables[0].Rows.Add(item.ItemArray);
                    }
                    else
                    {
                        DateTime dtFechaRegistro = DateTime.Parse(item["FECREGGUI"].ToString());
                        TimeSpan ts = DateTime.Now - dtFechaRegistro;
                        // A credit waybill qualifies once at least PLACRE whole days have passed
                        // since registration. ts.Days truncates, so with PLACRE 30 a waybill 29
                        // days and 23 hours old waits for the next run.
                        if (ts.Days >= int.Parse(item["PLACRE"].ToString()))
                        {
                            // Matches against rows already chosen, exactly as on the invoice path,
                            // so the first qualifying row of a customer leads the group.
                            DataRow[] dtr = dtsGuia.Tables[0].Select($"CODCLI = {item["CODCLI"]}");
                            if (dtr.Count() == 1)
                            {
                                // As on the invoice path, the charge fields with a value and
                                // VALPAG are added to the first row, so the items and the payment
                                // carry the same total.
                                foreach (DataRow drItem in Models.Guia.GetSiigoItemsPago(item["CODFORPAG"].ToString()).Tables[0].Rows)
                                {
                                    string campo = drItem["campo"].ToString();
                                    if (!string.IsNullOrEmpty(item[campo].ToString()) && item[campo].ToString() != "0")
                                        dtr[0][campo] = (string.IsNullOrEmpty(dtr[0][campo].ToString()) ? 0 : decimal.Parse(dtr[0][campo].ToString())) + decimal.Parse(item[campo].ToString());
                                }
                                // As on the invoice path, an empty VALPAG on either row makes
                                // decimal.Parse throw.
                                dtsGuia.Tables[0].Select($"CODCLI = {item["CODCLI"]}")[0]["VALPAG"] = decimal.Parse(dtr[0]["VALPAG"].ToString()) + decimal.Parse(item["VALPAG"].ToString());
                                // Records the leading row's office and waybill number on the
                                // source row, so the emission loop can list the merged waybills
                                // and update them.
                                item["GUIARELACIONADA"] = dtr[0]["CODOFI"] + dtr[0]["CONGUI"].ToString();
                            }
                            else
                            {
                                dtsGuia.Tables[0].Rows.Add(item.ItemArray);
                            }
                        }
                    }
                }

                if (dtsGuia.Tables[0].Rows.Count > 0)
                {

                     // Each chosen row gets its own Inconsistencia and step counter, as on the
                     // invoice path.
                     foreach (DataRow drGuia in dtsGuia.Tables[0].Rows)
                    {


                        NameValueCollection queryString = HttpUtility.ParseQueryString(string.Empty);

                        string strOficina = drGuia["CODOFI"].ToString();
                        string strGuia = drGuia["CONGUI"].ToString();

                        string strFormatoFechaXML = ConfigurationManager.AppSettings["FormatoFechaXML"];
                        string strFormatoHoraXML = ConfigurationManager.AppSettings["FormatoHoraXML"];
                        string strDetalleFactura = ConfigurationManager.AppSettings["FE_DetalleFactura"];


                        string dtFechaEmision = DateTime.Parse(drGuia["FECREGGUI"].ToString()).ToString(strFormatoFechaXML);
                        string dtHoraEmision = DateTime.Parse(drGuia["FECREGGUI"].ToString()).ToString(strFormatoHoraXML);
                        string dtFechaOrdenCompra = string.Empty;
                        string dtFechaVencimiento = dtFechaEmision;
                        string dtFechaVencimientoPago = dtFechaEmision;

                        bool blnInconsistencia = false;
                        string[] name = new string[2];
                        bool blnPendienteProcesar = false;
                        int intPaso = 1;
                        int intPasoPendiente = 0;
                        DataSet dsGuiaReprocesar = new DataSet();

                        inconsistencia = new Models.Inconsistencia() { Version = version };
                        // A null noProcesar throws in Convert.ToBoolean and ends the pass.
                        blnPendienteProcesar = Convert.ToBoolean(drGuia["noProcesar"]);
                        inconsistencia.Procesar = blnPendienteProcesar;
                        inconsistencia.Oficina = strOficina;
                        inconsistencia.Guia = strGuia;
                        inconsistencia.Paso = intPaso;
                        inconsistencia.Tipodocumento = strTipoDocumento;

                        #region Validaciones

                        int tipoIdentificacion = int.Parse(drGuia["ID_IDENTIFICACION"].ToString());

                        int intFormaPago = 0;
                        // Code 1 maps to the configured credit payment id, and anything else maps
                        // to cash.
                        switch (int.Parse(drGuia["CODFORPAG"].ToString()))
                        {
                            case 1:
                                intFormaPago = Convert.ToInt32(ConfigurationManager.AppSettings["Payment.ID.credito"]);
                                break;
                            default:
                                intFormaPago = Convert.ToInt32(ConfigurationManager.AppSettings["Payment.ID.efectivo"]);
                                break;
                        }
                            

                        // Only the part before the first hyphen is sent; the earlier parts of the
                        // document use the same rule.
                        string[] NumeroIdentificacion = drGuia["IDECLI"].ToString().Split('-');

                        // Same phone choice as for invoices: a 10-character first part wins,
                        // otherwise the second part is used.
                        string[] NumeroTelefonoArray = drGuia["TELCLI"].ToString().Split('-');
                        string numeroTelefono = string.Empty;
                        if (!string.IsNullOrWhiteSpace(drGuia["TELCLI"].ToString()))
                        {
                            if (NumeroTelefonoArray.Length == 1)
                            {
                                numeroTelefono = NumeroTelefonoArray[0].Trim();
                            }
                            else if (NumeroTelefonoArray.Length > 1)
                            {
                                if (NumeroTelefonoArray[0].Length == 10)
                                {
                                    numeroTelefono = NumeroTelefonoArray[0].Trim();
                                }
                                else
                                {
                                    numeroTelefono = NumeroTelefonoArray[1].Trim();
                                }
                            }
                        }


                        // The validation checks match the invoice path, and each failure is logged
                        // at once.
                        if (!Models.Utilidades.ValidarEmail(drGuia["AdquirerEmail"].ToString()))
                        {
                            blnInconsistencia = true;
                            inconsistencia.Mensaje = string.Format("Revice la guia porque el email del cliente " + drGuia["AdquirerEmail"].ToString() + " no es valido");
                            inconsistencia.TipoError = "Inconsistencia de datos";
                            log.GrabarInconsistencia(inconsistencia);
                        }

                        if (string.IsNullOrWhiteSpace(drGuia["NOMBRE_COMPANIAORI"].ToString()) && string.IsNullOrWhiteSpace(drGuia["AcquirerName"].ToString()))
                        {
                            blnInconsistencia = true;
                            inconsistencia.Mensaje = string.Format("Revice la guia porque el nombre-apellido del cliente " + drGuia["NOMBRE_COMPANIAORI"].ToString() + " no es valido");
                            inconsistencia.TipoError = "Inconsistencia de datos";
                            log.GrabarInconsistencia(inconsistencia);
                        }
                        else if (!string.IsNullOrWhiteSpace(drGuia["NOMBRE_COMPANIAORI"].ToString()))  //para persona juridica
                        {
                            // Splits a company name into a first word and the rest, as on the
                            // invoice path.
                            string[] names = drGuia["NOMBRE_COMPANIAORI"].ToString().Split(' ');
                            if (names.Count() == 1)
                            {
                                name[0] = drGuia["NOMBRE_COMPANIAORI"].ToString();
                                name[1] = drGuia["NOMBRE_COMPANIAORI"].ToString();
                            }
                            else if (names.Count() == 2)
                            {
                                name[0] = names[0];
                                name[1] = names[1];
                            }
                            else
                            {
                                name[0] = names[0];
                                name[1] = drGuia["NOMBRE_COMPANIAORI"].ToString().Substring(names[0].Length + 1);
                            }
                        }
                        else
                        {
                            //para personas naturales - colocar mas de un nombre y apellido
                            string nombres_apellidos = (drGuia["AcquirerName"].ToString() + " " + drGuia["AcquirerSurName"].ToString()).Trim();
                            string[] names = nombres_apellidos.Split(' ');

                            if (names.Count() == 1)
                            {
                                name[0] = nombres_apellidos;
                                name[1] = nombres_apellidos;
                            }
                            else if (names.Count() == 2)
                            {
                                name[0] = names[0];
                                name[1] = names[1];
                            }
                            else
                            {
                                name[0] = names[0];
                                name[1] = nombres_apellidos.Substring(names[0].Length + 1);
                            }
                        }

                        // Not logged here; the final else branch writes this message.
                        if (drGuia["IDECLI"].ToString().Length < 3)
                        {
                            blnInconsistencia = true;
                            inconsistencia.Mensaje = string.Format($"Revice la guia porque el numero de identificación del cliente {drGuia["IDECLI"].ToString()} es menor a 3 caracteres");
                            inconsistencia.TipoError = $"Inconsistencia de datos";
                        }

                        // The saved step of an earlier run is read; the query must return a row or
                        // Rows[0] throws.
                        if (blnPendienteProcesar == true)
                        {
                            dsGuiaReprocesar = Models.Guia.GetGuiasPendienteProcesoFE(strOficina, strGuia, strTipoDocumento);
                            intPasoPendiente = Convert.ToInt32(dsGuiaReprocesar.Tables[0].Rows[0]["paso"]);
                            inconsistencia.Paso = intPaso;
                            log.GrabarInconsistencia(inconsistencia);
                        }

                        #endregion
                        if (blnInconsistencia == false)
                        {
                            intPaso = 2;
                            inconsistencia.Paso = intPaso;


                            // The step jumps from 2 to 3 with nothing between them, so steps 2 and
                            // 3 mean the same point on this path.
                            intPaso = 3;
                            inconsistencia.Paso = intPaso;

                            // Finds the waybills merged into this leading row through the key
                            // written during grouping.
                            DataRow[] dtrGuiasRelacionadas = dtsGuiaTmp.Tables[0].Select($"GUIARELACIONADA = '{strOficina + strGuia}'");

                            #region Creacion DatosAdicionales
                            Models.Extensiones extensiones = new Models.Extensiones();
                            Models.DatosAdicionales datosAdicionales = new Models.DatosAdicionales();
                            Models.CampoAdicional campoAdicional = new Models.CampoAdicional();
                            List<Models.CampoAdicional> lstCampoAdicional = new List<Models.CampoAdicional>();
                            int CantidadGuiasRelacionadas = dtrGuiasRelacionadas.Count() + 1;
                            string Observaciones = $"Guias relacionadas ({CantidadGuiasRelacionadas}): {strOficina}{strGuia},";

                            if (dtrGuiasRelacionadas.Count() > 0)
                            {
                                Observaciones = $"Guias relacionadas ({CantidadGuiasRelacionadas}): {strOficina}{strGuia},";
                                int Contador = 0;
                                foreach (DataRow item in dtrGuiasRelacionadas)
                                {
                                    if (Contador == 9)
                                    {
                                        break;
                                    }
                                    Observaciones += $"{item["CODOFI"]}{item["CONGUI"]},";
                                    Contador++;
                                }

                                if (CantidadGuiasRelacionadas > 10)
                                {
                                    Observaciones += ".... (Ver anexo)";
                                }
                            }
                            // Drops the last character, the trailing comma when ten waybills or
                            // fewer are listed.
                            Observaciones = Observaciones.Substring(0, Observaciones.Length - 1);
                            campoAdicional.Nombre = "TextoInferior1";
                            campoAdicional.Valor = Observaciones;
                            lstCampoAdicional.Add(campoAdicional);
                            datosAdicionales.CampoAdicional = lstCampoAdicional;
                            extensiones.DatosAdicionales = datosAdicionales;
                            #endregion
                            // The document id comes from configuration, and NUMFAC on the leading
                            // row names the invoice being credited. The payment value is parsed
                            // from VALPAG with int.Parse, so merged totals stored with a
                            // fractional part throw.
                            Siigo.NC.CreditNoteCreate creditNoteCreate = new  Siigo.NC.CreditNoteCreate
                            {
                                document = new  Siigo.NC.Document
                                {
                                    id = Convert.ToInt32(ConfigurationManager.AppSettings["document.nc.Id"])
                                },                             
                                date = DateTime.Now.ToString("yyyy-MM-dd"),
                                invoice = drGuia["NUMFAC"].ToString(), //Numero de factura cuando lo creen
                                reason = 1, //devolucion
                                
                                payments = new  Siigo.NC.Payment[]
                                {
                                    new  Siigo.NC.Payment { id = intFormaPago.ToString(), value = int.Parse(drGuia["VALPAG"].ToString()), due_date = DateTime.Now.ToString("yyyy-MM-dd") }
                                },
                            };
                            DataSet dtsMedioPago = Models.Guia.GetSiigoItemsPago(drGuia["CODFORPAG"].ToString());
                            int cantidad = 0;
                            foreach (DataRow drItem in dtsMedioPago.Tables[0].Rows)
                            {
                                if (!string.IsNullOrEmpty(drGuia[drItem["campo"].ToString()].ToString()) && drGuia[drItem["campo"].ToString()].ToString() != "0")
                                {
                                    cantidad++;
                                }
                            }
                            // Sized from the first counting pass, like the invoice items.
                            creditNoteCreate.items = new Siigo.NC.Item[cantidad];

                            int cont = 0;
                            int valor = 0;
                            foreach (DataRow drItem in dtsMedioPago.Tables[0].Rows)
                            {
                                if (!string.IsNullOrEmpty(drGuia[drItem["campo"].ToString()].ToString()) && drGuia[drItem["campo"].ToString()].ToString() != "0")
                                {
                                    // Unlike invoice items, credit note items carry no taxes
                                    // field.
                                    creditNoteCreate.items[cont] = new Siigo.NC.Item
                                    {
                                        code = drItem["code"].ToString(),
                                        description = drItem["item"].ToString(),
                                        price = Convert.ToInt32(drGuia[drItem["campo"].ToString()].ToString()),
                                        quantity = "1",
                                    };
                                    // valor is summed as on the invoice path, while the payment
                                    // above takes its value from VALPAG.
                                    valor = valor + Convert.ToInt32(drGuia[drItem["campo"].ToString()].ToString());

                                    cont++;
                                }
                            }


                            // Step 6 covers the post to the credit-notes endpoint; an exception
                            // while posting is logged with this text.
                            intPaso = 6;
                            inconsistencia.Paso = intPaso;
                            inconsistencia.Mensaje = "Error al consumir el servicio de generacion de documento (" + strTipoDocumento + ")";
                            inconsistencia.TipoError = "Error al consumir ws";

                            using HttpClient htppCliente = new HttpClient
                            {
                                BaseAddress = new Uri(urlEmision)
                            };

                            htppCliente.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                            htppCliente.DefaultRequestHeaders.Add("Authorization", "Bearer " + Token);
                            htppCliente.DefaultRequestHeaders.Add("Partner-Id", ConfigurationManager.AppSettings["Partner-Id"]);

                            var jsonRequest = JsonConvert.SerializeObject(creditNoteCreate);

                            // Waits on the task; a network failure reaches the catch block and
                            // ends the pass.
                            var result = htppCliente.PostAsync(urlEmision, new StringContent(jsonRequest, Encoding.UTF8, "application/json"));
                            result.Wait();
                            var Content = result.Result.Content.ReadAsStringAsync();

                            if (result.Result.IsSuccessStatusCode)
                            {
                                // The response gives the note's id and number. The CUFE is taken
                                // from its invoice_data, and no read-back call is made.
                                SendEmailDelay.SiigoResponseNC.NotaCreditoResponse notaCreditoResponse = JsonConvert.DeserializeObject<SendEmailDelay.SiigoResponseNC.NotaCreditoResponse>(Content.Result);
                                string jsonResponse = Content.Result;

                                DataSet dsRespuesta = new DataSet();

                                intPaso = 7;
                                inconsistencia.Paso = intPaso;

                                int reintentos = 4;
                                Tuple<bool, string> respuestaUpdateBD;

                                // A saved step above 7 means an earlier run already stored this
                                // note, so PEDIDO1 is reused and no update is made.
                                if (intPasoPendiente > intPaso)  //SI el paso pendiente se guardo correctamente, no vuelve a actualizar la BD
                                {
                                    respuestaUpdateBD = new Tuple<bool, string>(true, drGuia["PEDIDO1"].ToString());
                                }
                                else
                                {
                                    do
                                    {
                                        inconsistencia.Mensaje = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA, el servicio genero el QR y CUFE pero no se actualizo la guia en la BD";
                                        inconsistencia.TipoError = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA";
                                        // The leading waybill gets the note number, the CUFE from
                                        // invoice_data and the note id, with an empty url.
                                        respuestaUpdateBD = Models.Guia.UPDATEGUIAPENDIENTEFACTURAELECTRONICA("111", 0, notaCreditoResponse.number, 0, "", DateTime.Now, DateTime.Now, notaCreditoResponse.invoice_data.cufe, "", null, strOficina, strGuia, strTipoDocumento,"",notaCreditoResponse.id);


                                        if (respuestaUpdateBD.Item1)
                                        {
                                            reintentos = 0;
                                            // The grouped waybills are credited by this same note.
                                            foreach (DataRow item in dtrGuiasRelacionadas)
                                            {
                                                // Merged waybills get the same number and CUFE with
                                                // an empty id.
                                                Tuple<bool, string> respuestaRelacionada = Models.Guia.UPDATEGUIAPENDIENTEFACTURAELECTRONICA("111", 0, notaCreditoResponse.number, 0, "", DateTime.Now, DateTime.Now, notaCreditoResponse.invoice_data.cufe, "", null, item["CODOFI"].ToString(), item["CONGUI"].ToString(), strTipoDocumento, "", "");
                                                if (!respuestaRelacionada.Item1)
                                                    respuestaUpdateBD = respuestaRelacionada;
                                            }
                                        }

                                        // Counts down the same way as on the invoice path: after a
                                        // success it goes from 0 to -1 and ends the loop.
                                        reintentos--;
                                    } while (reintentos > 0);
                                }




                                if (!respuestaUpdateBD.Item1)
                                {
                                    // The tuple text of the failing update is kept in the log
                                    // record.
                                    inconsistencia.Mensaje = $"Revice la guia se generó el QR y CUFE, pero no se pudo actualizar en la Base de datos -- Error: {respuestaUpdateBD}.";
                                    inconsistencia.TipoError = "Factura Generada, pero no guardada en la BD. Tipo documento (" + strTipoDocumento + ")";
                                    log.GrabarInconsistencia(inconsistencia);
                                }
                                else
                                {
                                    // Stores the update result on the in-memory row before it is
                                    // copied for the PDF.
                                    drGuia["PEDIDO1"] = respuestaUpdateBD.Item2;

                                    inconsistencia.Mensaje = "Error en CrearPDF, se genero QR y CUFE pero o se pudo generar el PDF";
                                    inconsistencia.TipoError = "Error al crear PDF";
                                    intPaso = 9;
                                    inconsistencia.Paso = intPaso;

                                    // Builds a table with dtsGuia's schema holding only this
                                    // leading row, including the PEDIDO1 just set, for the PDF
                                    // step.
                                    dsRespuesta = dtsGuia.Clone();
                                    dsRespuesta.Clear();
                                    dsRespuesta.Tables[0].ImportRow(drGuia);

                                    intPaso = 10;
                                    inconsistencia.Paso = intPaso;
                                    // Produces the PDF from the single-row table with the "FE"
                                    // format argument. Steps 10 and 11 bracket the call, so an
                                    // exception inside it is logged as step 10.
                                    var respuestaPDF = Models.Utilidades.CrearPDF(dsRespuesta.Tables[0], "FE");

                                    intPaso = 11;
                                    inconsistencia.Paso = intPaso;
                                }
                            }
                            else
                            {
                                // The service's response body is put into TipoError; Mensaje keeps
                                // the step-6 text.
                                inconsistencia.TipoError = "Inconsistencia respuesta ws API. (" + Content.Result + ")";
                                log.GrabarInconsistencia(inconsistencia);
                            }
                        }
                        else
                        {
                            // Mensaje still holds the last validation message, so the record names
                            // the failed check.
                            inconsistencia.TipoError = $"Inconsistencia respuesta ws API. Tipo documento ({strTipoDocumento})";
                            log.GrabarInconsistencia(inconsistencia);
                        }
                    }
                }

                // Reached after all chosen rows are handled.
                return null;
            }
            catch (Exception ex)
            {
                inconsistencia.TipoError = "Error";
                // The exception message is appended to the text preset for the current step, so
                // the record shows where the failure happened and why.
                inconsistencia.Mensaje += $" => {ex.Message}";
                log.GrabarInconsistencia(inconsistencia);
                return null;
            }
        }
    }
}
