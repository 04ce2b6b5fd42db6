/*
 * Connects the plugin to an Adyen payment terminal over the local Terminal API and forwards
 * payment requests to it. InitializeConnection reads the terminal IP, key identifier, password,
 * user name, merchant and environment from the settings service. It builds the encryption
 * credentials and the library client once, and routes the client's log output through
 * OnLogReceived. Both ProcessTransaction methods reuse that client and those credentials, so
 * InitializeConnection must succeed before either is called. ValidateSettingsAsync returns false
 * while the credentials are still unset.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Adyen.EcommLibrary;
using Adyen.EcommLibrary.Model.Nexo;
using Adyen.EcommLibrary.Model.Nexo.Message;
using Adyen.EcommLibrary.Security;
using Adyen.EcommLibrary.Service;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.EFT;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;
using MelveDex.Engine.Plugin.AdyenCom.Switch;



namespace MelveDex.Engine.Plugin.AdyenCom.Local
{
    class DAL : DALSwitch, IDAL
    {
        /// <summary>
        /// Built by InitializeConnection and passed with every request. It stays null until
        /// InitializeConnection gets past the identifier, password and IP checks, and
        /// ValidateSettingsAsync relies on that.
        /// </summary>
        EncryptionCredentialDetails encryptionCredentialDetails;

        public override void InitializeConnection(ISettingsService settingsService)
        {
            try
            {
                // The client field comes from DALSwitch. Once it is set, later calls do nothing
                // and do not re-read changed settings.
                if (client == null)
                {
                    string adyenKeyidentifier = settingsService.GetValueString(SettingType.ADYEN_KEYIDENTIFIER);
                    string adyenPassword = settingsService.GetValueString(SettingType.ADYEN_PASSWORD);
                    string adyenIp = settingsService.GetValueString(SettingType.ADYEN_IP);
                    string environmentType = settingsService.GetValueString(SettingType.ADYEN_ENVIRONMENT);

                    Config clientConfig = new Config();
                   
                    // The checks run in the order identifier, password, IP, so only the first
                    // missing value is reported. The merchant and user name are not checked here.
                    if (string.IsNullOrEmpty(adyenKeyidentifier))
                    {
                        Logger.Log(LoggingLevel.CRITICAL, "Identifier is missing, cannot establish connection");
                        throw new EAException(EAException.EAErrorCode.PluginConfigurationError, "Identifier is missing, cannot establish connection");
                    }

                    if (string.IsNullOrEmpty(adyenPassword))
                    {
                        Logger.Log(LoggingLevel.CRITICAL, "Password is missing, cannot establish connection");
                        throw new EAException(EAException.EAErrorCode.PluginConfigurationError, "Password is missing, cannot establish connection");
                    }

                    if (string.IsNullOrEmpty(adyenIp))
                    {
                        Logger.Log(LoggingLevel.CRITICAL, "IP Address is missing, cannot establish connection");
                        throw new EAException(EAException.EAErrorCode.PluginConfigurationError, "IP Address is missing, cannot establish connection");
                    }

                    // Crypto and key versions are fixed at 1. This object is assigned before the
                    // environment check, so a missing environment leaves the credentials set while
                    // the client stays null.
                    encryptionCredentialDetails = new EncryptionCredentialDetails
                    {
                        AdyenCryptoVersion = 1,
                        KeyIdentifier = adyenKeyidentifier,
                        Password = adyenPassword,
                        KeyVersion = 1
                    };

                    clientConfig.Endpoint = "https://" + adyenIp + ":8443/nexo/";
                    clientConfig.MerchantAccount = settingsService.GetValueString(SettingType.ADYEN_MERCHANT);

                    if (string.IsNullOrEmpty(environmentType))
                    {
                        throw new EAException(EAException.EAErrorCode.UnsupportedConfiguration, "Environment is missing in settings");
                    }
                    else if (environmentType.ToUpper().Equals(Adyen.EcommLibrary.Model.Enum.Environment.LIVE.ToString()))
                    {
                        // Reached when the upper-cased setting equals the LIVE enum name, so
                        // "live" or "Live" also select LIVE.
                        client = new Client(settingsService.GetValueString(SettingType.ADYEN_USERNAME), adyenPassword, Adyen.EcommLibrary.Model.Enum.Environment.LIVE);
                    }
                    else
                    {
                        // Any other non-empty value, including one that is neither LIVE nor TEST,
                        // gives a TEST client.
                        client = new Client(settingsService.GetValueString(SettingType.ADYEN_USERNAME), adyenPassword, Adyen.EcommLibrary.Model.Enum.Environment.TEST);
                    }

                    // Assigning Config puts the endpoint and merchant built above onto the client.
                    // OnLogReceived is subscribed only inside this once-per-client block, so it is
                    // attached once.
                    client.Config = clientConfig;
                    client.LogCallback += OnLogReceived;

                    //This flag is considered if we are making REST calls using HTTPS. By default, internal restclient don't allow any SSL Exception.

                    client.Config.SkipCertValidation = true;
                }
            }
            catch (Exception e)
            {
                // The bare throw rethrows the original exception, so the caller still sees its
                // type and stack trace.
                Logger.Log(LoggingLevel.CRITICAL, "Unable to initialize connection: e: " + e.Message);
                throw;
            }
        }

        public override async Task<SaleToPOIResponse> ProcessTransactionAsync(SaleToPOIRequest requestData)
        {
            try
            {
                // A new API wrapper is made per call around the shared client. The library call is
                // synchronous, so Task.Run moves it onto the thread pool and the caller can await
                // it.
                var posPaymentLocalApi = new PosPaymentLocalApi(client);
                return await Task.Run(() => posPaymentLocalApi.TerminalApiLocal(requestData, encryptionCredentialDetails));
            }
            catch (Exception e)
            {
                // Only a WebException whose message contains the timeout text maps to the Timout
                // code, and every other failure becomes UnexpectedError. In both cases the full
                // exception text goes into the message and the original is kept as the inner
                // exception.
                if (e is System.Net.WebException && e.Message.Contains("The operation has timed out."))
                {
                    throw new EAException(EAException.EAErrorCode.Timout, string.Format("DAL exception {0}", e), e);
                }
                throw new EAException(EAException.EAErrorCode.UnexpectedError, string.Format("DAL exception {0}", e), e);
            }
        }

        public override async Task<String> ProcessTransactionRawAsync(SaleToPOIRequest requestData)
        {
            try
            {
                var posPaymentLocalApi = new PosPaymentLocalApi(client);
                // Same as ProcessTransactionAsync but returns the library's raw string response.
                // Every failure here maps to UnexpectedError, with no separate timeout case.
                return await Task.Run(() => posPaymentLocalApi.TerminalApiLocalRaw(requestData, encryptionCredentialDetails));
            }
            catch (Exception e)
            {
                throw new EAException(EAException.EAErrorCode.UnexpectedError, string.Format("DAL exception {0}", e), e);
            }
        }

        /// <summary>
        /// The non-greedy pattern removes the whole "KeyIdentifier": "..." pair, name included, up
        /// to the first closing quote. For example, {"KeyIdentifier":"abc","x":1} is logged as
        /// {Keyidentifier_is_not_logged,"x":1}.
        /// </summary>
        public override void OnLogReceived(string message)
        {
            // remove the keyidentifier from the message that will be written in the logs (security)
            message = System.Text.RegularExpressions.Regex.Replace(message, "\"KeyIdentifier\":\\s*\"(.*?)\"", "Keyidentifier_is_not_logged");
            Logger.Log(LoggingLevel.NOTIFY, message);
        }

        /// <summary>
        /// Validate configuration settings
        /// Due to the way the setting validation is done, it's not possible to do checks in the set_... methods if
        /// one setting is dependent on another setting (eg. can't compare currentValue with the new setting if the setting hasn't been set yet).
        /// It's therefore done using the settingsService.
        /// </summary>
        /// <returns>Return true if settings are valid</returns>
        public override bool ValidateSettingsAsync(ISettingsService settingsService)
        {
            // If any of IP, key identifier or password is null or empty, this throws rather than
            // returning false. These are the same three values InitializeConnection requires.
            if (string.IsNullOrEmpty(settingsService.GetValueString(SettingType.ADYEN_IP))
                || string.IsNullOrEmpty(settingsService.GetValueString(SettingType.ADYEN_KEYIDENTIFIER))
                || string.IsNullOrEmpty(settingsService.GetValueString(SettingType.ADYEN_PASSWORD)))
            {
                throw new EAException(EAException.EAErrorCode.UnsupportedConfiguration, "ip, keyid or password is missing");
            }
            else
            {
                // The settings are present but the credentials were never built, so
                // InitializeConnection has not yet got past its checks. False is returned and
                // logged as a reconnect.
                if (encryptionCredentialDetails == null)
                {
                    Logger.Log(LoggingLevel.NORMAL, "wrong setting, reconnecting");
                    return false;
                }

                return true;
            }
        }

    }
}
