namespace SendEmailDelay.ServiceIntegracionFacturaE {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceIntegracionFacturaE.IIntegrationService")]
    public interface IIntegrationService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIntegrationService/DownloadRequest", ReplyAction="http://tempuri.org/IIntegrationService/DownloadRequestResponse")]
        SendEmailDelay.ServiceIntegracionFacturaE.DownloadResponseDto DownloadRequest(SendEmailDelay.ServiceIntegracionFacturaE.ElectronicInvoiceDto XML);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IIntegrationService/DownloadRequest", ReplyAction="http://tempuri.org/IIntegrationService/DownloadRequestResponse")]
        System.Threading.Tasks.Task<SendEmailDelay.ServiceIntegracionFacturaE.DownloadResponseDto> DownloadRequestAsync(SendEmailDelay.ServiceIntegracionFacturaE.ElectronicInvoiceDto XML);
    }
}
