namespace Galvitor.Tool.Ota.ServiceReference2 {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SessionManagerClient : System.ServiceModel.ClientBase<ISessionManager>, ISessionManager {
        
        public SessionManagerClient() {
        }
        
        public SessionManagerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SessionManagerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SessionManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SessionManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public WcfResultOfArrayOfVersionfLuKa0hP GetVersionList() {
            return base.Channel.GetVersionList();
        }
        
        public System.Threading.Tasks.Task<WcfResultOfArrayOfVersionfLuKa0hP> GetVersionListAsync() {
            return base.Channel.GetVersionListAsync();
        }
        
        public WcfResultOfArrayOfSessionaaaeXgKH72p GetVersionList1(string p, string d, string sid) {
            return base.Channel.GetVersionList1(p, d, sid);
        }
        
        public System.Threading.Tasks.Task<WcfResultOfArrayOfSessionaaaeXgKH72p> GetVersionList1Async(string p, string d, string sid) {
            return base.Channel.GetVersionList1Async(p, d, sid);
        }
        
        public WcfResultOfboolean UpdateSYS_ClientLogined(ClientLogined loginer) {
            return base.Channel.UpdateSYS_ClientLogined(loginer);
        }
        
        public System.Threading.Tasks.Task<WcfResultOfboolean> UpdateSYS_ClientLoginedAsync(ClientLogined loginer) {
            return base.Channel.UpdateSYS_ClientLoginedAsync(loginer);
        }
        
        public WcfResultOfboolean InsertSYS_ClientLogined(string json) {
            return base.Channel.InsertSYS_ClientLogined(json);
        }
        
        public System.Threading.Tasks.Task<WcfResultOfboolean> InsertSYS_ClientLoginedAsync(string json) {
            return base.Channel.InsertSYS_ClientLoginedAsync(json);
        }
        
        public WcfResultOfArrayOfClientLoginedfLuKa0hP InitClientLoginedList() {
            return base.Channel.InitClientLoginedList();
        }
        
        public System.Threading.Tasks.Task<WcfResultOfArrayOfClientLoginedfLuKa0hP> InitClientLoginedListAsync() {
            return base.Channel.InitClientLoginedListAsync();
        }
        
        public WcfResultOfboolean UpgradeFile(UpgradeFileInfo fileInfo) {
            return base.Channel.UpgradeFile(fileInfo);
        }
        
        public System.Threading.Tasks.Task<WcfResultOfboolean> UpgradeFileAsync(UpgradeFileInfo fileInfo) {
            return base.Channel.UpgradeFileAsync(fileInfo);
        }
        
        public string Getsanma(string p, string d, string s) {
            return base.Channel.Getsanma(p, d, s);
        }
        
        public System.Threading.Tasks.Task<string> GetsanmaAsync(string p, string d, string s) {
            return base.Channel.GetsanmaAsync(p, d, s);
        }
        
        public string Getsanma1(string p, string d, string sid) {
            return base.Channel.Getsanma1(p, d, sid);
        }
        
        public System.Threading.Tasks.Task<string> Getsanma1Async(string p, string d, string sid) {
            return base.Channel.Getsanma1Async(p, d, sid);
        }
        
        public bool checkUpfile(string p, string d, string sid, string review) {
            return base.Channel.checkUpfile(p, d, sid, review);
        }
        
        public System.Threading.Tasks.Task<bool> checkUpfileAsync(string p, string d, string sid, string review) {
            return base.Channel.checkUpfileAsync(p, d, sid, review);
        }
        
        public string Getsanma11(string fileName, string proxyIP) {
            return base.Channel.Getsanma11(fileName, proxyIP);
        }
        
        public System.Threading.Tasks.Task<string> Getsanma11Async(string fileName, string proxyIP) {
            return base.Channel.Getsanma11Async(fileName, proxyIP);
        }
        
        public string Getsanma111(string fileName, string proxyIP) {
            return base.Channel.Getsanma111(fileName, proxyIP);
        }
        
        public System.Threading.Tasks.Task<string> Getsanma111Async(string fileName, string proxyIP) {
            return base.Channel.Getsanma111Async(fileName, proxyIP);
        }
        
        public string GetVserson(string v, string proxyIP) {
            return base.Channel.GetVserson(v, proxyIP);
        }
        
        public System.Threading.Tasks.Task<string> GetVsersonAsync(string v, string proxyIP) {
            return base.Channel.GetVsersonAsync(v, proxyIP);
        }
        
        public string GetClientVserson(string v) {
            return base.Channel.GetClientVserson(v);
        }
        
        public System.Threading.Tasks.Task<string> GetClientVsersonAsync(string v) {
            return base.Channel.GetClientVsersonAsync(v);
        }
        
        public string GetClientUrl(string proxyIP) {
            return base.Channel.GetClientUrl(proxyIP);
        }
        
        public System.Threading.Tasks.Task<string> GetClientUrlAsync(string proxyIP) {
            return base.Channel.GetClientUrlAsync(proxyIP);
        }
        
        public string[] ZppGetMatnrSernr(string param) {
            return base.Channel.ZppGetMatnrSernr(param);
        }
        
        public System.Threading.Tasks.Task<string[]> ZppGetMatnrSernrAsync(string param) {
            return base.Channel.ZppGetMatnrSernrAsync(param);
        }
        
        public bool PUTFile(string param) {
            return base.Channel.PUTFile(param);
        }
        
        public System.Threading.Tasks.Task<bool> PUTFileAsync(string param) {
            return base.Channel.PUTFileAsync(param);
        }
        
        public bool FindClientMatnrSernr(string param) {
            return base.Channel.FindClientMatnrSernr(param);
        }
        
        public System.Threading.Tasks.Task<bool> FindClientMatnrSernrAsync(string param) {
            return base.Channel.FindClientMatnrSernrAsync(param);
        }
        
        public string QryUpgrader(string ProductKey, string deviceName) {
            return base.Channel.QryUpgrader(ProductKey, deviceName);
        }
        
        public System.Threading.Tasks.Task<string> QryUpgraderAsync(string ProductKey, string deviceName) {
            return base.Channel.QryUpgraderAsync(ProductKey, deviceName);
        }
        
        public string QryUpgraderFiles1(string ProductKey, string deviceName, string t) {
            return base.Channel.QryUpgraderFiles1(ProductKey, deviceName, t);
        }
        
        public System.Threading.Tasks.Task<string> QryUpgraderFiles1Async(string ProductKey, string deviceName, string t) {
            return base.Channel.QryUpgraderFiles1Async(ProductKey, deviceName, t);
        }
        
        public string QryUpgraderFiles2(string filen) {
            return base.Channel.QryUpgraderFiles2(filen);
        }
        
        public System.Threading.Tasks.Task<string> QryUpgraderFiles2Async(string filen) {
            return base.Channel.QryUpgraderFiles2Async(filen);
        }
        
        public string QryUpgraderComFiles(string p) {
            return base.Channel.QryUpgraderComFiles(p);
        }
        
        public System.Threading.Tasks.Task<string> QryUpgraderComFilesAsync(string p) {
            return base.Channel.QryUpgraderComFilesAsync(p);
        }
    }
}
