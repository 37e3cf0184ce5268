namespace Galvitor.Tool.Ota.ServiceReference1 {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RequestManagerClient : System.ServiceModel.ClientBase<Galvitor.Tool.Ota.ServiceReference1.IRequestManager>, Galvitor.Tool.Ota.ServiceReference1.IRequestManager {
        
        public RequestManagerClient() {
        }
        
        public RequestManagerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RequestManagerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RequestManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RequestManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string Request(string json) {
            return base.Channel.Request(json);
        }
        
        public System.Threading.Tasks.Task<string> RequestAsync(string json) {
            return base.Channel.RequestAsync(json);
        }
    }
}
