namespace SendEmailDelay.ServiceIntegracionFacturaE {
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ElectronicInvoiceDto {
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class DownloadResponseDto {
    }
}
