namespace Galvitor.Tool.Ota.ServiceReference2 {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference2.ISessionManager")]
    public interface ISessionManager {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetVersionList", ReplyAction="http://tempuri.org/ISessionManager/GetVersionListResponse")]
        WcfResultOfArrayOfVersionfLuKa0hP GetVersionList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetVersionList", ReplyAction="http://tempuri.org/ISessionManager/GetVersionListResponse")]
        System.Threading.Tasks.Task<WcfResultOfArrayOfVersionfLuKa0hP> GetVersionListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetVersionList1", ReplyAction="http://tempuri.org/ISessionManager/GetVersionList1Response")]
        WcfResultOfArrayOfSessionaaaeXgKH72p GetVersionList1(string p, string d, string sid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetVersionList1", ReplyAction="http://tempuri.org/ISessionManager/GetVersionList1Response")]
        System.Threading.Tasks.Task<WcfResultOfArrayOfSessionaaaeXgKH72p> GetVersionList1Async(string p, string d, string sid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/UpdateSYS_ClientLogined", ReplyAction="http://tempuri.org/ISessionManager/UpdateSYS_ClientLoginedResponse")]
        WcfResultOfboolean UpdateSYS_ClientLogined(ClientLogined loginer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/UpdateSYS_ClientLogined", ReplyAction="http://tempuri.org/ISessionManager/UpdateSYS_ClientLoginedResponse")]
        System.Threading.Tasks.Task<WcfResultOfboolean> UpdateSYS_ClientLoginedAsync(ClientLogined loginer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/InsertSYS_ClientLogined", ReplyAction="http://tempuri.org/ISessionManager/InsertSYS_ClientLoginedResponse")]
        WcfResultOfboolean InsertSYS_ClientLogined(string json);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/InsertSYS_ClientLogined", ReplyAction="http://tempuri.org/ISessionManager/InsertSYS_ClientLoginedResponse")]
        System.Threading.Tasks.Task<WcfResultOfboolean> InsertSYS_ClientLoginedAsync(string json);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/InitClientLoginedList", ReplyAction="http://tempuri.org/ISessionManager/InitClientLoginedListResponse")]
        WcfResultOfArrayOfClientLoginedfLuKa0hP InitClientLoginedList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/InitClientLoginedList", ReplyAction="http://tempuri.org/ISessionManager/InitClientLoginedListResponse")]
        System.Threading.Tasks.Task<WcfResultOfArrayOfClientLoginedfLuKa0hP> InitClientLoginedListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/UpgradeFile", ReplyAction="http://tempuri.org/ISessionManager/UpgradeFileResponse")]
        WcfResultOfboolean UpgradeFile(UpgradeFileInfo fileInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/UpgradeFile", ReplyAction="http://tempuri.org/ISessionManager/UpgradeFileResponse")]
        System.Threading.Tasks.Task<WcfResultOfboolean> UpgradeFileAsync(UpgradeFileInfo fileInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/Getsanma", ReplyAction="http://tempuri.org/ISessionManager/GetsanmaResponse")]
        string Getsanma(string p, string d, string s);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/Getsanma", ReplyAction="http://tempuri.org/ISessionManager/GetsanmaResponse")]
        System.Threading.Tasks.Task<string> GetsanmaAsync(string p, string d, string s);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/Getsanma1", ReplyAction="http://tempuri.org/ISessionManager/Getsanma1Response")]
        string Getsanma1(string p, string d, string sid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/Getsanma1", ReplyAction="http://tempuri.org/ISessionManager/Getsanma1Response")]
        System.Threading.Tasks.Task<string> Getsanma1Async(string p, string d, string sid);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/checkUpfile", ReplyAction="http://tempuri.org/ISessionManager/checkUpfileResponse")]
        bool checkUpfile(string p, string d, string sid, string review);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/checkUpfile", ReplyAction="http://tempuri.org/ISessionManager/checkUpfileResponse")]
        System.Threading.Tasks.Task<bool> checkUpfileAsync(string p, string d, string sid, string review);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/Getsanma11", ReplyAction="http://tempuri.org/ISessionManager/Getsanma11Response")]
        string Getsanma11(string fileName, string proxyIP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/Getsanma11", ReplyAction="http://tempuri.org/ISessionManager/Getsanma11Response")]
        System.Threading.Tasks.Task<string> Getsanma11Async(string fileName, string proxyIP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/Getsanma111", ReplyAction="http://tempuri.org/ISessionManager/Getsanma111Response")]
        string Getsanma111(string fileName, string proxyIP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/Getsanma111", ReplyAction="http://tempuri.org/ISessionManager/Getsanma111Response")]
        System.Threading.Tasks.Task<string> Getsanma111Async(string fileName, string proxyIP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetVserson", ReplyAction="http://tempuri.org/ISessionManager/GetVsersonResponse")]
        string GetVserson(string v, string proxyIP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetVserson", ReplyAction="http://tempuri.org/ISessionManager/GetVsersonResponse")]
        System.Threading.Tasks.Task<string> GetVsersonAsync(string v, string proxyIP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetClientVserson", ReplyAction="http://tempuri.org/ISessionManager/GetClientVsersonResponse")]
        string GetClientVserson(string v);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetClientVserson", ReplyAction="http://tempuri.org/ISessionManager/GetClientVsersonResponse")]
        System.Threading.Tasks.Task<string> GetClientVsersonAsync(string v);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetClientUrl", ReplyAction="http://tempuri.org/ISessionManager/GetClientUrlResponse")]
        string GetClientUrl(string proxyIP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/GetClientUrl", ReplyAction="http://tempuri.org/ISessionManager/GetClientUrlResponse")]
        System.Threading.Tasks.Task<string> GetClientUrlAsync(string proxyIP);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/ZppGetMatnrSernr", ReplyAction="http://tempuri.org/ISessionManager/ZppGetMatnrSernrResponse")]
        string[] ZppGetMatnrSernr(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/ZppGetMatnrSernr", ReplyAction="http://tempuri.org/ISessionManager/ZppGetMatnrSernrResponse")]
        System.Threading.Tasks.Task<string[]> ZppGetMatnrSernrAsync(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/PUTFile", ReplyAction="http://tempuri.org/ISessionManager/PUTFileResponse")]
        bool PUTFile(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/PUTFile", ReplyAction="http://tempuri.org/ISessionManager/PUTFileResponse")]
        System.Threading.Tasks.Task<bool> PUTFileAsync(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/FindClientMatnrSernr", ReplyAction="http://tempuri.org/ISessionManager/FindClientMatnrSernrResponse")]
        bool FindClientMatnrSernr(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/FindClientMatnrSernr", ReplyAction="http://tempuri.org/ISessionManager/FindClientMatnrSernrResponse")]
        System.Threading.Tasks.Task<bool> FindClientMatnrSernrAsync(string param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/QryUpgrader", ReplyAction="http://tempuri.org/ISessionManager/QryUpgraderResponse")]
        string QryUpgrader(string ProductKey, string deviceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/QryUpgrader", ReplyAction="http://tempuri.org/ISessionManager/QryUpgraderResponse")]
        System.Threading.Tasks.Task<string> QryUpgraderAsync(string ProductKey, string deviceName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/QryUpgraderFiles1", ReplyAction="http://tempuri.org/ISessionManager/QryUpgraderFiles1Response")]
        string QryUpgraderFiles1(string ProductKey, string deviceName, string t);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/QryUpgraderFiles1", ReplyAction="http://tempuri.org/ISessionManager/QryUpgraderFiles1Response")]
        System.Threading.Tasks.Task<string> QryUpgraderFiles1Async(string ProductKey, string deviceName, string t);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/QryUpgraderFiles2", ReplyAction="http://tempuri.org/ISessionManager/QryUpgraderFiles2Response")]
        string QryUpgraderFiles2(string filen);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/QryUpgraderFiles2", ReplyAction="http://tempuri.org/ISessionManager/QryUpgraderFiles2Response")]
        System.Threading.Tasks.Task<string> QryUpgraderFiles2Async(string filen);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/QryUpgraderComFiles", ReplyAction="http://tempuri.org/ISessionManager/QryUpgraderComFilesResponse")]
        string QryUpgraderComFiles(string p);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ISessionManager/QryUpgraderComFiles", ReplyAction="http://tempuri.org/ISessionManager/QryUpgraderComFilesResponse")]
        System.Threading.Tasks.Task<string> QryUpgraderComFilesAsync(string p);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WcfStateType", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public enum WcfStateType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Information = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 3,
    }
}
