// Web service client for Services/LoaderService.asmx (SOAP 1.1), in the form wsdl.exe generates.
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Cybelor.PriroDor.Mobile.Shell.Loader {

    [WebServiceBinding(Name = "LoaderServiceSoap", Namespace = "http://tempuri.org/")]
    [DesignerCategory("code")]
    public partial class LoaderService : SoapHttpClientProtocol {

        [SoapDocumentMethod("http://tempuri.org/UpdatePassword", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string UpdatePassword() {
            object[] results = this.Invoke("UpdatePassword", new object[0]);
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/CheckVersion", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool CheckVersion(string version) {
            object[] results = this.Invoke("CheckVersion", new object[] {
                        version});
            return ((bool)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetFile", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DownloadFile GetFile(string fileName) {
            object[] results = this.Invoke("GetFile", new object[] {
                        fileName});
            return ((DownloadFile)(results[0]));
        }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public partial class DownloadFile {

        public string FileName { get; set; }

        [XmlElement(DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }
}
