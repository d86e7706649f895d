using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;

namespace BackEnd.Tests
{
    /// <summary>
    /// SOAP 1.1 calls to the started service (scripts/start.sh), as its users make them.
    /// </summary>
    public static class Soap
    {
        public static readonly string BaseUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("HTTP_PORT") ?? "8088") + "/";

        /// <summary>
        /// Calls WebMethod method of the .asmx page with the named arguments, in order; returns the response body.
        /// An argument whose value is null is left out of the call, as a caller that omits it.
        /// </summary>
        public static string Call(string asmx, string method, params object[] nameValuePairs)
        {
            StringBuilder args = new StringBuilder();
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                if (nameValuePairs[i + 1] == null)
                {
                    continue;
                }
                args.AppendFormat("<{0}>{1}</{0}>", nameValuePairs[i], SecurityElement.Escape(Convert.ToString(nameValuePairs[i + 1])));
            }
            string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                + "<soap:Body><" + method + " xmlns=\"http://tempuri.org/\">" + args + "</" + method + "></soap:Body></soap:Envelope>";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(BaseUrl + asmx);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"http://tempuri.org/" + method + "\"");
            request.Timeout = 120000;
            byte[] data = Encoding.UTF8.GetBytes(body);
            using (Stream s = request.GetRequestStream())
            {
                s.Write(data, 0, data.Length);
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                using (StreamReader reader = new StreamReader(e.Response.GetResponseStream()))
                {
                    throw new InvalidOperationException(method + " failed: " + reader.ReadToEnd());
                }
            }
        }
    }
}
