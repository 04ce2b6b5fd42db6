/*
 * Builds the Adyen local plugin's management object, which passes a DAL and a settings service to
 * the EAManagementSwitch base and hands out EFT objects bound to itself.
 */
using System;
using MelveDex.Engine.Core;
using MelveDex.Engine.Plugin.AdyenCom.Switch;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;


namespace MelveDex.Engine.Plugin.AdyenCom.Local
{
    public class EAManagement : EAManagementSwitch, IEAManagement
    {
        internal EAManagement(IDAL dal, ISettingsService settingsService) : base(dal, settingsService)
        {
            Settings.CreateSettings(settingsService);
        }

        /// <summary>
        /// For id "1" the settings service is named MelveDex.Engine.Plugin.Adyen-1.
        /// </summary>
        public EAManagement(String id) : this(new DAL(), new SettingsService("MelveDex.Engine.Plugin.Adyen-" + id))
        {
        }
        public override IEFT GetEFT()
        {
            Logger.Log(LoggingLevel.INFORMATION, "GetEFT()");
            return new EFT(this);
        }
    }
}
