namespace MakeFileModel.ServiceReference1 {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IRequestManager")]
    public interface IRequestManager {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRequestManager/Request", ReplyAction="http://tempuri.org/IRequestManager/RequestResponse")]
        string Request(string json);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRequestManager/Request", ReplyAction="http://tempuri.org/IRequestManager/RequestResponse")]
        System.Threading.Tasks.Task<string> RequestAsync(string json);
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class RequestManagerClient : System.ServiceModel.ClientBase<MakeFileModel.ServiceReference1.IRequestManager>, MakeFileModel.ServiceReference1.IRequestManager {
        
        /// <remarks/>
        public RequestManagerClient() {
        }
        
        /// <remarks/>
        public RequestManagerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public RequestManagerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public RequestManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public RequestManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        public string Request(string json) {
            return base.Channel.Request(json);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<string> RequestAsync(string json) {
            return base.Channel.RequestAsync(json);
        }
    }
}
