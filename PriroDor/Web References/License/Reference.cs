// Web service client for OpenServices/LicenseService.asmx (SOAP 1.1), in the form wsdl.exe generates.
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Cybelor.PriroDor.Mobile.Shell.License {

    [WebServiceBinding(Name = "LicenseServiceSoap", Namespace = "http://tempuri.org/")]
    [DesignerCategory("code")]
    public partial class LicenseService : SoapHttpClientProtocol {

        [SoapDocumentMethod("http://tempuri.org/VerifyDeviceAndCode", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string VerifyDeviceAndCode(string deviceID, string code) {
            object[] results = this.Invoke("VerifyDeviceAndCode", new object[] {
                        deviceID,
                        code});
            return ((string)(results[0]));
        }
    }
}
