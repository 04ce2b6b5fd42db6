// Stand-in for the Adyen payment terminal (a device): answers encrypted Nexo payments over HTTPS
// on 127.0.0.1:8443/nexo/. Arguments: key identifier, password, POI ID.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Adyen.EcommLibrary.Model.Nexo;
using Adyen.EcommLibrary.Model.Nexo.Message;
using Adyen.EcommLibrary.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Terminal
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            WebApplication terminal = Start(args[0], args[1], args[2]);
            Console.WriteLine("Terminal " + args[2] + " listening on https://127.0.0.1:8443/nexo/");
            terminal.WaitForShutdown();
        }

        public static WebApplication Start(string keyIdentifier, string password, string poiId)
        {
            var credentials = new EncryptionCredentialDetails { AdyenCryptoVersion = 1, KeyIdentifier = keyIdentifier, Password = password, KeyVersion = 1 };
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, 8443, listen => listen.UseHttps(CreateCertificate())));
            WebApplication terminal = builder.Build();
            terminal.MapPost("/nexo/", async (HttpContext context) =>
            {
                SaleToPOIRequest request;
                try
                {
                    string message = await new StreamReader(context.Request.Body).ReadToEndAsync();
                    request = JsonSerializer.Deserialize<SaleToPOIRequest>(NexoCrypto.Decrypt(message, credentials));
                }
                catch (Exception e)
                {
                    Console.WriteLine("Refused a message: " + e.Message);
                    return Results.Unauthorized();
                }
                // A real terminal waits for a card and can decline; this stub approves the full
                // amount whenever the POI ID matches and otherwise answers Failure with 0.
                bool ownTerminal = request.MessageHeader.POIID == poiId;
                var response = new SaleToPOIResponse
                {
                    MessageHeader = request.MessageHeader,
                    PaymentResponse = new PaymentResponse
                    {
                        Result = ownTerminal ? "Success" : "Failure",
                        AuthorizedAmount = ownTerminal ? request.PaymentRequest.RequestedAmount : 0
                    }
                };
                return Results.Text(NexoCrypto.Encrypt(JsonSerializer.Serialize(response), credentials), "application/json");
            });
            terminal.Start();
            return terminal;
        }

        private static X509Certificate2 CreateCertificate()
        {
            // An Adyen terminal presents a certificate issued under Adyen's root; this stub makes
            // a new self-signed one at each start.
            var request = new CertificateRequest("CN=127.0.0.1", ECDsa.Create(), HashAlgorithmName.SHA256);
            return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        }
    }
}
