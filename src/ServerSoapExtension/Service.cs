using System.Web.Services;
namespace ServerSoapExtension
{
    /// <summary>
    /// The web service that takes on myextension: Echo's request and response are logged and the
    /// response is sent compressed.
    /// </summary>
    public class Service : WebService
    {
        [WebMethod]
        [myextensionattribute]
        public string Echo(string text)
        {
            return text;
        }
    }
}
