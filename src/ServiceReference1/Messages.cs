namespace WeChatProc.ServiceReference1 {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegistExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegistExResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.RegistExResponseBody Body;
        
        public RegistExResponse() {
        }
        
        public RegistExResponse(WeChatProc.ServiceReference1.RegistExResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RegistExResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string RegistExResult;
        
        public RegistExResponseBody() {
        }
        
        public RegistExResponseBody(string RegistExResult) {
            this.RegistExResult = RegistExResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class LogOutRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LogOut", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.LogOutRequestBody Body;
        
        public LogOutRequest() {
        }
        
        public LogOutRequest(WeChatProc.ServiceReference1.LogOutRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class LogOutRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _softwareSerialNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _key;
        
        public LogOutRequestBody() {
        }
        
        public LogOutRequestBody(string _softwareSerialNo, string _key) {
            this._softwareSerialNo = _softwareSerialNo;
            this._key = _key;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class LogOutResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="LogOutResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.LogOutResponseBody Body;
        
        public LogOutResponse() {
        }
        
        public LogOutResponse(WeChatProc.ServiceReference1.LogOutResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class LogOutResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string LogOutResult;
        
        public LogOutResponseBody() {
        }
        
        public LogOutResponseBody(string LogOutResult) {
            this.LogOutResult = LogOutResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegistDetailInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegistDetailInfo", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.RegistDetailInfoRequestBody Body;
        
        public RegistDetailInfoRequest() {
        }
        
        public RegistDetailInfoRequest(WeChatProc.ServiceReference1.RegistDetailInfoRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RegistDetailInfoRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _eName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _linkName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _phoneNum;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string _mobile;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string _email;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string _fax;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string _address;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string _postcode;
        
        public RegistDetailInfoRequestBody() {
        }
        
        public RegistDetailInfoRequestBody(string _eName, string _linkName, string _phoneNum, string _mobile, string _email, string _fax, string _address, string _postcode) {
            this._eName = _eName;
            this._linkName = _linkName;
            this._phoneNum = _phoneNum;
            this._mobile = _mobile;
            this._email = _email;
            this._fax = _fax;
            this._address = _address;
            this._postcode = _postcode;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegistDetailInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegistDetailInfoResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.RegistDetailInfoResponseBody Body;
        
        public RegistDetailInfoResponse() {
        }
        
        public RegistDetailInfoResponse(WeChatProc.ServiceReference1.RegistDetailInfoResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class RegistDetailInfoResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string RegistDetailInfoResult;
        
        public RegistDetailInfoResponseBody() {
        }
        
        public RegistDetailInfoResponseBody(string RegistDetailInfoResult) {
            this.RegistDetailInfoResult = RegistDetailInfoResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEachFeeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEachFee", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.GetEachFeeRequestBody Body;
        
        public GetEachFeeRequest() {
        }
        
        public GetEachFeeRequest(WeChatProc.ServiceReference1.GetEachFeeRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetEachFeeRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _softwareSerialNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _key;
        
        public GetEachFeeRequestBody() {
        }
        
        public GetEachFeeRequestBody(string _softwareSerialNo, string _key) {
            this._softwareSerialNo = _softwareSerialNo;
            this._key = _key;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetEachFeeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetEachFeeResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.GetEachFeeResponseBody Body;
        
        public GetEachFeeResponse() {
        }
        
        public GetEachFeeResponse(WeChatProc.ServiceReference1.GetEachFeeResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class GetEachFeeResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public double GetEachFeeResult;
        
        public GetEachFeeResponseBody() {
        }
        
        public GetEachFeeResponseBody(double GetEachFeeResult) {
            this.GetEachFeeResult = GetEachFeeResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ChargeUpRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ChargeUp", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.ChargeUpRequestBody Body;
        
        public ChargeUpRequest() {
        }
        
        public ChargeUpRequest(WeChatProc.ServiceReference1.ChargeUpRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ChargeUpRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string softwareSerialNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string key;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string cardNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string cardPass;
        
        public ChargeUpRequestBody() {
        }
        
        public ChargeUpRequestBody(string softwareSerialNo, string key, string cardNo, string cardPass) {
            this.softwareSerialNo = softwareSerialNo;
            this.key = key;
            this.cardNo = cardNo;
            this.cardPass = cardPass;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ChargeUpResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ChargeUpResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.ChargeUpResponseBody Body;
        
        public ChargeUpResponse() {
        }
        
        public ChargeUpResponse(WeChatProc.ServiceReference1.ChargeUpResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class ChargeUpResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ChargeUpResult;
        
        public ChargeUpResponseBody() {
        }
        
        public ChargeUpResponseBody(string ChargeUpResult) {
            this.ChargeUpResult = ChargeUpResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMSRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMS", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMSRequestBody Body;
        
        public SendSMSRequest() {
        }
        
        public SendSMSRequest(WeChatProc.ServiceReference1.SendSMSRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMSRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _sendTime;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _mobiles;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _smsContent;
        
        public SendSMSRequestBody() {
        }
        
        public SendSMSRequestBody(string _sendTime, string _mobiles, string _smsContent) {
            this._sendTime = _sendTime;
            this._mobiles = _mobiles;
            this._smsContent = _smsContent;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMSResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMSResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMSResponseBody Body;
        
        public SendSMSResponse() {
        }
        
        public SendSMSResponse(WeChatProc.ServiceReference1.SendSMSResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMSResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SendSMSResult;
        
        public SendSMSResponseBody() {
        }
        
        public SendSMSResponseBody(string SendSMSResult) {
            this.SendSMSResult = SendSMSResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMS_CYRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMS_CY", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMS_CYRequestBody Body;
        
        public SendSMS_CYRequest() {
        }
        
        public SendSMS_CYRequest(WeChatProc.ServiceReference1.SendSMS_CYRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMS_CYRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _sendTime;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _mobiles;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _smsContent;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string _loginName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string _loginCode;
        
        public SendSMS_CYRequestBody() {
        }
        
        public SendSMS_CYRequestBody(string _sendTime, string _mobiles, string _smsContent, string _loginName, string _loginCode) {
            this._sendTime = _sendTime;
            this._mobiles = _mobiles;
            this._smsContent = _smsContent;
            this._loginName = _loginName;
            this._loginCode = _loginCode;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMS_CYResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMS_CYResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMS_CYResponseBody Body;
        
        public SendSMS_CYResponse() {
        }
        
        public SendSMS_CYResponse(WeChatProc.ServiceReference1.SendSMS_CYResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMS_CYResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SendSMS_CYResult;
        
        public SendSMS_CYResponseBody() {
        }
        
        public SendSMS_CYResponseBody(string SendSMS_CYResult) {
            this.SendSMS_CYResult = SendSMS_CYResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMSByKeyRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMSByKey", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMSByKeyRequestBody Body;
        
        public SendSMSByKeyRequest() {
        }
        
        public SendSMSByKeyRequest(WeChatProc.ServiceReference1.SendSMSByKeyRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMSByKeyRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _softwareSerialNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _key;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _sendTime;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string _mobiles;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string _smsContent;
        
        public SendSMSByKeyRequestBody() {
        }
        
        public SendSMSByKeyRequestBody(string _softwareSerialNo, string _key, string _sendTime, string _mobiles, string _smsContent) {
            this._softwareSerialNo = _softwareSerialNo;
            this._key = _key;
            this._sendTime = _sendTime;
            this._mobiles = _mobiles;
            this._smsContent = _smsContent;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMSByKeyResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMSByKeyResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMSByKeyResponseBody Body;
        
        public SendSMSByKeyResponse() {
        }
        
        public SendSMSByKeyResponse(WeChatProc.ServiceReference1.SendSMSByKeyResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMSByKeyResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SendSMSByKeyResult;
        
        public SendSMSByKeyResponseBody() {
        }
        
        public SendSMSByKeyResponseBody(string SendSMSByKeyResult) {
            this.SendSMSByKeyResult = SendSMSByKeyResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SerialPwdUpdRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SerialPwdUpd", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SerialPwdUpdRequestBody Body;
        
        public SerialPwdUpdRequest() {
        }
        
        public SerialPwdUpdRequest(WeChatProc.ServiceReference1.SerialPwdUpdRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SerialPwdUpdRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string softwareSerialNo;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string key;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string serialPwd;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string serialPwdNew;
        
        public SerialPwdUpdRequestBody() {
        }
        
        public SerialPwdUpdRequestBody(string softwareSerialNo, string key, string serialPwd, string serialPwdNew) {
            this.softwareSerialNo = softwareSerialNo;
            this.key = key;
            this.serialPwd = serialPwd;
            this.serialPwdNew = serialPwdNew;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SerialPwdUpdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SerialPwdUpdResponse", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SerialPwdUpdResponseBody Body;
        
        public SerialPwdUpdResponse() {
        }
        
        public SerialPwdUpdResponse(WeChatProc.ServiceReference1.SerialPwdUpdResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SerialPwdUpdResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SerialPwdUpdResult;
        
        public SerialPwdUpdResponseBody() {
        }
        
        public SerialPwdUpdResponseBody(string SerialPwdUpdResult) {
            this.SerialPwdUpdResult = SerialPwdUpdResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMS_V1Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMS_V1", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMS_V1RequestBody Body;
        
        public SendSMS_V1Request() {
        }
        
        public SendSMS_V1Request(WeChatProc.ServiceReference1.SendSMS_V1RequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMS_V1RequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _sendTime;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string _mobiles;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _smsContent;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ActionCode;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string IP;
        
        public SendSMS_V1RequestBody() {
        }
        
        public SendSMS_V1RequestBody(string _sendTime, string _mobiles, string _smsContent, string ActionCode, string IP) {
            this._sendTime = _sendTime;
            this._mobiles = _mobiles;
            this._smsContent = _smsContent;
            this.ActionCode = ActionCode;
            this.IP = IP;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMS_V1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMS_V1Response", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMS_V1ResponseBody Body;
        
        public SendSMS_V1Response() {
        }
        
        public SendSMS_V1Response(WeChatProc.ServiceReference1.SendSMS_V1ResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMS_V1ResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SendSMS_V1Result;
        
        public SendSMS_V1ResponseBody() {
        }
        
        public SendSMS_V1ResponseBody(string SendSMS_V1Result) {
            this.SendSMS_V1Result = SendSMS_V1Result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMSByKey_V1Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMSByKey_V1", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMSByKey_V1RequestBody Body;
        
        public SendSMSByKey_V1Request() {
        }
        
        public SendSMSByKey_V1Request(WeChatProc.ServiceReference1.SendSMSByKey_V1RequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class SendSMSByKey_V1Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SendSMSByKey_V1Response", Namespace="http://tempuri.org/", Order=0)]
        public WeChatProc.ServiceReference1.SendSMSByKey_V1ResponseBody Body;
        
        public SendSMSByKey_V1Response() {
        }
        
        public SendSMSByKey_V1Response(WeChatProc.ServiceReference1.SendSMSByKey_V1ResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public partial class SendSMSByKey_V1ResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SendSMSByKey_V1Result;
        
        public SendSMSByKey_V1ResponseBody() {
        }
        
        public SendSMSByKey_V1ResponseBody(string SendSMSByKey_V1Result) {
            this.SendSMSByKey_V1Result = SendSMSByKey_V1Result;
        }
    }
}
