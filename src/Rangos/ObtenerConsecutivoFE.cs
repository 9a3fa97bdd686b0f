/*
 * Holds the reply to a consecutive-number request. The Name and Namespace on the contract must
 * match the service's own, or the reply will not bind. Both numbers are nullable, so a reply can
 * leave either one out.
 */
namespace SendEmailDelay.Rangos {
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ObtenerConsecutivoFE", Namespace="http://schemas.datacontract.org/2004/07/FacturacionElectronica.Domain.Models.F" +
        "acturacionElectronica")]
    public partial class ObtenerConsecutivoFE {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> NumeroConsecutivo { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> NumeroResolucion { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string message { get; set; }
        /// <summary>
        /// With no Name given, DataMember uses the property name as the wire name, so message and
        /// success keep their lowercase spelling to match the service.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool success { get; set; }
    }
}
