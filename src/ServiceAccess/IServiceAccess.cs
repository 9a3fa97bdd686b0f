namespace SendEmailDelay.ServiceAccess {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceAccess.IServiceAccess")]
    public interface IServiceAccess {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceAccess/AsignarToken", ReplyAction="http://tempuri.org/IServiceAccess/AsignarTokenResponse")]
        SendEmailDelay.ServiceAccess.RespuestaValidacionT AsignarToken(string usuario, string contrasena);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceAccess/AsignarToken", ReplyAction="http://tempuri.org/IServiceAccess/AsignarTokenResponse")]
        System.Threading.Tasks.Task<SendEmailDelay.ServiceAccess.RespuestaValidacionT> AsignarTokenAsync(string usuario, string contrasena);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceAccess/ValidarAcceso", ReplyAction="http://tempuri.org/IServiceAccess/ValidarAccesoResponse")]
        SendEmailDelay.ServiceAccess.RespuestaValidacionT ValidarAcceso(string usuario, string token, string nombreServicio, string nombreMetodo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceAccess/ValidarAcceso", ReplyAction="http://tempuri.org/IServiceAccess/ValidarAccesoResponse")]
        System.Threading.Tasks.Task<SendEmailDelay.ServiceAccess.RespuestaValidacionT> ValidarAccesoAsync(string usuario, string token, string nombreServicio, string nombreMetodo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceAccess/AsignarTokenRef", ReplyAction="http://tempuri.org/IServiceAccess/AsignarTokenRefResponse")]
        SendEmailDelay.ServiceAccess.RespuestaValidacionT AsignarTokenRef(string usuario, string contrasena, long numeroReferencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceAccess/AsignarTokenRef", ReplyAction="http://tempuri.org/IServiceAccess/AsignarTokenRefResponse")]
        System.Threading.Tasks.Task<SendEmailDelay.ServiceAccess.RespuestaValidacionT> AsignarTokenRefAsync(string usuario, string contrasena, long numeroReferencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceAccess/ValidarAccesoRef", ReplyAction="http://tempuri.org/IServiceAccess/ValidarAccesoRefResponse")]
        SendEmailDelay.ServiceAccess.RespuestaValidacionT ValidarAccesoRef(string usuario, string token, string nombreServicio, string nombreMetodo, long numeroReferencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IServiceAccess/ValidarAccesoRef", ReplyAction="http://tempuri.org/IServiceAccess/ValidarAccesoRefResponse")]
        System.Threading.Tasks.Task<SendEmailDelay.ServiceAccess.RespuestaValidacionT> ValidarAccesoRefAsync(string usuario, string token, string nombreServicio, string nombreMetodo, long numeroReferencia);
    }
}
