/*
 * Sends payments through the data-access layer of the EAManagementSwitch it belongs to. Both entry
 * points first run PrepareTransaction, which re-runs InitializeConnection whenever
 * ValidateSettingsAsync returns false and then stamps the configured sale and POI IDs on the
 * request header.
 */
using System;
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;

namespace MelveDex.Engine.Plugin.AdyenCom.Switch
{
    public abstract class EFTSwitch : IEFT
    {
        private readonly EAManagementSwitch eaManagement;

        protected EFTSwitch(IEAManagement eaManagement)
        {
            // Throws InvalidCastException for any IEAManagement not derived from
            // EAManagementSwitch, since only that class exposes Dal.
            this.eaManagement = (EAManagementSwitch)eaManagement;
        }

        public async Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData)
        {
            PrepareTransaction(requestData);
            return await eaManagement.Dal.ProcessTransactionAsync(requestData);
        }

        public async Task<String> ProcessTransactionRawAsync(SaleToPOIRequest requestData)
        {
            PrepareTransaction(requestData);
            return await eaManagement.Dal.ProcessTransactionRawAsync(requestData);
        }

        private void PrepareTransaction(SaleToPOIRequest requestData)
        {
            ISettingsService settingsService = eaManagement.SettingsService;
            if (!eaManagement.Dal.ValidateSettingsAsync(settingsService))
            {
                eaManagement.Dal.InitializeConnection(settingsService);
            }
            // Overwrites any SaleID or POIID the caller set; a request without a MessageHeader
            // throws NullReferenceException here.
            requestData.MessageHeader.SaleID = settingsService.GetValueString(SettingType.ADYEN_SALEID);
            requestData.MessageHeader.POIID = settingsService.GetValueString(SettingType.ADYEN_POI_ID);
        }
    }
}
