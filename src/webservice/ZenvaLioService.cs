/*
 * Wraps a SOAP web service as a typed client. Each public method packs its arguments into an
 * object array, passes it with an operation name to the SoapHttpClientProtocol base, and casts
 * element 0 of the returned array to its result type. Every operation comes as a blocking call
 * plus a Begin/End pair, where End must receive the IAsyncResult its matching Begin returned.
 * Document/literal operations use the XmlType classes, while RPC operations use the SoapType
 * classes in the encodedTypes namespace. The endpoint URL is fixed once in the constructor.
 */
namespace ZenvaLio.webservice
{
	using System.Diagnostics;
	using System.Xml.Serialization;
	using System;
	using System.Web.Services.Protocols;
	using System.Web.Services;
	using System.ComponentModel;
	
	
	/// <summary>
	/// DebuggerStepThrough makes the debugger step over these proxy methods rather than into them.
	/// DesignerCategory("code") opens the class in code view. The include attributes register types
	/// with the serializers so they can be written and read even where no method signature names
	/// them.
	/// </summary>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ZenvaLioServiceSoap", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Response1))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Request1))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Ad))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Request))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(License))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Response))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(Interval))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(AdRunTime))]
    public class ZenvaLioService : System.Web.Services.Protocols.SoapHttpClientProtocol 
    {
        /// <summary>
        /// Reads the endpoint from the application's configuration under a fixed key. Only a
        /// missing key (null) selects the built-in fallback address; any value found is used as it
        /// stands.
        /// </summary>
        public ZenvaLioService() {
            string urlSetting = System.Configuration.ConfigurationSettings.AppSettings["zenvalio.webservice.ZenvaLioService"];
            if ((urlSetting != null)) {
                this.Url = (urlSetting + "");
            }
            else {
                this.Url = "http://licensing.vendor.example/License/BBService.asmx";
            }
        }
        
        /// <summary>
        /// Document/literal with wrapped parameters: the arguments travel as child elements of one
        /// element named after the operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.vendor.example/zenvalio/zenvaliows/test_Login", RequestNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", ResponseNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int test_Login(string MessUserName, int MessTypeID) {
            // Invoke blocks until the reply arrives and maps the array to parameters by position,
            // so the array order must match the signature. A server fault surfaces as an
            // exception, not as a result.
            object[] results = this.Invoke("test_Login", new object[] {
                        MessUserName,
                        MessTypeID});
            // Unboxes the single returned value as the int result.
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Starts the same call without blocking. The callback runs when the reply arrives, and
        /// asyncState comes back through the IAsyncResult.
        /// </summary>
        public System.IAsyncResult Begintest_Login(string MessUserName, int MessTypeID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("test_Login", new object[] {
                        MessUserName,
                        MessTypeID}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits if the call is still running and rethrows any error the call raised
        /// before the result is unboxed.
        /// </summary>
        public int Endtest_Login(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.vendor.example/zenvalio/zenvaliows/test_Update", RequestNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", ResponseNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int test_Update(string MessUserName, int MessTypeID, int NextSessionID) {
            // NextSessionID is the third argument, so it must stay third in the array, matching
            // its place in the signature.
            object[] results = this.Invoke("test_Update", new object[] {
                        MessUserName,
                        MessTypeID,
                        NextSessionID});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult Begintest_Update(string MessUserName, int MessTypeID, int NextSessionID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("test_Update", new object[] {
                        MessUserName,
                        MessTypeID,
                        NextSessionID}, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs with Begintest_Update; pass it the IAsyncResult that call returned.
        /// </summary>
        public int Endtest_Update(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Same wrapped literal style, but the reply carries a string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.vendor.example/zenvalio/zenvaliows/test_NewVersion", RequestNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", ResponseNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string test_NewVersion(string ClientVersion, int OS) {
            object[] results = this.Invoke("test_NewVersion", new object[] {
                        ClientVersion,
                        OS});
            // Casting a null result to string yields null rather than throwing, so callers must
            // allow for a null answer.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult Begintest_NewVersion(string ClientVersion, int OS, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("test_NewVersion", new object[] {
                        ClientVersion,
                        OS}, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs with Begintest_NewVersion; a null reply comes back as null here too.
        /// </summary>
        public string Endtest_NewVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// RPC style with SOAP encoding. The request is serialized through the SoapType classes in
        /// the encodedTypes namespace, which is why LoginRequest and LoginResponse derive from
        /// Request and Response rather than from Request1 and Response1.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://ws.vendor.example/zenvalio/zenvaliows/Login", RequestNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", ResponseNamespace="http://ws.vendor.example/zenvalio/zenvaliows/")]
        public LoginResponse Login(LoginRequest request) {
            object[] results = this.Invoke("Login", new object[] {
                        request});
            // The cast gives the typed response with its licences, ads, settings and update fields
            // filled from the reply.
            return ((LoginResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginLogin(LoginRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Login", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs with BeginLogin; pass the IAsyncResult that call returned.
        /// </summary>
        public LoginResponse EndLogin(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LoginResponse)(results[0]));
        }
        
        /// <summary>
        /// RPC-encoded like Login; the request carries call counts and the ads played.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://ws.vendor.example/zenvalio/zenvaliows/Update", RequestNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", ResponseNamespace="http://ws.vendor.example/zenvalio/zenvaliows/")]
        public UpdateResponse Update(UpdateRequest request) {
            object[] results = this.Invoke("Update", new object[] {
                        request});
            // Cast to UpdateResponse, whose only extra field beyond the base Response is Licenses.
            return ((UpdateResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdate(UpdateRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Update", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs with BeginUpdate; pass the IAsyncResult that call returned.
        /// </summary>
        public UpdateResponse EndUpdate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UpdateResponse)(results[0]));
        }
        
        /// <summary>
        /// GetAD uses the literal family: ADRequest and ADResponse derive from Request1 and
        /// Response1, not from the encoded Request and Response.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ws.vendor.example/zenvalio/zenvaliows/GetAD", RequestNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", ResponseNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ADResponse GetAD(ADRequest request) {
            object[] results = this.Invoke("GetAD", new object[] {
                        request});
            // The returned ADResponse holds its byte payload already decoded from Base64 by the
            // serializer.
            return ((ADResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginGetAD(ADRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAD", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs with BeginGetAD; pass the IAsyncResult that call returned.
        /// </summary>
        public ADResponse EndGetAD(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ADResponse)(results[0]));
        }
        
        /// <summary>
        /// RPC-encoded version check; the request and response types are registered through the
        /// SoapInclude lists on Request and Response.
        /// </summary>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://ws.vendor.example/zenvalio/zenvaliows/CheckForNewVersion", RequestNamespace="http://ws.vendor.example/zenvalio/zenvaliows/", ResponseNamespace="http://ws.vendor.example/zenvalio/zenvaliows/")]
        public CheckForNewVersionResponse CheckForNewVersion(CheckForNewVersionRequest request) {
            object[] results = this.Invoke("CheckForNewVersion", new object[] {
                        request});
            // The result's Update field holds the update details returned by the service.
            return ((CheckForNewVersionResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginCheckForNewVersion(CheckForNewVersionRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CheckForNewVersion", new object[] {
                        request}, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs with BeginCheckForNewVersion; pass the IAsyncResult that call returned.
        /// </summary>
        public CheckForNewVersionResponse EndCheckForNewVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CheckForNewVersionResponse)(results[0]));
        }
    }

	#region Type Declarations 

    // Request
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Request", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ADRequest))]
    public class Request1 {
        /// <summary>
        /// Request1 is written to XML as type Request in the literal namespace. Its C# name must
        /// differ from the encoded Request class below, which carries the same XML type name in
        /// another namespace.
        /// </summary>
        public int SessionKey;
    }
    
    // ADRequest
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.vendor.example/zenvalio/zenvaliows/")]
    public class ADRequest : Request1 {
        /// <summary>
        /// ADRequest inherits SessionKey, so a serialized ADRequest carries both SessionKey and ID.
        /// The XmlInclude on Request1 lets it appear where the base type is declared.
        /// </summary>
        public int ID;
    }
    
    // Response
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Response", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ADResponse))]
    public class Response1 {
        /// <summary>
        /// Response1 maps to XML type Response in the literal namespace, the counterpart of
        /// Request1. ADResponse extends it through the XmlInclude above.
        /// </summary>
        public int NextSessionKey;
        public int Status;
        public string Message;
    }
    
    // ADResponse
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ws.vendor.example/zenvalio/zenvaliows/")]
    public class ADResponse : Response1 {
        
        /// <summary>
        /// The base64Binary data type makes the serializer write the byte array as Base64 text and
        /// decode it back to bytes on read.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] Data;
    }
    

    // Request
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="Request", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(LoginRequest))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(UpdateRequest))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CheckForNewVersionRequest))]
    public class Request {
        /// <summary>
        /// Base of the encoded request types; every derived request inherits SessionKey. The
        /// SoapInclude list must name each subclass the RPC calls send.
        /// </summary>
        public int SessionKey;
    }
    
    // LoginRequest
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="LoginRequest", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class LoginRequest : Request {
        /// <summary>
        /// Besides SessionKey, a login sends these fields. The ClientVersion and OS pair also
        /// appears in CheckForNewVersionRequest and in test_NewVersion.
        /// </summary>
        public int MessengerType;
        public string UserAccount;
        public string LicenseKey;
        public string ClientVersion;
        public int OS;
    }
    
    // Update
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="Update", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class Update {
        /// <summary>
        /// Update is a plain value holder shared by LoginResponse and CheckForNewVersionResponse;
        /// nothing here interprets UpdateType.
        /// </summary>
        public string Version;
        public int UpdateType;
        public string URL;
        public string Message;
    }
    
    // Settings
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="Settings", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class Settings {
        /// <summary>
        /// An int setting sent back in LoginResponse; its unit is not fixed by anything in these
        /// types.
        /// </summary>
        public int SessionValidationTime;
    }
    
    // Interval
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="Interval", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class Interval {
        /// <summary>
        /// Start and end times travel as plain strings; nothing here parses or checks them, so
        /// their format is whatever the service sends.
        /// </summary>
        public string StartTime;
        public string EndTime;
        public int Priority;
    }
    
    // IntervalCollection
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="IntervalCollection", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class IntervalCollection {
        /// <summary>
        /// Count travels as its own field beside Items, and nothing here ties it to Items.Length,
        /// so code reading a reply should not assume they agree.
        /// </summary>
        public int Count;
        public Interval[] Items;
    }
    
    // Ad
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="Ad", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class Ad {
        /// <summary>
        /// An ad entry as sent in LoginResponse.Ads, with its own Interval list.
        /// </summary>
        public int ID;
        public string URL;
        
        /// <summary>
        /// CheckSum is sent as Base64 text in the encoded message and arrives here as raw bytes.
        /// </summary>
        [System.Xml.Serialization.SoapElementAttribute(DataType="base64Binary")]
        public byte[] CheckSum;
        
        /// <summary>
        /// Nested collection object, so an absent element leaves it null and callers reach its
        /// items through Intervals.Items.
        /// </summary>
        public IntervalCollection Intervals;
    }
    
    // AdCollection
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="AdCollection", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class AdCollection {
        /// <summary>
        /// Same Count plus Items shape as IntervalCollection, with the same caution that Count is
        /// not checked against the array.
        /// </summary>
        public int Count;
        public Ad[] Items;
    }
    
    // License
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="License", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class License {
        /// <summary>
        /// All numeric licence fields are plain ints with no range checks here.
        /// </summary>
        public int Type;
        public int MessengerType;
        public int Status;
        public int RemainingCallsCount;
        public int IncomingCallsCount;
        public int OutgoingCallsCount;
        /// <summary>
        /// The only DateTime in these types; the serializer converts it to and from XML date-time
        /// text.
        /// </summary>
        public System.DateTime ActivatedSince;
        public int DaysTillExpiration;
    }
    
    // LicenseCollection
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="LicenseCollection", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class LicenseCollection {
        /// <summary>
        /// Returned in both LoginResponse and UpdateResponse, with the same Count and Items shape
        /// as the other collections.
        /// </summary>
        public int Count;
        public License[] Items;
    }
    
    // Response
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="Response", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(UpdateResponse))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(LoginResponse))]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CheckForNewVersionResponse))]
    public class Response {
        /// <summary>
        /// Base of the encoded responses, mirroring Response1. Every derived response inherits
        /// NextSessionKey, Status and Message.
        /// </summary>
        public int NextSessionKey;
        public int Status;
        public string Message;
    }
    
    // UpdateResponse
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="UpdateResponse", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class UpdateResponse : Response {
        /// <summary>
        /// Update replies carry only the licence list beyond the base fields.
        /// </summary>
        public LicenseCollection Licenses;
    }
    
    // CheckForNewVersionResponse
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="CheckForNewVersionResponse", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class CheckForNewVersionResponse : Response {
        /// <summary>
        /// The field shares its name with its type Update. C# still resolves Update as the type
        /// wherever a type is expected.
        /// </summary>
        public Update Update;
    }
    
    // LoginResponse
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="LoginResponse", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class LoginResponse : Response {
        /// <summary>
        /// The widest reply: licences, ads, settings, update details and a user message, on top of
        /// the base Response fields.
        /// </summary>
        public LicenseCollection Licenses;
        public AdCollection Ads;
        public Settings Settings;
        public Update Update;
        public string UserMessage;
    }
    
    // AdRunTime
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="AdRunTime", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class AdRunTime {
        /// <summary>
        /// Hour and Min are plain ints with no range check here.
        /// </summary>
        public int ID;
        public int Hour;
        public int Min;
    }
    
    // AdPlayCollection
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="AdPlayCollection", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class AdPlayCollection {
        /// <summary>
        /// Sent inside UpdateRequest.AdsPlayed; Count is set by the caller, separately from Items.
        /// </summary>
        public int Count;
        public AdRunTime[] Items;
    }
    
    // UpdateRequest
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="UpdateRequest", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class UpdateRequest : Request {
        /// <summary>
        /// Besides SessionKey, an update sends the account, call counts and the ads played.
        /// </summary>
        public int MessengerType;
        public string UserAccount;
        public int IncomingCallCount;
        public int OutgoingCallCount;
        public AdPlayCollection AdsPlayed;
    }
    
    // CheckForNewVersionRequest
    [System.Xml.Serialization.SoapTypeAttribute(TypeName="CheckForNewVersionRequest", Namespace="http://ws.vendor.example/zenvalio/zenvaliows/encodedTypes")]
    public class CheckForNewVersionRequest : Request {
        /// <summary>
        /// Same ClientVersion and OS pair as LoginRequest, sent with only the inherited SessionKey
        /// besides.
        /// </summary>
        public string ClientVersion;
        public int OS;
    }
    #endregion
}
