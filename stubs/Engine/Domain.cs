// Stand-in for the engine API MelveDex.Engine.Domain (the plug-in's interfaces and its exception), with only what the plug-in calls.
using System;
using System.Threading.Tasks;
using Adyen.EcommLibrary.Model.Nexo;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain.EFT;

namespace MelveDex.Engine.Domain.ExternalAccessoryManagement
{
    public interface IEAManagement
    {
        ISettingsService SettingsService { get; }
        IEFT GetEFT();
    }

    public class EAException : Exception
    {
        public enum EAErrorCode
        {
            PluginConfigurationError,
            UnsupportedConfiguration,
            Timout,
            UnexpectedError
        }

        public EAException(EAErrorCode errorCode, string message, Exception innerException = null) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public EAErrorCode ErrorCode { get; }
    }
}

namespace MelveDex.Engine.Domain.EFT
{
    public interface IEFT
    {
        Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData);
        Task<String> ProcessTransactionRawAsync(SaleToPOIRequest requestData);
    }

    public interface IPED
    {
    }
}
