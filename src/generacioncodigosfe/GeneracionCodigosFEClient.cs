namespace SendEmailDelay.generacioncodigosfe {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GeneracionCodigosFEClient : System.ServiceModel.ClientBase<IGeneracionCodigosFE>, IGeneracionCodigosFE {
        
        public GeneracionCodigosFEClient() {
        }
        
        public GeneracionCodigosFEClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GeneracionCodigosFEClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GeneracionCodigosFEClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GeneracionCodigosFEClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public CodigosGenerados GenerarCodigosDIAN(RegistroFacturaNota objectFromRetail) {
            return base.Channel.GenerarCodigosDIAN(objectFromRetail);
        }
        
        public System.Threading.Tasks.Task<CodigosGenerados> GenerarCodigosDIANAsync(RegistroFacturaNota objectFromRetail) {
            return base.Channel.GenerarCodigosDIANAsync(objectFromRetail);
        }
        
        public FacturaRegistrada ConsultarFacturaRegistrada(string prefijo, decimal numeroFactura) {
            return base.Channel.ConsultarFacturaRegistrada(prefijo, numeroFactura);
        }
        
        public System.Threading.Tasks.Task<FacturaRegistrada> ConsultarFacturaRegistradaAsync(string prefijo, decimal numeroFactura) {
            return base.Channel.ConsultarFacturaRegistradaAsync(prefijo, numeroFactura);
        }
        
        public CodigosGenerados FacturaRegistradaModificar(RegistroFacturaNota objectFromRetail) {
            return base.Channel.FacturaRegistradaModificar(objectFromRetail);
        }
        
        public System.Threading.Tasks.Task<CodigosGenerados> FacturaRegistradaModificarAsync(RegistroFacturaNota objectFromRetail) {
            return base.Channel.FacturaRegistradaModificarAsync(objectFromRetail);
        }
    }
}
