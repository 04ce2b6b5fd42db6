/*
 * Exposes the Adyen local payment interfaces, with all behaviour coming from EFTSwitch and the
 * given management object.
 */
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Plugin.AdyenCom.Switch;

namespace MelveDex.Engine.Plugin.AdyenCom.Local
{
    public class EFT : EFTSwitch, IEFT, IPED
    {
        public EFT(IEAManagement eaManagement) : base(eaManagement) { }
    }
}
