/*
 * Contract that EFTSwitch drives: check the settings, set up the connection from them, then send a
 * payment and get back a parsed SaleToPOIResponse or the raw answer string.
 */
using System;
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;
using MelveDex.Engine.Core;

namespace MelveDex.Engine.Plugin.AdyenCom.Switch
{
    public interface IDAL
    {
        void InitializeConnection(ISettingsService settingsService);
        Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData);
        Task<String> ProcessTransactionRawAsync(SaleToPOIRequest requestData);
        bool ValidateSettingsAsync(ISettingsService settingsService);
    }
}
