/*
 * WCF client and data contracts for the RepresentacionGrafica service. Each client method hands
 * its arguments unchanged to the ClientBase channel, in a blocking form and in an Async form that
 * returns the channel's task. The calls register and list an invoice's movements, update its
 * support path, store PDFs for invoices and notes, and look an invoice up by prefix and number.
 * ListaFacturasRegistradasPDF is the contract with visible members, carrying the PDF text and its
 * invoice keys.
 */
namespace SendEmailDelay.representaciongrafica {
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ListaFacturasRegistradasPDF", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.R" +
        "epresentacionGrafica")]
    public partial class ListaFacturasRegistradasPDF {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CorreoAdquiriente { get; set; }
        /// <summary>
        /// The wire name comes from the property name, so respelling IdFIlial would stop it
        /// matching the service.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short IdFIlial { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public short IdPais { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoginModificacion { get; set; }
        /// <summary>
        /// This is a long, while the movement calls take an int NumeroConsecutivo.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NumeroFactura { get; set; }
        /// <summary>
        /// Pdf_Factura is a string, so the PDF content has to travel in whatever text form the
        /// service reads.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Pdf_Factura { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Prefijo { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.R" +
        "epresentacionGrafica")]
    public partial class MensajeFacturasRegistradas {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.R" +
        "epresentacionGrafica")]
    public partial class FacturaMovimientos {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.R" +
        "epresentacionGrafica")]
    public partial class ListaNotasRegistradas {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.R" +
        "epresentacionGrafica")]
    public partial class ListaFacturasRegistradas {
    }
    
    public partial class RepresentacionGraficaClient : System.ServiceModel.ClientBase<IRepresentacionGrafica>, IRepresentacionGrafica {
        
        /// <summary>
        /// With no arguments, ClientBase reads the endpoint for IRepresentacionGrafica from the
        /// application configuration. It throws if none, or more than one, is configured.
        /// </summary>
        public RepresentacionGraficaClient() {
        }
        
        /// <summary>
        /// Sends only the consecutive number and returns the service's MensajeFacturasRegistradas.
        /// </summary>
        public MensajeFacturasRegistradas FacturaRegistraMovimientoAcuso(int NumeroConsecutivo) {
            return base.Channel.FacturaRegistraMovimientoAcuso(NumeroConsecutivo);
        }
        
        /// <summary>
        /// Returns the channel's task without awaiting it, so faults appear only when the caller
        /// awaits.
        /// </summary>
        public System.Threading.Tasks.Task<MensajeFacturasRegistradas> FacturaRegistraMovimientoAcusoAsync(int NumeroConsecutivo) {
            return base.Channel.FacturaRegistraMovimientoAcusoAsync(NumeroConsecutivo);
        }
        
        /// <summary>
        /// idCausal and fechaMovimiento are nullable and go as null when not given.
        /// idTipoMovimiento and the consecutive number are always sent.
        /// </summary>
        public MensajeFacturasRegistradas FacturaRegistraMovimientos(int NumeroConsecutivo, int idTipoMovimiento, System.Nullable<int> idCausal, System.Nullable<System.DateTime> fechaMovimiento, string descripcion, string loginEmpleado) {
            return base.Channel.FacturaRegistraMovimientos(NumeroConsecutivo, idTipoMovimiento, idCausal, fechaMovimiento, descripcion, loginEmpleado);
        }
        
        public System.Threading.Tasks.Task<MensajeFacturasRegistradas> FacturaRegistraMovimientosAsync(int NumeroConsecutivo, int idTipoMovimiento, System.Nullable<int> idCausal, System.Nullable<System.DateTime> fechaMovimiento, string descripcion, string loginEmpleado) {
            return base.Channel.FacturaRegistraMovimientosAsync(NumeroConsecutivo, idTipoMovimiento, idCausal, fechaMovimiento, descripcion, loginEmpleado);
        }
        
        /// <summary>
        /// The invoice is keyed by country, filial and one combined prefix-and-number string. The
        /// filial parameter is spelled idFlial here.
        /// </summary>
        public FacturaMovimientos FacturaConsultaMovimientos(short idPais, int idFlial, string prefijoNumeroFactura) {
            return base.Channel.FacturaConsultaMovimientos(idPais, idFlial, prefijoNumeroFactura);
        }
        
        public System.Threading.Tasks.Task<FacturaMovimientos> FacturaConsultaMovimientosAsync(short idPais, int idFlial, string prefijoNumeroFactura) {
            return base.Channel.FacturaConsultaMovimientosAsync(idPais, idFlial, prefijoNumeroFactura);
        }
        
        /// <summary>
        /// NumeroConsecutivo is nullable here, so the path update can be sent without it.
        /// </summary>
        public MensajeFacturasRegistradas FacturaActualizarRuta(short idPais, int idFlial, string prefijoNumeroFactura, string rutaSoporteFacturas, System.Nullable<long> NumeroConsecutivo, string loginEmpleado) {
            return base.Channel.FacturaActualizarRuta(idPais, idFlial, prefijoNumeroFactura, rutaSoporteFacturas, NumeroConsecutivo, loginEmpleado);
        }
        
        public System.Threading.Tasks.Task<MensajeFacturasRegistradas> FacturaActualizarRutaAsync(short idPais, int idFlial, string prefijoNumeroFactura, string rutaSoporteFacturas, System.Nullable<long> NumeroConsecutivo, string loginEmpleado) {
            return base.Channel.FacturaActualizarRutaAsync(idPais, idFlial, prefijoNumeroFactura, rutaSoporteFacturas, NumeroConsecutivo, loginEmpleado);
        }
        
        /// <summary>
        /// Only a bool comes back, so a false result carries no reason.
        /// </summary>
        public bool ActualizarFacturaElectronicaRegistradaPdf(ListaFacturasRegistradasPDF objListaFacturasRegistradas) {
            return base.Channel.ActualizarFacturaElectronicaRegistradaPdf(objListaFacturasRegistradas);
        }
        
        public System.Threading.Tasks.Task<bool> ActualizarFacturaElectronicaRegistradaPdfAsync(ListaFacturasRegistradasPDF objListaFacturasRegistradas) {
            return base.Channel.ActualizarFacturaElectronicaRegistradaPdfAsync(objListaFacturasRegistradas);
        }
        
        /// <summary>
        /// Does the same for notes, with a ListaNotasRegistradas in place of the invoice contract;
        /// a false result likewise carries no reason.
        /// </summary>
        public bool ActualizarNotaRegistradasPdf(ListaNotasRegistradas objListaNotasRegistradas) {
            return base.Channel.ActualizarNotaRegistradasPdf(objListaNotasRegistradas);
        }
        
        public System.Threading.Tasks.Task<bool> ActualizarNotaRegistradasPdfAsync(ListaNotasRegistradas objListaNotasRegistradas) {
            return base.Channel.ActualizarNotaRegistradasPdfAsync(objListaNotasRegistradas);
        }
        
        /// <summary>
        /// pais is an int here, while FacturaConsultaMovimientos takes the country as a short.
        /// </summary>
        public ListaFacturasRegistradas ConsultarFR_porPrefijoNumeroFactura(int pais, int filial, string PrefijoNumeroFactura) {
            return base.Channel.ConsultarFR_porPrefijoNumeroFactura(pais, filial, PrefijoNumeroFactura);
        }
        
        public System.Threading.Tasks.Task<ListaFacturasRegistradas> ConsultarFR_porPrefijoNumeroFacturaAsync(int pais, int filial, string PrefijoNumeroFactura) {
            return base.Channel.ConsultarFR_porPrefijoNumeroFacturaAsync(pais, filial, PrefijoNumeroFactura);
        }
    }
}
