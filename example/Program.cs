// The engine's part: loads the plug-in, applies each SETTING=value argument and takes one payment
// of the last argument's amount in EUR; --raw prints the terminal's answer as JSON.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;
using Adyen.EcommLibrary.Model.Nexo.Message;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Plugin.AdyenCom.Local;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Arguments with an '=' are split at the first '=' into setting name and value; the amount
        /// always comes from the last argument, so --raw goes before it, e.g. ADYEN_POI_ID=P400-1
        /// --raw 12.50.
        /// </summary>
        public static async Task<int> Main(string[] args)
        {
            try
            {
                IEAManagement eaManagement = new EAManagement("1");
                foreach (string[] setting in args.Where(a => a.Contains('=')).Select(a => a.Split('=', 2)))
                {
                    // An unknown setting name (from Enum.Parse) or a value the settings service
                    // refuses throws ArgumentException, ending the run with code 1 before any
                    // payment.
                    eaManagement.SettingsService.SetValue(Enum.Parse<SettingType>(setting[0]), setting[1]);
                }
                // ServiceID is the local time of day to the millisecond, e.g. 14:03:27.125 gives
                // 140327125.
                var request = new SaleToPOIRequest
                {
                    MessageHeader = new MessageHeader { ServiceID = DateTime.Now.ToString("HHmmssfff") },
                    PaymentRequest = new PaymentRequest { Currency = "EUR", RequestedAmount = decimal.Parse(args.Last(), CultureInfo.InvariantCulture) }
                };
                IEFT eft = eaManagement.GetEFT();
                if (args.Contains("--raw"))
                {
                    Console.WriteLine(await eft.ProcessTransactionRawAsync(request));
                }
                else
                {
                    SaleToPOIResponse response = await eft.ProcessTransactionAsync(request);
                    // Prints, for example, Success 12.50.
                    Console.WriteLine(response.PaymentResponse.Result + " " + response.PaymentResponse.AuthorizedAmount.ToString(CultureInfo.InvariantCulture));
                }
                return 0;
            }
            catch (Exception e) when (e is EAException || e is ArgumentException)
            {
                // Any other exception, such as a FormatException for an amount that is not a
                // number, is not caught here.
                Console.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
