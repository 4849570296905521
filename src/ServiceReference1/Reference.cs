namespace WeChatProc.ServiceReference1 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://tempuri.org/")]
    public class SendSMSByKey_V1RequestBody {
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ActionCode;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string IP;
        
        public SendSMSByKey_V1RequestBody() {
        }
        
        public SendSMSByKey_V1RequestBody(string _softwareSerialNo, string _key, string _sendTime, string _mobiles, string _smsContent, string ActionCode, string IP) {
            this._softwareSerialNo = _softwareSerialNo;
            this._key = _key;
            this._sendTime = _sendTime;
            this._mobiles = _mobiles;
            this._smsContent = _smsContent;
            this.ActionCode = ActionCode;
            this.IP = IP;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.ServiceSmsSoap")]
    public interface ServiceSmsSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RegistEx", ReplyAction="*")]
        WeChatProc.ServiceReference1.RegistExResponse RegistEx(WeChatProc.ServiceReference1.RegistExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LogOut", ReplyAction="*")]
        WeChatProc.ServiceReference1.LogOutResponse LogOut(WeChatProc.ServiceReference1.LogOutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/RegistDetailInfo", ReplyAction="*")]
        WeChatProc.ServiceReference1.RegistDetailInfoResponse RegistDetailInfo(WeChatProc.ServiceReference1.RegistDetailInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetEachFee", ReplyAction="*")]
        WeChatProc.ServiceReference1.GetEachFeeResponse GetEachFee(WeChatProc.ServiceReference1.GetEachFeeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ChargeUp", ReplyAction="*")]
        WeChatProc.ServiceReference1.ChargeUpResponse ChargeUp(WeChatProc.ServiceReference1.ChargeUpRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendSMS", ReplyAction="*")]
        WeChatProc.ServiceReference1.SendSMSResponse SendSMS(WeChatProc.ServiceReference1.SendSMSRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendSMS_CY", ReplyAction="*")]
        WeChatProc.ServiceReference1.SendSMS_CYResponse SendSMS_CY(WeChatProc.ServiceReference1.SendSMS_CYRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendSMSByKey", ReplyAction="*")]
        WeChatProc.ServiceReference1.SendSMSByKeyResponse SendSMSByKey(WeChatProc.ServiceReference1.SendSMSByKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/getBalanceGet", ReplyAction="*")]
        double getBalanceGet();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SerialPwdUpd", ReplyAction="*")]
        WeChatProc.ServiceReference1.SerialPwdUpdResponse SerialPwdUpd(WeChatProc.ServiceReference1.SerialPwdUpdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendSMS_V1", ReplyAction="*")]
        WeChatProc.ServiceReference1.SendSMS_V1Response SendSMS_V1(WeChatProc.ServiceReference1.SendSMS_V1Request request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SendSMSByKey_V1", ReplyAction="*")]
        WeChatProc.ServiceReference1.SendSMSByKey_V1Response SendSMSByKey_V1(WeChatProc.ServiceReference1.SendSMSByKey_V1Request request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ServiceSmsSoapClient : System.ServiceModel.ClientBase<WeChatProc.ServiceReference1.ServiceSmsSoap>, WeChatProc.ServiceReference1.ServiceSmsSoap {
        
        public ServiceSmsSoapClient() {
        }
        
        public ServiceSmsSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServiceSmsSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceSmsSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServiceSmsSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.RegistExResponse WeChatProc.ServiceReference1.ServiceSmsSoap.RegistEx(WeChatProc.ServiceReference1.RegistExRequest request) {
            return base.Channel.RegistEx(request);
        }
        
        public string RegistEx(string _softwareSerialNo, string _key, string _serialpass) {
            WeChatProc.ServiceReference1.RegistExRequest inValue = new WeChatProc.ServiceReference1.RegistExRequest();
            inValue.Body = new WeChatProc.ServiceReference1.RegistExRequestBody();
            inValue.Body._softwareSerialNo = _softwareSerialNo;
            inValue.Body._key = _key;
            inValue.Body._serialpass = _serialpass;
            WeChatProc.ServiceReference1.RegistExResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).RegistEx(inValue);
            return retVal.Body.RegistExResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.LogOutResponse WeChatProc.ServiceReference1.ServiceSmsSoap.LogOut(WeChatProc.ServiceReference1.LogOutRequest request) {
            return base.Channel.LogOut(request);
        }
        
        public string LogOut(string _softwareSerialNo, string _key) {
            WeChatProc.ServiceReference1.LogOutRequest inValue = new WeChatProc.ServiceReference1.LogOutRequest();
            inValue.Body = new WeChatProc.ServiceReference1.LogOutRequestBody();
            inValue.Body._softwareSerialNo = _softwareSerialNo;
            inValue.Body._key = _key;
            WeChatProc.ServiceReference1.LogOutResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).LogOut(inValue);
            return retVal.Body.LogOutResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.RegistDetailInfoResponse WeChatProc.ServiceReference1.ServiceSmsSoap.RegistDetailInfo(WeChatProc.ServiceReference1.RegistDetailInfoRequest request) {
            return base.Channel.RegistDetailInfo(request);
        }
        
        public string RegistDetailInfo(string _eName, string _linkName, string _phoneNum, string _mobile, string _email, string _fax, string _address, string _postcode) {
            WeChatProc.ServiceReference1.RegistDetailInfoRequest inValue = new WeChatProc.ServiceReference1.RegistDetailInfoRequest();
            inValue.Body = new WeChatProc.ServiceReference1.RegistDetailInfoRequestBody();
            inValue.Body._eName = _eName;
            inValue.Body._linkName = _linkName;
            inValue.Body._phoneNum = _phoneNum;
            inValue.Body._mobile = _mobile;
            inValue.Body._email = _email;
            inValue.Body._fax = _fax;
            inValue.Body._address = _address;
            inValue.Body._postcode = _postcode;
            WeChatProc.ServiceReference1.RegistDetailInfoResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).RegistDetailInfo(inValue);
            return retVal.Body.RegistDetailInfoResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.GetEachFeeResponse WeChatProc.ServiceReference1.ServiceSmsSoap.GetEachFee(WeChatProc.ServiceReference1.GetEachFeeRequest request) {
            return base.Channel.GetEachFee(request);
        }
        
        public double GetEachFee(string _softwareSerialNo, string _key) {
            WeChatProc.ServiceReference1.GetEachFeeRequest inValue = new WeChatProc.ServiceReference1.GetEachFeeRequest();
            inValue.Body = new WeChatProc.ServiceReference1.GetEachFeeRequestBody();
            inValue.Body._softwareSerialNo = _softwareSerialNo;
            inValue.Body._key = _key;
            WeChatProc.ServiceReference1.GetEachFeeResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).GetEachFee(inValue);
            return retVal.Body.GetEachFeeResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.ChargeUpResponse WeChatProc.ServiceReference1.ServiceSmsSoap.ChargeUp(WeChatProc.ServiceReference1.ChargeUpRequest request) {
            return base.Channel.ChargeUp(request);
        }
        
        public string ChargeUp(string softwareSerialNo, string key, string cardNo, string cardPass) {
            WeChatProc.ServiceReference1.ChargeUpRequest inValue = new WeChatProc.ServiceReference1.ChargeUpRequest();
            inValue.Body = new WeChatProc.ServiceReference1.ChargeUpRequestBody();
            inValue.Body.softwareSerialNo = softwareSerialNo;
            inValue.Body.key = key;
            inValue.Body.cardNo = cardNo;
            inValue.Body.cardPass = cardPass;
            WeChatProc.ServiceReference1.ChargeUpResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).ChargeUp(inValue);
            return retVal.Body.ChargeUpResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.SendSMSResponse WeChatProc.ServiceReference1.ServiceSmsSoap.SendSMS(WeChatProc.ServiceReference1.SendSMSRequest request) {
            return base.Channel.SendSMS(request);
        }
        
        public string SendSMS(string _sendTime, string _mobiles, string _smsContent) {
            WeChatProc.ServiceReference1.SendSMSRequest inValue = new WeChatProc.ServiceReference1.SendSMSRequest();
            inValue.Body = new WeChatProc.ServiceReference1.SendSMSRequestBody();
            inValue.Body._sendTime = _sendTime;
            inValue.Body._mobiles = _mobiles;
            inValue.Body._smsContent = _smsContent;
            WeChatProc.ServiceReference1.SendSMSResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).SendSMS(inValue);
            return retVal.Body.SendSMSResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.SendSMS_CYResponse WeChatProc.ServiceReference1.ServiceSmsSoap.SendSMS_CY(WeChatProc.ServiceReference1.SendSMS_CYRequest request) {
            return base.Channel.SendSMS_CY(request);
        }
        
        public string SendSMS_CY(string _sendTime, string _mobiles, string _smsContent, string _loginName, string _loginCode) {
            WeChatProc.ServiceReference1.SendSMS_CYRequest inValue = new WeChatProc.ServiceReference1.SendSMS_CYRequest();
            inValue.Body = new WeChatProc.ServiceReference1.SendSMS_CYRequestBody();
            inValue.Body._sendTime = _sendTime;
            inValue.Body._mobiles = _mobiles;
            inValue.Body._smsContent = _smsContent;
            inValue.Body._loginName = _loginName;
            inValue.Body._loginCode = _loginCode;
            WeChatProc.ServiceReference1.SendSMS_CYResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).SendSMS_CY(inValue);
            return retVal.Body.SendSMS_CYResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.SendSMSByKeyResponse WeChatProc.ServiceReference1.ServiceSmsSoap.SendSMSByKey(WeChatProc.ServiceReference1.SendSMSByKeyRequest request) {
            return base.Channel.SendSMSByKey(request);
        }
        
        public string SendSMSByKey(string _softwareSerialNo, string _key, string _sendTime, string _mobiles, string _smsContent) {
            WeChatProc.ServiceReference1.SendSMSByKeyRequest inValue = new WeChatProc.ServiceReference1.SendSMSByKeyRequest();
            inValue.Body = new WeChatProc.ServiceReference1.SendSMSByKeyRequestBody();
            inValue.Body._softwareSerialNo = _softwareSerialNo;
            inValue.Body._key = _key;
            inValue.Body._sendTime = _sendTime;
            inValue.Body._mobiles = _mobiles;
            inValue.Body._smsContent = _smsContent;
            WeChatProc.ServiceReference1.SendSMSByKeyResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).SendSMSByKey(inValue);
            return retVal.Body.SendSMSByKeyResult;
        }
        
        public double getBalanceGet() {
            return base.Channel.getBalanceGet();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.SerialPwdUpdResponse WeChatProc.ServiceReference1.ServiceSmsSoap.SerialPwdUpd(WeChatProc.ServiceReference1.SerialPwdUpdRequest request) {
            return base.Channel.SerialPwdUpd(request);
        }
        
        public string SerialPwdUpd(string softwareSerialNo, string key, string serialPwd, string serialPwdNew) {
            WeChatProc.ServiceReference1.SerialPwdUpdRequest inValue = new WeChatProc.ServiceReference1.SerialPwdUpdRequest();
            inValue.Body = new WeChatProc.ServiceReference1.SerialPwdUpdRequestBody();
            inValue.Body.softwareSerialNo = softwareSerialNo;
            inValue.Body.key = key;
            inValue.Body.serialPwd = serialPwd;
            inValue.Body.serialPwdNew = serialPwdNew;
            WeChatProc.ServiceReference1.SerialPwdUpdResponse retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).SerialPwdUpd(inValue);
            return retVal.Body.SerialPwdUpdResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.SendSMS_V1Response WeChatProc.ServiceReference1.ServiceSmsSoap.SendSMS_V1(WeChatProc.ServiceReference1.SendSMS_V1Request request) {
            return base.Channel.SendSMS_V1(request);
        }
        
        public string SendSMS_V1(string _sendTime, string _mobiles, string _smsContent, string ActionCode, string IP) {
            WeChatProc.ServiceReference1.SendSMS_V1Request inValue = new WeChatProc.ServiceReference1.SendSMS_V1Request();
            inValue.Body = new WeChatProc.ServiceReference1.SendSMS_V1RequestBody();
            inValue.Body._sendTime = _sendTime;
            inValue.Body._mobiles = _mobiles;
            inValue.Body._smsContent = _smsContent;
            inValue.Body.ActionCode = ActionCode;
            inValue.Body.IP = IP;
            WeChatProc.ServiceReference1.SendSMS_V1Response retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).SendSMS_V1(inValue);
            return retVal.Body.SendSMS_V1Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        WeChatProc.ServiceReference1.SendSMSByKey_V1Response WeChatProc.ServiceReference1.ServiceSmsSoap.SendSMSByKey_V1(WeChatProc.ServiceReference1.SendSMSByKey_V1Request request) {
            return base.Channel.SendSMSByKey_V1(request);
        }
        
        public string SendSMSByKey_V1(string _softwareSerialNo, string _key, string _sendTime, string _mobiles, string _smsContent, string ActionCode, string IP) {
            WeChatProc.ServiceReference1.SendSMSByKey_V1Request inValue = new WeChatProc.ServiceReference1.SendSMSByKey_V1Request();
            inValue.Body = new WeChatProc.ServiceReference1.SendSMSByKey_V1RequestBody();
            inValue.Body._softwareSerialNo = _softwareSerialNo;
            inValue.Body._key = _key;
            inValue.Body._sendTime = _sendTime;
            inValue.Body._mobiles = _mobiles;
            inValue.Body._smsContent = _smsContent;
            inValue.Body.ActionCode = ActionCode;
            inValue.Body.IP = IP;
            WeChatProc.ServiceReference1.SendSMSByKey_V1Response retVal = ((WeChatProc.ServiceReference1.ServiceSmsSoap)(this)).SendSMSByKey_V1(inValue);
            return retVal.Body.SendSMSByKey_V1Result;
        }
    }
}
