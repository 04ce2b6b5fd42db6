/*
 * Base for the plug-in's entry object: it keeps the data-access layer and settings service passed
 * in, exposes the layer only inside this assembly, where EFTSwitch reads it, and leaves GetEFT to
 * subclasses.
 */
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;

namespace MelveDex.Engine.Plugin.AdyenCom.Switch
{
    public abstract class EAManagementSwitch : IEAManagement
    {
        protected EAManagementSwitch(IDAL dal, ISettingsService settingsService)
        {
            Dal = dal;
            SettingsService = settingsService;
        }

        internal IDAL Dal { get; }
        public ISettingsService SettingsService { get; }

        public abstract IEFT GetEFT();
    }
}
