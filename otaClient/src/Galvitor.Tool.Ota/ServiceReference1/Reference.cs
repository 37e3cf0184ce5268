namespace Galvitor.Tool.Ota.ServiceReference1 {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IRequestManager")]
    public interface IRequestManager {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRequestManager/Request", ReplyAction="http://tempuri.org/IRequestManager/RequestResponse")]
        string Request(string json);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRequestManager/Request", ReplyAction="http://tempuri.org/IRequestManager/RequestResponse")]
        System.Threading.Tasks.Task<string> RequestAsync(string json);
    }
}
