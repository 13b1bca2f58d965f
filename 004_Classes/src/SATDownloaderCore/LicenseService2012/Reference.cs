/*
 * Calls the license service's GetProject operation over plain HTTP with a hand-built SOAP 1.1
 * envelope and maps the reply onto CLS_ProjectInfo. AuthSoapHd travels in the SOAP header and the
 * project id in the body. The URL is read from configuration on every call.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Xml.Linq;

namespace SATDownloaderCore.LicenseService2012
{
    /// <summary>
    /// Cliente SOAP 1.1 del servicio de licencias; la dirección sale de appSettings LicenseServiceUrl.
    /// </summary>
    public class ServiceSoapClient
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";

        /// <summary>
        /// Datos de conexión del proyecto. Un SOAP Fault del servicio se lanza como excepción con su faultstring.
        /// </summary>
        public CLS_ProjectInfo GetProject(AuthSoapHd AuthSoapHd, int projectId)
        {
            var url = ConfigurationManager.AppSettings["LicenseServiceUrl"];
            if (string.IsNullOrEmpty(url))
                throw new Exception("No está configurado el servicio de licencias (LicenseServiceUrl)");
            var envelope = new XDocument(new XElement(Soap + "Envelope",
                new XElement(Soap + "Header", new XElement(Tempuri + "AuthSoapHd",
                    new XElement(Tempuri + "UserName", AuthSoapHd.UserName),
                    new XElement(Tempuri + "Password", AuthSoapHd.Password))),
                new XElement(Soap + "Body", new XElement(Tempuri + "GetProject",
                    new XElement(Tempuri + "projectId", projectId)))));
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"http://tempuri.org/GetProject\"");
            // Disposing the writer closes the request stream, which must happen before GetResponse
            // sends the request. StreamWriter writes UTF-8, matching the declared charset.
            using (var writer = new StreamWriter(request.GetRequestStream()))
                writer.Write(envelope.ToString(SaveOptions.DisableFormatting));
            XDocument answer;
            try
            {
                using (var response = request.GetResponse())
                    answer = XDocument.Load(response.GetResponseStream());
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // A SOAP 1.1 fault arrives with an HTTP error status, so GetResponse throws. Its
                // body is still read here so the fault check below can report it. Errors without
                // any response, such as a failed connection, propagate unchanged.
                using (var stream = ex.Response.GetResponseStream())
                    answer = XDocument.Load(stream);
            }
            var fault = answer.Root.Element(Soap + "Body")?.Element(Soap + "Fault");
            // faultstring has no namespace in SOAP 1.1, hence the unqualified lookup.
            if (fault != null)
                throw new Exception((string)fault.Element("faultstring"));
            // A body without GetProjectResponse makes this chain throw a NullReferenceException.
            var result = answer.Root.Element(Soap + "Body").Element(Tempuri + "GetProjectResponse").Element(Tempuri + "GetProjectResult");
            var info = new CLS_ProjectInfo();
            // Each public property is filled from the child element of the same name, so a new
            // string property reads its matching element. A missing element leaves the property
            // null.
            foreach (var property in typeof(CLS_ProjectInfo).GetProperties())
                property.SetValue(info, (string)result.Element(Tempuri + property.Name));
            return info;
        }
    }

    public class AuthSoapHd
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class CLS_ProjectInfo
    {
        public string EbookServer { get; set; }
        public string EbookUser { get; set; }
        public string EbookPassword { get; set; }
        public string EbookDatabase { get; set; }
        public string PasswordServer { get; set; }
        public string PasswordUser { get; set; }
        public string PasswordPassword { get; set; }
        public string PasswordDatabase { get; set; }
        public string ConfigurationName { get; set; }
    }
}
