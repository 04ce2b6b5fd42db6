// Stand-in for the Adyen library's local terminal API: sends an encrypted Nexo request to the terminal over HTTPS.
using System.IO;
using System.Net;
using System.Text.Json;
using Adyen.EcommLibrary.Model.Nexo;
using Adyen.EcommLibrary.Security;

namespace Adyen.EcommLibrary.Service
{
    public class PosPaymentLocalApi
    {
        private readonly Client client;

        public PosPaymentLocalApi(Client client)
        {
            this.client = client;
        }

        public SaleToPOIResponse TerminalApiLocal(SaleToPOIRequest request, EncryptionCredentialDetails credentials)
        {
            return JsonSerializer.Deserialize<SaleToPOIResponse>(TerminalApiLocalRaw(request, credentials));
        }

        public string TerminalApiLocalRaw(SaleToPOIRequest request, EncryptionCredentialDetails credentials)
        {
            string message = NexoCrypto.Encrypt(JsonSerializer.Serialize(request), credentials);
            client.Log("Request: " + message);

            var webRequest = (HttpWebRequest)WebRequest.Create(client.Config.Endpoint);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";
            if (client.Config.SkipCertValidation)
            {
                webRequest.ServerCertificateValidationCallback = delegate { return true; };
            }
            using (var writer = new StreamWriter(webRequest.GetRequestStream()))
            {
                writer.Write(message);
            }
            using (WebResponse response = webRequest.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string answer = reader.ReadToEnd();
                client.Log("Response: " + answer);
                return NexoCrypto.Decrypt(answer, credentials);
            }
        }
    }
}
