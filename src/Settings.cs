/*
 * Registers the Adyen local plugin's settings with their labels, defaults and validators, and
 * holds those validators. EAManagement's constructor calls CreateSettings, which returns the same
 * service it was given. Each validator receives the proposed value and returns true when it is
 * acceptable. Otherwise it throws an ArgumentException, usually after logging it, instead of
 * returning false. The DAL checks again that environment, IP, key identifier and password are
 * present when it connects.
 */
using System;
using System.Linq;
using MelveDex.Engine.Core;
using MelveDex.Engine.Domain;
using MelveDex.Engine.Domain.ExternalAccessoryManagement;

using Environment = System.Environment;

namespace MelveDex.Engine.Plugin.AdyenCom.Local
{
    static class Settings
    {

        internal static ISettingsService CreateSettings(ISettingsService settingsService)
        {
            // The description entry is read-only, and its validator returns false for every value.
            settingsService.AddSetting(new Setting(SettingType.STANDALONE_DESCRIPTION, "Plugin Description", "Adyen Local connects with an IP address and port, you can find those information on the terminal.", DataType.STRING, delegate (Object value) { return false; }, true, readOnly: true));

            // Environment defaults to TEST and is checked by ValidateEnvironment, which accepts
            // only TEST or LIVE in any letter case.
            settingsService.AddSetting(new Setting(SettingType.ADYEN_ENVIRONMENT, "Environment", "TEST", DataType.STRING, ValidateEnvironment, showToUser: true));
            settingsService.AddSetting(new Setting(SettingType.ADYEN_IP, "IP for local connection", "127.0.0.1", DataType.STRING, ValidateIP));
            settingsService.AddSetting(new Setting(SettingType.ADYEN_KEYIDENTIFIER, "Key for local connection", "", DataType.STRING, ValidateMerchant, obfuscateValue: true));
            settingsService.AddSetting(new Setting(SettingType.ADYEN_USERNAME, "User name for the local connection", "MelriVik", DataType.STRING, ValidateUsername));
            settingsService.AddSetting(new Setting(SettingType.ADYEN_PASSWORD, "Password for local connection", "", DataType.STRING, ValidateMerchant, obfuscateValue: true));
            settingsService.AddSetting(new Setting(SettingType.ADYEN_MERCHANT, "Merchant ID", "Test_MelriVik_POS", DataType.STRING, ValidateMerchant, showToUser: true));
            settingsService.AddSetting(new Setting(SettingType.ADYEN_POI_ID, "Terminal ID", "", DataType.STRING, ValidateTerminalId, showToUser: true));
            settingsService.AddSetting(new Setting(SettingType.ADYEN_SALEID, "Sale ID", "POSSystemID12345", DataType.STRING, ValidateSaleId, showToUser: true));
            // Receipt width defaults to 40 and timeout to 0. Both are INT settings whose
            // validators parse the value's string form.
            settingsService.AddSetting(new Setting(SettingType.ADYEN_RECEIPT_LINE_WIDTH, "Number of characters in the receipt line", 40, DataType.INT, ValidateReceiptLineWidth));
            settingsService.AddSetting(new Setting(SettingType.ADYEN_TIMEOUT, "Timeout", 0, DataType.INT, ValidateTimeout));


            return settingsService;
        }
        private static bool ValidateEnvironment(Object value)
        {
            // Upper-casing lets "live" or "Test" pass, and the DAL applies the same upper-casing
            // when it picks the environment.
            string newEnvironmentValue = value.ToString().ToUpper();

            if (newEnvironmentValue.Length == 0)
            {
                Logger.Log(LoggingLevel.CRITICAL, "Environment must be set");
                throw new ArgumentException("Environment must be set.");
            }
            else if (!newEnvironmentValue.Equals(Adyen.EcommLibrary.Model.Enum.Environment.TEST.ToString()) && !newEnvironmentValue.Equals(Adyen.EcommLibrary.Model.Enum.Environment.LIVE.ToString()))
            {
                Logger.Log(LoggingLevel.CRITICAL, "Environment settings aren't right (LIVE/TEST)");
                throw new ArgumentException("Environment settings aren't right (LIVE/TEST).");
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Only a zero-length string is rejected; any other text passes.
        /// </summary>
        private static bool ValidateTerminalId(Object value)
        {
            if (value.ToString().Length == 0)
            {
                Logger.Log(LoggingLevel.CRITICAL, "Terminal ID must be set");
                throw new ArgumentException("Terminal ID must be set.");
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Used for the merchant, key identifier and password. Any non-empty string passes,
        /// including one made only of spaces.
        /// </summary>
        private static bool ValidateMerchant(Object value)
        {
            if (value.ToString().Length == 0)
            {
                Logger.Log(LoggingLevel.CRITICAL, "Value must be set");
                throw new ArgumentException("Value must be set.");
            }
            else
            {
                return true;
            }
        }

        private static bool ValidateIP(Object value)
        {
            Logger.Log(LoggingLevel.INFORMATION, "Validating IP address");
            var ip = value.ToString();

            // Whitespace-only input is rejected here, unlike the other text validators, which only
            // test for length zero.
            if (string.IsNullOrWhiteSpace(ip))
            {
                Logger.Log(LoggingLevel.CRITICAL, "IP address can't be empty");
                throw new ArgumentException("IP address can't be empty.");
            }

            var octets = ip.Split('.');

            if (octets.Length != 4)
            {
                Logger.Log(LoggingLevel.CRITICAL, "IP address needs to be four integer values (0..254), separated by dots");
                throw new ArgumentException("IP address needs to be four integer values (0..254), separated by dots.");
            }

            if (!octets.All(r => byte.TryParse(r, out byte _)))
            {
                Logger.Log(LoggingLevel.CRITICAL, "IP address needs to be four integer values (0..254), separated by dots");
                throw new ArgumentException("IP address needs to be four integer values (0..254), separated by dots.");
            }
            return true;
        }
        private static bool ValidateReceiptLineWidth(Object value)
        {
            // Non-numeric text is rejected first. Then the width must exceed 10, so 10 fails and
            // 11 passes.
            if (!int.TryParse(value.ToString(), out int lineWidth))
            {
                throw new ArgumentException("Line width must be an interger value.");
            }
            if (lineWidth <= 10)
            {
                throw new ArgumentException("Line width must be larger than 10");
            }
            if (lineWidth > Int32.MaxValue)
            {
                throw new ArgumentException($"Line width can't be bigger than {int.MaxValue}.");
            }
            return true;
        }
        private static bool ValidateUsername(Object value)
        {
            if (value.ToString().Length == 0)
            {
                Logger.Log(LoggingLevel.CRITICAL, "User name must be set");
                throw new ArgumentException("User name must be set.");
            }
            else
            {
                return true;
            }
        }

        private static bool ValidateTimeout(Object value)
        {
            try
            {
                // int.Parse failures, such as "abc" or a number too large for an int, are caught
                // below and turned into a "must be a number" ArgumentException. Zero passes, so
                // the default of 0 is valid.
                int newTimeOut = int.Parse(value.ToString());
                if (newTimeOut < 0)
                {
                    Logger.Log(LoggingLevel.CRITICAL, "Timout must be a possitive number, timeout=" + newTimeOut);
                    throw new ArgumentException("Timout must be a possitive number");
                }
            }
            catch (ArgumentException)
            {
                // The negative-value exception thrown above is an ArgumentException, so it is
                // rethrown here unchanged and the general catch below does not replace its
                // message.
                throw;
            }
            catch (Exception e)
            {
                Logger.Log(LoggingLevel.CRITICAL, "Timout must be a number, message=" + e.Message);
                throw new ArgumentException("Timout must be a number");
            }

            return true;
        }


        /// <summary>
        /// Like the user name and terminal ID checks, only a zero-length string is rejected.
        /// </summary>
        private static bool ValidateSaleId(Object value)
        {
            if (value.ToString().Length == 0)
            {
                Logger.Log(LoggingLevel.CRITICAL, "Sale ID must be set");
                throw new ArgumentException("Sale ID must be set.");
            }
            else
            {
                return true;
            }
        }
    }
}
