/*
 * Data contracts for the code-generation service. CodigosGenerados carries the CUFE, the QR and a
 * message. Items describes one invoice line with quantity, values and a free flag. Resoluciones
 * describes a numbering resolution with its key, prefix, number range and validity dates. The Name
 * and Namespace on each contract must match the service's, since the members bind by those names.
 */
namespace SendEmailDelay.generacioncodigosfe {
    
    [System.Runtime.Serialization.DataContractAttribute(Name="CodigosGenerados", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.G" +
        "eneracionCodigosFE")]
    public partial class CodigosGenerados {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CUFE { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Mensaje { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string QR { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="FacturaRegistrada", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.G" +
        "eneracionCodigosFE")]
    public partial class FacturaRegistrada {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Items", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.G" +
        "eneracionCodigosFE")]
    public partial class Items {
        /// <summary>
        /// The class does not check that ValorTotalItem equals Cantidad times ValorUnitarioItem.
        /// Each amount is sent exactly as set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Cantidad { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal CostoTotalItem { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdItem { get; set; }
        /// <summary>
        /// ItemGratis is a plain flag sent with the line; nothing here sets the amounts to zero.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ItemGratis { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ValorTotalItem { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ValorUnitarioItem { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Resoluciones", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.G" +
        "eneracionCodigosFE")]
    public partial class Resoluciones {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClaveTecnica { get; set; }
        /// <summary>
        /// Because DateTime is not nullable, a date absent from the reply arrives as
        /// DateTime.MinValue.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaFinResolucion { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaInicioResolucion { get; set; }
        /// <summary>
        /// NumeroDesde and NumeroHasta bound the range of numbers the resolution covers. Both are
        /// long, like the consecutive numbers of ObtenerConsecutivoFE.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NumeroDesde { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long NumeroHasta { get; set; }
        /// <summary>
        /// NumeroResolucion is text here, unlike the nullable long of the same name in
        /// ObtenerConsecutivoFE.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumeroResolucion { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Prefijo { get; set; }
    }
}
