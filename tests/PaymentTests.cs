using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;
using Adyen.EcommLibrary.Model.Nexo.Message;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Plugin.AdyenCom.Local;
using Xunit;

namespace Tests
{
    public class PaymentTests
    {
        /// <summary>
        /// Start binds the fixed port 8443 and returns once the server is listening, so the tests
        /// can send at once.
        /// </summary>
        static PaymentTests()
        {
            Terminal.Program.Start("key1", "secret", "P400-1");
        }

        private static IEFT ConfiguredEFT(string password)
        {
            IEAManagement eaManagement = new EAManagement("1");
            eaManagement.SettingsService.SetValue(SettingType.ADYEN_KEYIDENTIFIER, "key1");
            eaManagement.SettingsService.SetValue(SettingType.ADYEN_PASSWORD, password);
            eaManagement.SettingsService.SetValue(SettingType.ADYEN_POI_ID, "P400-1");
            eaManagement.SettingsService.SetValue(SettingType.ADYEN_SALEID, "Till-7");
            return eaManagement.GetEFT();
        }

        private static SaleToPOIRequest Payment()
        {
            return new SaleToPOIRequest
            {
                MessageHeader = new MessageHeader { ServiceID = "1" },
                PaymentRequest = new PaymentRequest { Currency = "EUR", RequestedAmount = 12.50m }
            };
        }

        [Fact]
        public async Task PaymentIsAuthorisedForTheConfiguredSaleAndTerminal()
        {
            SaleToPOIResponse response = await ConfiguredEFT("secret").ProcessTransactionAsync(Payment());

            Assert.Equal("Success", response.PaymentResponse.Result);
            Assert.Equal(12.50m, response.PaymentResponse.AuthorizedAmount);
            Assert.Equal("Till-7", response.MessageHeader.SaleID);
            Assert.Equal("P400-1", response.MessageHeader.POIID);
        }

        [Fact]
        public async Task RawPaymentReturnsTheAnswerAsJson()
        {
            string answer = await ConfiguredEFT("secret").ProcessTransactionRawAsync(Payment());

            Assert.Equal("Success", JsonSerializer.Deserialize<SaleToPOIResponse>(answer).PaymentResponse.Result);
        }

        [Fact]
        public async Task UnconfiguredPluginIsAnUnsupportedConfiguration()
        {
            IEFT eft = new EAManagement("1").GetEFT();

            EAException e = await Assert.ThrowsAsync<EAException>(() => eft.ProcessTransactionAsync(Payment()));
            Assert.Equal(EAException.EAErrorCode.UnsupportedConfiguration, e.ErrorCode);
        }

        [Fact]
        public async Task TerminalRefusingAWrongPasswordIsAnUnexpectedError()
        {
            IEFT eft = ConfiguredEFT("wrong");

            EAException e = await Assert.ThrowsAsync<EAException>(() => eft.ProcessTransactionAsync(Payment()));
            Assert.Equal(EAException.EAErrorCode.UnexpectedError, e.ErrorCode);
        }

        [Fact]
        public async Task TrafficLogHoldsNoKeyIdentifier()
        {
            // Console.Out is process-wide; it is restored in finally so that a failed payment does
            // not leave later output captured.
            TextWriter standardOutput = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                await ConfiguredEFT("secret").ProcessTransactionAsync(Payment());
            }
            finally
            {
                Console.SetOut(standardOutput);
            }

            Assert.Contains("SecurityTrailer", log.ToString());
            // NexoCrypto.Encrypt puts KeyIdentifier in the SecurityTrailer, so the logged traffic
            // must show the trailer without that value.
            Assert.DoesNotContain("key1", log.ToString());
        }
    }
}
