/*
 * WCF client for the access service. AsignarToken sends a user and password, and ValidarAcceso
 * sends a user, token, service name and method name. Both return a RespuestaValidacionT with
 * Mensaje, Token and Valido. Each method hands its arguments unchanged to the ClientBase channel.
 * The Ref forms add a reference number, and every call also has an Async form.
 */
namespace SendEmailDelay.ServiceAccess {
    
    [System.Runtime.Serialization.DataContractAttribute(Name="RespuestaValidacionT", Namespace="http://schemas.datacontract.org/2004/07/ServiceAccess")]
    public partial class RespuestaValidacionT {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Mensaje { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Token { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Valido { get; set; }
    }
    
    public partial class ServiceAccessClient : System.ServiceModel.ClientBase<IServiceAccess>, IServiceAccess {
        
        /// <summary>
        /// With no arguments, ClientBase reads the endpoint for IServiceAccess from the application
        /// configuration. It throws if none, or more than one, is configured.
        /// </summary>
        public ServiceAccessClient() {
        }
        
        /// <summary>
        /// This call blocks. Program turns off the synchronization context auto-install because
        /// such calls made from the window thread could wait until the timeout.
        /// </summary>
        public RespuestaValidacionT AsignarToken(string usuario, string contrasena) {
            return base.Channel.AsignarToken(usuario, contrasena);
        }
        
        /// <summary>
        /// Returns the channel's task without awaiting it, so faults appear only when the caller
        /// awaits.
        /// </summary>
        public System.Threading.Tasks.Task<RespuestaValidacionT> AsignarTokenAsync(string usuario, string contrasena) {
            return base.Channel.AsignarTokenAsync(usuario, contrasena);
        }
        
        public RespuestaValidacionT ValidarAcceso(string usuario, string token, string nombreServicio, string nombreMetodo) {
            return base.Channel.ValidarAcceso(usuario, token, nombreServicio, nombreMetodo);
        }
        
        public System.Threading.Tasks.Task<RespuestaValidacionT> ValidarAccesoAsync(string usuario, string token, string nombreServicio, string nombreMetodo) {
            return base.Channel.ValidarAccesoAsync(usuario, token, nombreServicio, nombreMetodo);
        }
        
        /// <summary>
        /// Works like AsignarToken but also sends numeroReferencia to the service.
        /// </summary>
        public RespuestaValidacionT AsignarTokenRef(string usuario, string contrasena, long numeroReferencia) {
            return base.Channel.AsignarTokenRef(usuario, contrasena, numeroReferencia);
        }
        
        public System.Threading.Tasks.Task<RespuestaValidacionT> AsignarTokenRefAsync(string usuario, string contrasena, long numeroReferencia) {
            return base.Channel.AsignarTokenRefAsync(usuario, contrasena, numeroReferencia);
        }
        
        /// <summary>
        /// Works like ValidarAcceso with numeroReferencia added.
        /// </summary>
        public RespuestaValidacionT ValidarAccesoRef(string usuario, string token, string nombreServicio, string nombreMetodo, long numeroReferencia) {
            return base.Channel.ValidarAccesoRef(usuario, token, nombreServicio, nombreMetodo, numeroReferencia);
        }
        
        public System.Threading.Tasks.Task<RespuestaValidacionT> ValidarAccesoRefAsync(string usuario, string token, string nombreServicio, string nombreMetodo, long numeroReferencia) {
            return base.Channel.ValidarAccesoRefAsync(usuario, token, nombreServicio, nombreMetodo, numeroReferencia);
        }
    }
}
