namespace Galvitor.Tool.Ota.ServiceReference2 {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WcfResultOfArrayOfVersionfLuKa0hP", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public partial class WcfResultOfArrayOfVersionfLuKa0hP : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Version[] ServiceResult { get; set; }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WcfResultOfArrayOfSessionaaaeXgKH72p", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public partial class WcfResultOfArrayOfSessionaaaeXgKH72p : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Session[] ServiceResult { get; set; }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WcfResultOfboolean", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public partial class WcfResultOfboolean : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ServiceResult { get; set; }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WcfResultOfArrayOfClientLoginedfLuKa0hP", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public partial class WcfResultOfArrayOfClientLoginedfLuKa0hP : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ClientLogined[] ServiceResult { get; set; }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Version", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public partial class Version : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string version { get; set; }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Session", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public partial class Session : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string content { get; set; }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientLogined", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public partial class ClientLogined : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string clientID { get; set; }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpgradeFileInfo", Namespace="http://schemas.datacontract.org/2004/07/Galvitor.ServiceModel")]
    public partial class UpgradeFileInfo : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fileName { get; set; }
    }
}
