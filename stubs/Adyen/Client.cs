// Stand-in for the Adyen library (Adyen.EcommLibrary): the client, its configuration and environments, with only what the plug-in calls.
using System;

namespace Adyen.EcommLibrary
{
    public class Config
    {
        public string Endpoint { get; set; }
        public string MerchantAccount { get; set; }
        public bool SkipCertValidation { get; set; }
    }

    public class Client
    {
        public Client(string username, string password, Model.Enum.Environment environment)
        {
        }

        public Config Config { get; set; }

        public event Action<string> LogCallback;

        internal void Log(string message)
        {
            LogCallback?.Invoke(message);
        }
    }
}

namespace Adyen.EcommLibrary.Model.Enum
{
    public enum Environment
    {
        TEST,
        LIVE
    }
}
