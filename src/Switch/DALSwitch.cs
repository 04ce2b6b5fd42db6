/*
 * Abstract base for a data-access layer: it keeps an Adyen Client for subclasses and declares the
 * same operations as IDAL, without implementing that interface, plus OnLogReceived to take log
 * messages.
 */
using System;
using System.Threading.Tasks;
using Adyen.EcommLibrary;
using Adyen.EcommLibrary.Model.Nexo;
using MelveDex.Engine.Core;

namespace MelveDex.Engine.Plugin.AdyenCom.Switch
{
    public abstract class DALSwitch
    {
        protected Client client;

        public abstract void InitializeConnection(ISettingsService settingsService);
        public abstract Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData);
        public abstract Task<String> ProcessTransactionRawAsync(SaleToPOIRequest requestData);
        public abstract void OnLogReceived(string message);
        public abstract bool ValidateSettingsAsync(ISettingsService settingsService);
    }
}
