namespace WeChatProc.ServiceReference1 {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RegistExRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _softwareSerialNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _key;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _serialpass;
        
        public RegistExRequestBody() {
        }
        
        public RegistExRequestBody(string _softwareSerialNo, string _key, string _serialpass) {
            this._softwareSerialNo = _softwareSerialNo;
            this._key = _key;
            this._serialpass = _serialpass;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegistExRequest {        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegistEx", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.RegistExRequestBody Body;
        
        public RegistExRequest() {
        }
        
        public RegistExRequest(WeChatProc.ServiceReference1.RegistExRequestBody Body) {
            this.Body = Body;
        }
    }
}
