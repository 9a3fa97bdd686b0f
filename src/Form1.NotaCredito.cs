/*
 * Turns each pending guide into an electronic credit note. It reads the pending rows, draws a note
 * number from the Rangos service, posts a JSON CreditNote to the REST endpoint configured in
 * urlAPI, and turns the returned base64 QR text into a bitmap. It then renders a PDF through
 * CrearPDF and writes number, CUFE, QR, image and PDF data back with
 * UPDATEGUIAPENDIENTEFACTURAELECTRONICA. Per-guide state lives in locals declared once and reset
 * at the top of each row, and msgInconsistencia, tipoInconsistencia and paso1 are set before each
 * risky step so any exception is logged against the step reached. A guide flagged for reprocessing
 * resumes from its stored step, reusing its saved number, CUFE and QR, and the run ends when the
 * rows run out or the configured seconds have passed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Configuration;
using Fenrilor.ExternalService.Extensiones;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using System.Net.Http;
using SendEmailDelay.ServiceAccess;
using MessagingToolkit.QRCode.Codec;
using FacturacionElectronica_v2;
using System.Drawing.Imaging;

namespace SendEmailDelay
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Issues one credit note ("NC") for each pending guide, stopping after the configured number
        /// of seconds; a debit note type ("ND") is handed to EnviarNotaDebitoElectronica. Each guide runs through numbered steps held in paso1: 1
        /// email check, 3 note number, 6 tax API, 7 QR, 8 PDF, 10 database update. Any failure is
        /// logged with the step it reached and does not stop the next guide.
        /// </summary>
        private void EnviarNotaCreditoElectronica(bool cerrar, string TipoFacturaNota)
        {
            // A debit note is built and posted as such by EnviarNotaDebitoElectronica.
            if (TipoFacturaNota == "ND")
            {
                EnviarNotaDebitoElectronica(cerrar, TipoFacturaNota);
                return;
            }

            // The three WCF clients are created once per run and shared by every guide; they are
            // released only in the finally block at the end, so an early return on timeout still
            // closes them.
            var client = new generacioncodigosfe.GeneracionCodigosFEClient();
            var codigosGenerados = new generacioncodigosfe.CodigosGenerados();
            var registroFactura = new generacioncodigosfe.RegistroFacturaNota();
            // rango is reassigned for each guide, either from the first range returned by the
            // service or from the stored reprocess record, so after the number step its
            // NUMERO_NOTA belongs to the current guide.
            var rangos = new Rangos.RangosClient();
            Rangos.ListaRangoNotaContable[] listarango;
            Rangos.ListaRangoNotaContable rango = new Rangos.ListaRangoNotaContable();


            // representaciongrafica is created here and closed in the finally block; no call is
            // made on it in this method.
            var representaciongrafica = new representaciongrafica.RepresentacionGraficaClient();
            string prefijo = string.Empty;
            Int16 idpais;
            Int16 idfilial;
            // The AppSettings indexer returns null for a missing key, and ToString on null throws
            // NullReferenceException; this read sits before the try, so a missing setting escapes
            // the method instead of being logged.
            string usertoken = System.Configuration.ConfigurationManager.AppSettings["userService"].ToString();
            string passService = System.Configuration.ConfigurationManager.AppSettings["ServiceAccessPassword"];
            Byte conceptofactura;
            // Convert.ToInt16 of a null string returns 0, so a missing IdModulo key yields module
            // 0 rather than an error; a non-numeric value throws FormatException outside the try.
            Int16 idmodulo = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["IdModulo"]);
            bool inconsistencia = false;
            bool itemGratis = false;
            string msgInconsistencia = string.Empty;
            string respuestaService = string.Empty;
            string tipoInconsistencia = string.Empty;
            // partialSucces becomes true once a note number greater than zero is obtained and is
            // passed to GrabarInconsistencia, so a logged failure tells whether a number had
            // already been drawn.
            bool partialSucces = false;
            bool noProcesar = false;
            // paso1 holds the Pasos step currently in progress; GrabarInconsistencia stores it as
            // the step reached, and it is compared with pasoReproceso to decide which steps a
            // resumed guide skips.
            int paso1 = 0;
            // pasoReproceso stays 0 for a fresh guide, so every "pasoReproceso > paso1" test is
            // false and all steps run; it is set only from the reprocess record.
            int pasoReproceso = 0;
            string codofi = string.Empty;
            string congui = string.Empty;
            string factura = string.Empty;
            // CUFE_ and QR_ are copied from the API response only when its code is below 300, so a
            // log for an earlier failure carries them empty.
            string CUFE_ = string.Empty;
            string QR_ = string.Empty;
            bool fechaLimiteExcedida = false; //prendido si la inconsistencia es por fecha vencida
            // textoImpresion collects the API URL, request JSON and response body and is appended
            // to any logged message; the token is written as *** rather than its value.
            string textoImpresion = "";

            try
            {
                //Cantidad de segundos en ejecución permitida al robot de notas
                int segundosejecucion = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["Nota_segundosejecucion"]);
                // With Nota_segundosejecucion set to 300, for example, the deadline falls five
                // minutes after this point. It is checked only after each guide finishes, so the
                // last guide may run past it. A missing key gives 0 seconds and the run stops
                // after the first guide.
                DateTime stopTime = System.DateTime.Now.AddSeconds(segundosejecucion);
                // contGuia counts guides attempted, failed ones included, but not the duplicate
                // item rows skipped by continue, because continue jumps past the increment.
                int contGuia = 0;

                if (TipoFacturaNota == "ND")
                {
                    conceptofactura = Convert.ToByte(System.Configuration.ConfigurationManager.AppSettings["ConceptoNotaDebito"]);
                }
                else
                {
                    // conceptofactura is copied into registroFactura.ConceptoNota for every guide
                    // of this run.
                    conceptofactura = Convert.ToByte(System.Configuration.ConfigurationManager.AppSettings["ConceptoNotaCredito"]);
                }

                // The data set can hold several tables, and a guide can appear on several
                // consecutive rows, one per item; only the first row of each run of equal CONGUI
                // is processed.
                var guias = GETGUIAPENDIENTEFACTURAELECTRONICA(TipoFacturaNota);


                foreach (System.Data.DataTable dt in guias.Tables)
                {
                    // anteriorguia is reset per table, so the duplicate check only collapses
                    // adjacent rows of the same table; a guide whose rows are not contiguous would
                    // be processed once per run of rows.
                    string anteriorguia = "";

                    foreach (System.Data.DataRow rowTable in dt.Rows)
                    {
                        // reprocesarguia stays null unless the row is flagged for reprocessing; it
                        // is read only on branches guarded by pasoReproceso > paso1, which are
                        // false while pasoReproceso is 0.
                        DataSet reprocesarguia = null;
                        // These outputs are cleared per guide so a failure log cannot carry the
                        // previous guide's CUFE, QR, number or API trace.
                        CUFE_ = string.Empty;
                        QR_ = string.Empty;
                        factura = string.Empty;
                        textoImpresion = "";

                        // The per-guide try turns any exception into one logged inconsistency for
                        // this guide and lets the loop continue with the next row.
                        try
                        {
                            //inicializar variables
                            inconsistencia = false;
                            msgInconsistencia = string.Empty;
                            tipoInconsistencia = string.Empty;
                            partialSucces = false;
                            itemGratis = false;
                            pasoReproceso = 0;
                            fechaLimiteExcedida = false;

                            // codofi and congui identify the guide in every log entry and in the
                            // reprocess and update calls.
                            codofi = rowTable["CODOFI"].ToString();
                            congui = rowTable["CONGUI"].ToString();

                            //Proceso solo esta guia
                            if (congui == anteriorguia)
                            {
                                //No proceso. Esta guia viene varias veces por los items
                                continue;
                            }
                            else
                            {
                                anteriorguia = congui; //asigna CONGUI
                            }

                            // When the row's noProcesar flag is true, the stored reprocess record
                            // supplies the step this guide last reached; the guide is still run,
                            // and steps before that point reuse stored results.
                            noProcesar = Convert.ToBoolean(rowTable["noProcesar"]);
                            if (noProcesar)
                            {
                                reprocesarguia = GETGUIAREPROCESOFACTURAELECTRONICA(codofi, congui, TipoFacturaNota);
                                // Only the first row of the first table of the reprocess record is
                                // read; an empty result throws and the guide is logged as an
                                // unhandled error.
                                pasoReproceso = Convert.ToInt32(reprocesarguia.Tables[0].Rows[0]["paso"]);
                            }
                            //Validar email del cliente
                            if (!ValidarEmail(rowTable["AdquirerEmail"].ToString()))
                            {
                                // An invalid email sets the inconsistency before any service is
                                // called, so no number is drawn and the guide is only logged at
                                // step Email.
                                inconsistencia = true;
                                msgInconsistencia = string.Format("Revice la guia porque el email del cliente {0} no es valido", rowTable["AdquirerEmail"].ToString());
                                tipoInconsistencia = "Inconsistencia de datos";
                                paso1 = (int)Pasos.Email;
                            }

                            if (!inconsistencia)
                            {
                                paso1 = (int)Pasos.Token;
                                // A fresh token is requested for every guide; its value goes into
                                // the AuthorizedToken header below, and the result also replaces
                                // the shared Utility.TokenServiceData from the previous guide.
                                RespuestaValidacionT respToken = AsignarToken();
                                Fenrilor.ExternalService.Extensiones.Utility.TokenServiceData = new TokenService() { IsValidated = respToken.Valido, Message = respToken.Mensaje, Token = respToken.Token };

                                
                                var ItemNota = new generacioncodigosfe.Items();
                                // The note always carries exactly one item built from the guide's
                                // totals, however many item rows the guide had.
                                List<generacioncodigosfe.Items> list_detalleNota = new List<generacioncodigosfe.Items>();


                                prefijo = rowTable["Prefix"].ToString();
                                idpais = Convert.ToInt16(rowTable["CountryId"]);
                                idfilial = Convert.ToInt16(rowTable["FilialId"]);
                                // Convert.ToBoolean and the Convert.ToByte and ToInt16 calls throw
                                // on DBNull or non-numeric text, which ends this guide in the
                                // catch with paso1 at Token.
                                itemGratis = Convert.ToBoolean(rowTable["FreeItem"]);


                                //Armando Datos de Nota
                                registroFactura.TipoFacturaNota = TipoFacturaNota;
                                registroFactura.IdentificacionAdquiriente = rowTable["ClientID"].ToString();
                                registroFactura.FechaFacturaNota = Convert.ToDateTime(rowTable["DocumentDate"].ToString());
                                registroFactura.DireccionSucursal = rowTable["SolutionCenterAddress"].ToString();
                                registroFactura.CiudadSucursal = rowTable["SolutionCenterCity"].ToString();
                                registroFactura.CodigoPostalSucursal = rowTable["SolutionCenterPostalCode"].ToString();
                                registroFactura.TipoPersonaAdquiriente = Convert.ToByte(rowTable["AcquirerIdentificationType"].ToString());
                                registroFactura.TipoIdentificacionAdquiriente = Convert.ToByte(rowTable["AcquirerDocumentIdentificationType"].ToString());
                                registroFactura.RegimenAdquiriente = Convert.ToByte(rowTable["AcquirerRegimen"].ToString());
                                registroFactura.NombresAdquiriente = rowTable["AcquirerName"].ToString();
                                registroFactura.ApellidosAdquiriente = rowTable["AcquirerSurName"].ToString();
                                registroFactura.DireccionAdquiriente = rowTable["AcquirerAddress"].ToString();
                                registroFactura.CodigoPostalAdquiriente = rowTable["AcquirerPostalCode"].ToString();
                                registroFactura.CorreoElectronicoAdquiriente = rowTable["AdquirerEmail"].ToString();
                                // Amounts are converted by multiplying by TASA and rounding to a
                                // whole number with Convert.ToInt32, which rounds halves to even.
                                // GrossAmount 12.5 with TASA 3 gives 37.5, stored as 38; 10.25
                                // with TASA 2 gives 20.5, stored as 20. A product beyond the Int32
                                // range throws OverflowException.
                                registroFactura.TotalImporteBruto = Convert.ToDecimal(Convert.ToInt32(Convert.ToDouble(rowTable["GrossAmount"].ToString()) * Convert.ToDouble(rowTable["TASA"].ToString())));
                                // Base and VAT are fixed at zero, matching the zero-percent IVA in
                                // the JSON note built below.
                                registroFactura.TotalBaseImponible = 0;
                                registroFactura.ValorIVA = 0;
                                registroFactura.ValorTotalFacturaNota = Convert.ToDecimal(Convert.ToInt32(Convert.ToDouble(rowTable["TotalValue"].ToString()) * Convert.ToDouble(rowTable["TASA"].ToString())));
                                registroFactura.Prefijo = prefijo;
                                registroFactura.IdPais = idpais;
                                registroFactura.IdFilial = idfilial;
                                // The row's CONSECUTIVODIAN is the number of the invoice the note
                                // refers to; it is read here before the row is rewritten for the
                                // PDF further down.
                                registroFactura.FacturaReferencia = rowTable["CONSECUTIVODIAN"].ToString();

                                registroFactura.ConceptoNota = conceptofactura;

                                //Parámetro idmodulo, para la generacion del consecutivo DIAN
                                registroFactura.IdModulo = idmodulo;

                                ItemNota.IdItem = 1;
                                ItemNota.ItemGratis = itemGratis;
                                ItemNota.Cantidad = 1;

                                // The item uses the same rounded, converted amounts as the header,
                                // so unit value and total cost are equal for its single unit.
                                ItemNota.CostoTotalItem = Convert.ToDecimal(Convert.ToInt32(Convert.ToDouble(rowTable["GrossAmount"].ToString()) * Convert.ToDouble(rowTable["TASA"].ToString())));
                                ItemNota.ValorUnitarioItem = Convert.ToDecimal(Convert.ToInt32(Convert.ToDouble(rowTable["GrossAmount"].ToString()) * Convert.ToDouble(rowTable["TASA"].ToString())));
                                ItemNota.ValorTotalItem = Convert.ToDecimal(Convert.ToInt32(Convert.ToDouble(rowTable["TotalValue"].ToString()) * Convert.ToDouble(rowTable["TASA"].ToString())));

                                list_detalleNota.Add(ItemNota);
                                registroFactura.Items = list_detalleNota.ToArray();
                                // ElectronicInvoiceClientTypeId also feeds TypeCompanyID of the
                                // buyer's legal entity in the JSON note.
                                registroFactura.TipoEmpresaCliente = Convert.ToByte(rowTable["ElectronicInvoiceClientTypeId"].ToString());
                                registroFactura.IdEmpresaCliente = rowTable["ElectronicInvoiceClientId"].ToString();
                                registroFactura.LoginEmpleado = rowTable["EmploymentLogin"].ToString();
                                // The message, type and step are set before the call, so if the
                                // range service throws, the catch logs this text at step
                                // WSConsecutivo.
                                msgInconsistencia = "Error en ResolucionDianPrefijoObtenerConsecutivo";
                                tipoInconsistencia = "Error al consumir ws";
                                paso1 = (int)Pasos.WSConsecutivo;
                                // When the stored step lies beyond WSConsecutivo, the guide
                                // already received a number in an earlier run. That number is
                                // reused from ConsecutivoDIAN instead of drawing a new one, and
                                // message is cleared because no service reply exists.
                                if (pasoReproceso > paso1)
                                {
                                    rango.NUMERO_NOTA = Convert.ToInt64(reprocesarguia.Tables[0].Rows[0]["ConsecutivoDIAN"]);
                                    rango.message = string.Empty;
                                }
                                else
                                {
                                    //Consumir Ws Rangos y obtener el consecutivo de la nota
                                    if (TipoFacturaNota == "ND")
                                    {
                                        // The last argument asks for one number; only the first
                                        // element is used, and an empty array throws
                                        // IndexOutOfRangeException into the per-guide catch.
                                        listarango = rangos.ObtenerRangoNotasContables(idpais, idfilial, (int)EnumNotaFactura.ND, 1); 
                                    }
                                    else
                                    {
                                        listarango = rangos.ObtenerRangoNotasContables(idpais, idfilial, (int)EnumNotaFactura.NC, 1);
                                    }
                                    rango = listarango[0];
                                }
                                // factura is recorded as text even when the number is zero or
                                // negative, so the log then shows that value.
                                factura = rango.NUMERO_NOTA.ToString();

                                // A number of zero or less means the service gave none; the guide
                                // is then logged with the service's message and no API call is
                                // made.
                                if (rango.NUMERO_NOTA > 0)
                                {
                                    // From here on a number has been drawn, so any later failure
                                    // is logged with partialSucces true and the note number in
                                    // factura.
                                    partialSucces = true;

                                    msgInconsistencia = "Error Seteando datos";
                                    tipoInconsistencia = "Error al setear valores";
                                    paso1 = (int)Pasos.Crear;

                                    var resolucion = new generacioncodigosfe.Resoluciones();

                                    registroFactura.NumeroFacturaNota = rango.NUMERO_NOTA;

                                    msgInconsistencia = "Error en DownloadRequest";
                                    tipoInconsistencia = "Error al consumir ws";
                                    paso1 = (int)Pasos.API;

                                    // Reprocessing past step API reuses the stored CUFE and QR and
                                    // sets the code to "200", so the response checks below take
                                    // the success path and the guide resumes at QR.
                                    if (pasoReproceso > paso1)
                                    {
                                        codigosGenerados.CUFE = reprocesarguia.Tables[0].Rows[0]["CUFE"].ToString();
                                        codigosGenerados.QR = reprocesarguia.Tables[0].Rows[0]["QR"].ToString();
                                        respuestaService = "200";
                                    }
                                    else
                                    {
                                        //REST - API

                                        FacturacionElectronica_v2.Model.Bill.CreditNote nota = new FacturacionElectronica_v2.Model.Bill.CreditNote();
                                        // IssueDate is the guide's document date, BillId names the
                                        // referenced invoice and CreditNoteId the number drawn
                                        // above; Convert.ToInt32 throws OverflowException if that
                                        // number exceeds Int32.MaxValue.
                                        nota.IssueDate = Convert.ToDateTime(rowTable["DocumentDate"].ToString());
                                        nota.BillId = rowTable["consecutivoDIAN"].ToString();
                                        nota.CreditNoteId = Convert.ToInt32(rango.NUMERO_NOTA);
                                        nota.IssuerId = "1";
                                        nota.CountryId = idpais;
                                        nota.TypeIdClient = 1;
                                        nota.Prefix = prefijo;
                                        nota.Note = "Test Credit Note";
                                        nota.DocumentCurrencyCode = "COP";
                                        nota.Login = rowTable["EmploymentLogin"].ToString();

                                        // This overwrites the TypeIdClient of 1 set above with the
                                        // buyer's document identification type from the row.
                                        nota.TypeIdClient = Convert.ToInt32(rowTable["AcquirerDocumentIdentificationType"].ToString());

                                        //Aculumados
                                        FacturacionElectronica_v2.Model.Bill.AccountingCustomerParty accountingCustomerParty = new FacturacionElectronica_v2.Model.Bill.AccountingCustomerParty();
                                        // AdditionalAccountID is the same PEJURIDICA value for
                                        // every buyer, independent of the
                                        // AcquirerIdentificationType column used for
                                        // registroFactura.
                                        accountingCustomerParty.AdditionalAccountID = (int)EnumTipoOrganizacion.PEJURIDICA;

                                        FacturacionElectronica_v2.Model.Bill.Party party = new FacturacionElectronica_v2.Model.Bill.Party();
                                        // The display name is name and surname joined by a space;
                                        // it is reused as the registration name in both the tax
                                        // scheme and the legal entity.
                                        FacturacionElectronica_v2.Model.Bill.PartyName partyName = new FacturacionElectronica_v2.Model.Bill.PartyName() { Name = rowTable["AcquirerName"].ToString() + " " + rowTable["AcquirerSurName"].ToString() };
                                        party.PartyNames = new List<FacturacionElectronica_v2.Model.Bill.PartyName>() { partyName };

                                        FacturacionElectronica_v2.Model.Bill.PhysicalLocation physicalLocation = new FacturacionElectronica_v2.Model.Bill.PhysicalLocation();

                                        List<FacturacionElectronica_v2.Model.Bill.Address> address = new List<FacturacionElectronica_v2.Model.Bill.Address>();
                                        // The buyer's address takes city and department codes from
                                        // the *_dane columns and the street line from
                                        // AcquirerAddress; the country is Colombia with code CO.
                                        FacturacionElectronica_v2.Model.Bill.Address addresa = new FacturacionElectronica_v2.Model.Bill.Address()
                                        {
                                            ID = rowTable["codciu_dane"].ToString(),
                                            CityName = rowTable["ciu_dane"].ToString(),
                                            PostalZone = rowTable["AcquirerPostalCode"].ToString(),
                                            CountrySubentity = rowTable["ciu_dane"].ToString(),
                                            CountrySubentityCode = rowTable["codDepto_dane"].ToString(),
                                        };

                                        FacturacionElectronica_v2.Model.Bill.AddressLine addressLines = new FacturacionElectronica_v2.Model.Bill.AddressLine() { Line = rowTable["AcquirerAddress"].ToString() };
                                        addresa.AddressLines = new List<FacturacionElectronica_v2.Model.Bill.AddressLine>() { addressLines };

                                        FacturacionElectronica_v2.Model.Bill.Country countries = new FacturacionElectronica_v2.Model.Bill.Country() { IdentificationCode = "CO", Name = "Colombia" };
                                        addresa.Countries = new List<FacturacionElectronica_v2.Model.Bill.Country>() { countries };

                                        address.Add(addresa);
                                        physicalLocation.Addresses = address;
                                        party.PhysicalLocation = physicalLocation;


                                        // TaxLevelCode comes from configuration, not from the row,
                                        // so every buyer gets the same value; RegistrationAddress
                                        // is left null.
                                        party.PartyTaxScheme = new FacturacionElectronica_v2.Model.Bill.PartyTaxScheme()
                                        {
                                            RegistrationName = partyName.Name,
                                            CompanyID = rowTable["ClientID"].ToString(),
                                            TaxLevelCode = System.Configuration.ConfigurationManager.AppSettings["TaxLevelCode"],
                                            RegistrationAddress = null,
                                            TaxSchemes = new List<FacturacionElectronica_v2.Model.Bill.TaxScheme>()
                                        };
                                        party.PartyTaxScheme.TaxSchemes.Add(new FacturacionElectronica_v2.Model.Bill.TaxScheme() { ID = "01", Name = "IVA" });


                                        // TypeCompanyID uses the same
                                        // ElectronicInvoiceClientTypeId column that feeds
                                        // registroFactura.TipoEmpresaCliente.
                                        party.PartyLegalEntity = new FacturacionElectronica_v2.Model.Bill.PartyLegalEntity()
                                        {
                                            RegistrationName = partyName.Name,
                                            CompanyID = rowTable["ClientID"].ToString(),
                                            TypeCompanyID = Convert.ToByte(rowTable["ElectronicInvoiceClientTypeId"].ToString()),
                                            CorporateRegistrationScheme = new FacturacionElectronica_v2.Model.Bill.CorporateRegistrationScheme() { ID = "PREFIX", Name = "12345" }
                                        };
                                        // Telephone is sent empty; the email is the one validated
                                        // at the start of the guide.
                                        party.Contact = new FacturacionElectronica_v2.Model.Bill.Contact() { Telephone = "", ElectronicMail = rowTable["AdquirerEmail"].ToString() };
                                        accountingCustomerParty.Party = party;
                                        nota.AccountingCustomerParty = accountingCustomerParty;


                                        // The supplier is the issuer: the company's name and the
                                        // address of the branch that issued the guide.
                                        FacturacionElectronica_v2.Model.Bill.Party party2 = new FacturacionElectronica_v2.Model.Bill.Party();
                                        // physicalLocation and addresa are pointed at new objects
                                        // rather than modified, because the buyer's party still
                                        // references the previous ones; editing them in place
                                        // would overwrite the buyer's address.
                                        physicalLocation = new FacturacionElectronica_v2.Model.Bill.PhysicalLocation();

                                        addresa = new FacturacionElectronica_v2.Model.Bill.Address()
                                        {
                                            CityName = rowTable["SolutionCenterCity"].ToString(),
                                            PostalZone = rowTable["SolutionCenterPostalCode"].ToString(),
                                            CountrySubentity = rowTable["SolutionCenterCity"].ToString(),
                                            AddressLines = new List<FacturacionElectronica_v2.Model.Bill.AddressLine>()

                                        };
                                        addresa.AddressLines.Add(new FacturacionElectronica_v2.Model.Bill.AddressLine() { Line = rowTable["SolutionCenterAddress"].ToString() });
                                        addresa.Countries = new List<FacturacionElectronica_v2.Model.Bill.Country>() { new FacturacionElectronica_v2.Model.Bill.Country() { IdentificationCode = "CO", Name = "Colombia" } };

                                        physicalLocation.Addresses = new List<FacturacionElectronica_v2.Model.Bill.Address>() { addresa };
                                        party2.PhysicalLocation = physicalLocation;

                                        // The supplier's registration name comes from Empresa();
                                        // unlike the buyer's party, no CompanyID or legal entity
                                        // is set for it.
                                        party2.PartyTaxScheme = new FacturacionElectronica_v2.Model.Bill.PartyTaxScheme()
                                        {
                                            RegistrationName = Empresa(),
                                            TaxSchemes = new List<FacturacionElectronica_v2.Model.Bill.TaxScheme>()
                                        };
                                        party2.PartyTaxScheme.TaxSchemes.Add(new FacturacionElectronica_v2.Model.Bill.TaxScheme() { ID = "01", Name = "IVA" });

                                        FacturacionElectronica_v2.Model.Bill.AccountingSupplierParty accountingSupplierParty = new FacturacionElectronica_v2.Model.Bill.AccountingSupplierParty();
                                        accountingSupplierParty.Party = party2;
                                        nota.AccountingSupplierParty = accountingSupplierParty;

                                        // PaymentDueDate is the moment of sending, not a date from
                                        // the row.
                                        nota.PaymentMeans = new FacturacionElectronica_v2.Model.Bill.PaymentMeans()
                                        {
                                            ID = 1,
                                            PaymentMeansCode = 10,
                                            PaymentDueDate = DateTime.Now
                                        };
                                        // baseimpo is the converted total without the integer
                                        // rounding applied to registroFactura: TotalValue 12.5
                                        // with TASA 3 gives 37.5 here, against 38 in
                                        // ValorTotalFacturaNota.
                                        decimal baseimpo = Convert.ToDecimal(Convert.ToDouble(rowTable["TotalValue"].ToString()) * Convert.ToDouble(rowTable["TASA"].ToString()));
                                        // A single tax total with zero amount and zero percent,
                                        // whose taxable amount is baseimpo, so the note carries no
                                        // tax.
                                        nota.TaxTotals = new List<FacturacionElectronica_v2.Model.Bill.TaxTotal>
                                        {
                                            new FacturacionElectronica_v2.Model.Bill.TaxTotal
                                            {
                                                TaxAmount = 0M,
                                                TaxSubtotal = new List<FacturacionElectronica_v2.Model.Bill.TaxSubtotal>
                                                {
                                                    new FacturacionElectronica_v2.Model.Bill.TaxSubtotal
                                                    {
                                                        TaxableAmount = baseimpo,
                                                        TaxAmount = 0M,
                                                        TaxCategory = new FacturacionElectronica_v2.Model.Bill.TaxCategory
                                                        {
                                                            Percent = 0M,
                                                            TaxScheme = new FacturacionElectronica_v2.Model.Bill.TaxScheme
                                                            {
                                                                ID = "01",
                                                                Name = "IVA"
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        };

                                        // With no tax, allowance or charge, the line,
                                        // tax-exclusive, tax-inclusive and payable amounts all
                                        // equal baseimpo.
                                        nota.LegalMonetaryTotal = new FacturacionElectronica_v2.Model.Bill.LegalMonetaryTotal
                                        {
                                            LineExtensionAmount = baseimpo, //TotalValue
                                            TaxExclusiveAmount = baseimpo, //TotalValue
                                            TaxInclusiveAmount = baseimpo, //TotalValue
                                            AllowanceTotalAmount = 0M,
                                            ChargeTotalAmount = 0M,
                                            PayableAmount = baseimpo
                                        };

                                        nota.CreditNoteLines = new List<FacturacionElectronica_v2.Model.Bill.CreditNoteLine>();

                                        // CreditedQuantity takes the item list's count, which is 1
                                        // here; Description comes from DESCON, and the price is
                                        // the same unrounded converted TotalValue as baseimpo.
                                        nota.CreditNoteLines.Add(new FacturacionElectronica_v2.Model.Bill.CreditNoteLine
                                        {
                                            CreditedQuantity = list_detalleNota.Count,
                                            LineExtensionAmount = baseimpo,
                                            PricingReference = null,
                                            TaxTotal = new FacturacionElectronica_v2.Model.Bill.TaxTotal
                                            {
                                                TaxAmount = 0M,
                                                TaxSubtotal = new List<FacturacionElectronica_v2.Model.Bill.TaxSubtotal>
                                                {
                                                    new FacturacionElectronica_v2.Model.Bill.TaxSubtotal
                                                    {
                                                        TaxableAmount = baseimpo,
                                                        TaxAmount = 0M,
                                                        TaxCategory = new FacturacionElectronica_v2.Model.Bill.TaxCategory
                                                        {
                                                            Percent = 0M,
                                                            TaxScheme = new FacturacionElectronica_v2.Model.Bill.TaxScheme
                                                            {
                                                                ID = "01",
                                                                Name = "IVA"
                                                            }
                                                        }
                                                    }
                                                }
                                            },

                                            Item = new FacturacionElectronica_v2.Model.Bill.Item
                                            {
                                                Description = rowTable["DESCON"].ToString(),
                                                SellersItemIdentification = new FacturacionElectronica_v2.Model.Bill.SellersItemIdentification
                                                {
                                                    ID = "1"
                                                },
                                                StandardItemIdentification = new FacturacionElectronica_v2.Model.Bill.StandardItemIdentification
                                                {
                                                    ID = "1"
                                                }

                                            },
                                            Price = new FacturacionElectronica_v2.Model.Bill.Price
                                            {
                                                PriceAmount = Convert.ToDecimal(Convert.ToDouble(rowTable["TotalValue"].ToString()) * Convert.ToDouble(rowTable["TASA"].ToString())),
                                                BaseQuantity = 1
                                            }
                                        });

                                        // The endpoint is urlAPI followed by the method name for
                                        // credit or debit notes, joined as plain strings, so the
                                        // base value must already end where the method path
                                        // begins.
                                        string urlApi = System.Configuration.ConfigurationManager.AppSettings["urlAPI"];
                                        if (TipoFacturaNota == "ND") 
                                        { 
                                            urlApi = urlApi + System.Configuration.ConfigurationManager.AppSettings["metodoAPIDebit"]; 
                                        }
                                        else 
                                        { 
                                            urlApi = urlApi + System.Configuration.ConfigurationManager.AppSettings["metodoAPICredit"]; 
                                        }

                                        // A new HttpClient is made per guide and disposed in the
                                        // finally below; BaseAddress and the PostAsync URL are the
                                        // same full endpoint.
                                        HttpClient httpClient = new HttpClient { BaseAddress = new Uri(urlApi) };


                                        httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                                        // The User header repeats the userService setting read at
                                        // the start; the token is the one obtained for this guide.
                                        httpClient.DefaultRequestHeaders.Add("User", System.Configuration.ConfigurationManager.AppSettings["userService"].ToString());
                                        httpClient.DefaultRequestHeaders.Add("AuthorizedToken", respToken.Token);

                                        // The whole note object tree is serialized with
                                        // Newtonsoft.Json using default settings, so property
                                        // names go out as declared in the CreditNote model.
                                        string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(nota);
                                        try
                                        {
                                            // Wait blocks the calling thread until the POST
                                            // completes; a transport failure surfaces as an
                                            // AggregateException, which the rethrow below passes
                                            // on to the per-guide catch.
                                            var response = httpClient.PostAsync(urlApi, new StringContent(jsonStr, Encoding.UTF8, "application/json"));
                                            response.Wait();

                                            // The body is read whatever the HTTP status is;
                                            // success or failure is decided from CodeMessage
                                            // inside the body, not from the HTTP status code.
                                            var resultSTR = response.Result.Content.ReadAsStringAsync();
                                            textoImpresion = urlApi + "--User: fe -- AuthorizedToken: *** -- Request: " + jsonStr + "-- Response:" + resultSTR.Result.ToString();
                                            // The body must deserialize into ServiceResponse;
                                            // malformed JSON throws here, and the guide is logged
                                            // at step API with the trace already in
                                            // textoImpresion.
                                            FacturacionElectronica_v2.Model.Bill.ServiceResponse ServResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<FacturacionElectronica_v2.Model.Bill.ServiceResponse>(resultSTR.Result.ToString());
                                            codigosGenerados.CUFE = ServResponse.CUFE;
                                            codigosGenerados.QR = ServResponse.QR;
                                            // respuestaService carries CodeMessage as text and is
                                            // parsed as Int16 below; the service's Message
                                            // replaces msgInconsistencia, so it becomes the logged
                                            // text for a rejected note.
                                            respuestaService = Convert.ToString(ServResponse.CodeMessage);
                                            msgInconsistencia = ServResponse.Message;
                                        }
                                        catch (Exception Ex)
                                        {
                                            throw Ex;
                                        }
                                        finally
                                        {
                                            // Dispose runs on success and on failure, so no
                                            // HttpClient outlives its guide.
                                            httpClient.Dispose();
                                        }
                                    }

                                    // The expired-date code is tested before the general ">= 300"
                                    // test, so it is logged with fechaLimiteExcedida set. For
                                    // example "200" fails both tests and proceeds, while "500",
                                    // unless it is that code, takes the second branch. A
                                    // non-numeric code throws FormatException into the per-guide
                                    // catch.
                                    if (Convert.ToInt16(respuestaService) == (int)StatusCodeResponses.FacturaEnviadaConFechaVencida)
                                    {
                                        inconsistencia = true;
                                        // msgInconsistencia here is the service's message used as
                                        // a format string: any {0} and {1} in it are filled with
                                        // the note number and codigosGenerados.Mensaje, and a
                                        // stray brace throws FormatException into the catch.
                                        msgInconsistencia = string.Format(msgInconsistencia, factura, codigosGenerados.Mensaje);
                                        tipoInconsistencia = "Fecha vencida COD.400:";
                                        fechaLimiteExcedida = true;
                                    }
                                    else if (Convert.ToInt16(respuestaService) >= 300)
                                    {
                                        inconsistencia = true;
                                        msgInconsistencia = string.Format(msgInconsistencia, factura, codigosGenerados.Mensaje);
                                        tipoInconsistencia = "Inconsistencia respuesta ws API";
                                    }
                                    else
                                    {
                                        // For codes below 300, CUFE and QR are copied so that any
                                        // failure logged from here on carries them.
                                        CUFE_ = codigosGenerados.CUFE;
                                        QR_ = codigosGenerados.QR;

                                        // A success code with an empty QR or CUFE is still an
                                        // inconsistency: the note number was drawn, but nothing
                                        // can be printed or stored.
                                        if (string.IsNullOrWhiteSpace(codigosGenerados.QR) || string.IsNullOrWhiteSpace(codigosGenerados.CUFE))
                                        {
                                            inconsistencia = true;
                                            msgInconsistencia = string.Format("Inconsistencia en servicio DownloadRequest, el servicio genero el QR y CUFE vacios, pero se generó el consecutivo de factura No. {0}, mensaje devuelto: {1}", factura, codigosGenerados.Mensaje);
                                            tipoInconsistencia = "Inconsistencia respuesta ws";
                                        }
                                        else
                                        {
                                            DataSet ds = new DataSet();
                                            Tuple<bool, string> decision;
                                            // intentossql bounds the database update loop below to
                                            // four attempts.
                                            int intentossql = 4;
                                            paso1 = (int)Pasos.QR;

                                            // The QR from the service is base64 of UTF-8 text;
                                            // invalid base64 throws FormatException, and the guide
                                            // is logged at step QR.
                                            byte[] data = Convert.FromBase64String(codigosGenerados.QR);
                                            string decodedString = Encoding.UTF8.GetString(data);

                                            //Generacion del QR en String ByteArray------------------------------

                                            Tuple<bool, string, Bitmap> QrBitmap = GenerarQR(decodedString);

                                            //fin Generacion del QR en String ByteArray------------------------------

                                            if (QrBitmap.Item1)
                                            {
                                                // The bitmap is turned into bytes once, and the same
                                                // array goes into the row for the PDF and into the
                                                // database update.
                                                byte[] img = ImageToByteArray(QrBitmap.Item3);

                                                rowTable["QRCODE"] = img;
                                                rowTable["CUFE"] = codigosGenerados.CUFE;
                                                rowTable["QRCODE"] = img;
                                                // The row's invoice number is extended with type and
                                                // note number for printing; for example "FE100" with
                                                // note 45 becomes "FE100 NC No.:45". This edits the
                                                // row inside guias itself.
                                                rowTable["CONSECUTIVODIAN"] = rowTable["CONSECUTIVODIAN"] + " " + TipoFacturaNota + " No.:" + rango.NUMERO_NOTA;
                                                msgInconsistencia = "Error en CrearPDF, se genero QR y CUFE pero o se pudo genera rel PDF";
                                                tipoInconsistencia = "Error al crear PDF";
                                                paso1 = (int)Pasos.Pdf;

                                                // Clone copies only the schema of guias, and
                                                // ImportRow copies this row into its first table, so
                                                // CrearPDF gets a one-row table with the QRCODE,
                                                // CUFE and extended number just set; the row's
                                                // columns must fit that first table's schema.
                                                ds = guias.Clone();
                                                ds.Clear();
                                                ds.Tables[0].ImportRow(rowTable);

                                                //Datos PDF
                                                Tuple<bool, string> decisionPDF = CrearPDF(ds.Tables[0], TipoFacturaNota);

                                                // On success decisionPDF.Item2 is passed to the
                                                // update as the PDF data to store; on failure it
                                                // holds the error text that is logged.
                                                if (decisionPDF.Item1)
                                                {
                                                    //Registro fisico del PDF
                                                    paso1 = (int)Pasos.ActualizarPdf;

                                                    //Datos para UPDATEGUIAPENDIENTEFACTURAELECTRONICA
                                                    msgInconsistencia = "Error al setear datos para ActualizarFacturaElectronicaRegistradaPdf";
                                                    tipoInconsistencia = "Error al consumir ws";
                                                    // Each failed attempt decrements intentossql from 4
                                                    // to 3, 2, 1 and 0, so the update is called at most
                                                    // four times. A success sets it to 0, and the
                                                    // decrement makes it -1, ending the loop at once.
                                                    do
                                                    {
                                                        // The messages are set inside the loop so an
                                                        // exception thrown by the update is logged at step
                                                        // Update.
                                                        msgInconsistencia = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA, el servicio genero el QR y CUFE pero no se actualizo la guia en la BD"; //NUMERO_NOTA CUFE QR PDFINFO
                                                        tipoInconsistencia = "Error en UPDATEGUIAPENDIENTEFACTURAELECTRONICA";
                                                        paso1 = (int)Pasos.Update;
                                                        // The call receives the note number, the current
                                                        // time twice, CUFE, the base64 QR text, the QR image
                                                        // bytes, codofi and congui, the note type and the
                                                        // PDF result; the remaining arguments are constants.
                                                        decision = UPDATEGUIAPENDIENTEFACTURAELECTRONICA("0", 0, rango.NUMERO_NOTA, 0, prefijo, DateTime.Now, DateTime.Now, codigosGenerados.CUFE, codigosGenerados.QR, img, codofi, congui, TipoFacturaNota, decisionPDF.Item2);//parámetro que indica si es ND o NC 
                                                        if (decision.Item1)
                                                        { intentossql = 0; }
                                                        intentossql = intentossql - 1;

                                                    } while (intentossql > 0);

                                                    // decision holds the last attempt's result, so after
                                                    // four failures Item2 carries the last error.
                                                    if (!decision.Item1)
                                                    {
                                                        inconsistencia = true;

                                                        msgInconsistencia = string.Format("Revice la guia se generó el QR y CUFE, pero no se pudo actualizar en la Base de datos -- Error: {0}", decision.Item2);
                                                        tipoInconsistencia = "Factura Generada, pero no guardada en la BD";
                                                    }

                                                }
                                                else
                                                {
                                                    // The note was accepted by the API, but no PDF was
                                                    // made, so nothing was written back to the database
                                                    // for it.
                                                    inconsistencia = true;

                                                    msgInconsistencia = string.Format("Revice la guia se presentó un error al crear el PDF -- {0}", decisionPDF.Item2);
                                                    tipoInconsistencia = "Factura Generada, pero no se transmitio el PDF";
                                                }
                                            }
                                            else
                                            {
                                                // The QR text decoded but no bitmap could be built,
                                                // so neither the PDF nor the database update is
                                                // attempted.
                                                inconsistencia = true;

                                                msgInconsistencia = string.Format("Revice la guia se presentó un error al crear el bitmap del QR -- {0}", QrBitmap.Item2);
                                                tipoInconsistencia = "Factura Generada, pero no se genero el bitmap del QR";
                                            }
                                        }

                                    }

                                }
                                else
                                {
                                    inconsistencia = true;
                                    // rango.message is quoted as returned by the range service, or
                                    // empty when the number came from a reprocess record.
                                    msgInconsistencia = string.Format("Se presentó una inconsistencia al obtener el consecutivo, el servicio retorno el mensaje ''{0}'' ", rango.message);
                                    tipoInconsistencia = "Inconsistencia en servicio ResolucionDianPrefijoObtenerConsecutivo";
                                }
                            }

                            // One log entry is written per guide, with the step reached, the
                            // number, CUFE and QR known so far, and the API trace appended.
                            if (inconsistencia)
                            {
                                GrabarInconsistencia(version, msgInconsistencia + "--" + textoImpresion, tipoInconsistencia, partialSucces, codofi, congui, paso1, string.Empty, factura, prefijo, CUFE_, QR_, TipoFacturaNota, fechaLimiteExcedida);
                            }


                        }
                        catch (Exception ex)
                        {
                            // Unhandled exceptions keep the message of the last step entered, so
                            // the log shows what was being attempted; processing then continues
                            // with the next row.
                            GrabarInconsistencia(version, msgInconsistencia + " ---. Error no controlado: " + ex.Message + "----" + textoImpresion, "Error", partialSucces, codofi, congui, paso1, string.Empty, factura, prefijo, CUFE_, QR_, TipoFacturaNota, fechaLimiteExcedida);
                        }
                        contGuia = contGuia + 1;
                        // The deadline is tested after every guide, whether it succeeded, failed
                        // or threw.
                        if (DateTime.Compare(DateTime.Now, stopTime) > 0)
                        {
                            // The total is the row count of the first table, which includes
                            // repeated item rows: after 3 guides of 2 rows each the message reads
                            // 3 of 6.
                            GrabarInconsistencia(version, "Tiempo robot superado: se procesaron " + contGuia + " de un total de " + guias.Tables[0].Rows.Count.ToString() + ", última guia procesada " + congui, "Info", false, "", "", 0, string.Empty, "", "", "", "", TipoFacturaNota, false);
                            // The return leaves both loops; the finally block still closes the
                            // clients and, when cerrar is true, the form.
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch only sees failures outside the per-guide try, such as reading the
                // configuration or loading the pending guides; the remaining guides are then not
                // processed.
                GrabarInconsistencia(version, msgInconsistencia + " --- Error no controlado:- " + ex.Message + " -- " + (ex.InnerException != null ? ex.InnerException.Message : string.Empty), "Error", partialSucces, codofi, congui, paso1, string.Empty, factura, prefijo, CUFE_, QR_, TipoFacturaNota, fechaLimiteExcedida);
            }

            finally
            {
                // The WCF clients are closed whether the run finished, timed out or failed; a
                // faulted one is aborted, since Close would throw.
                CerrarCliente(client);
                CerrarCliente(rangos);
                CerrarCliente(representaciongrafica);

                client = null;
                codigosGenerados = null;
                registroFactura = null;
                rangos = null;
                representaciongrafica = null;
                // cerrar lets a caller run one pass and close the form afterwards, whether the
                // pass ended normally, by timeout or by error.
                if (cerrar)
                    this.Close();
            }
        }

    }
}
