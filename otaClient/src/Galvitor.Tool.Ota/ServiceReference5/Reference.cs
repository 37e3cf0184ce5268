namespace Galvitor.Tool.Ota.ServiceReference5 {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference5.IRequestManager")]
    public interface IRequestManager {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRequestManager/Request", ReplyAction="http://tempuri.org/IRequestManager/RequestResponse")]
        string Request(string json);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IRequestManager/Request", ReplyAction="http://tempuri.org/IRequestManager/RequestResponse")]
        System.Threading.Tasks.Task<string> RequestAsync(string json);
    }
}
