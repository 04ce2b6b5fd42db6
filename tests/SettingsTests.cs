/*
 * Checks what creating an EAManagement registers in its settings service: the service name built
 * from the given ID, each default value as text, and that SetValue refuses bad values with
 * ArgumentException while keeping the old value.
 */
using System;
using MelveDex.Engine.Core;
using MelveDex.Engine.Plugin.AdyenCom.Local;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void LoadingRegistersTheSettingsWithTheirDefaults()
        {
            // GetValueString returns Value.ToString(), so the numeric defaults compare as the
            // strings "40" and "0".
            ISettingsService settings = new EAManagement("1").SettingsService;

            // The cast needs the plug-in's service to be a SettingsService; the name ends with a
            // hyphen and the ID passed in, here -1.
            Assert.Equal("MelveDex.Engine.Plugin.Adyen-1", ((SettingsService)settings).Name);
            Assert.StartsWith("Adyen Local connects", settings.GetValueString(SettingType.STANDALONE_DESCRIPTION));
            Assert.Equal("TEST", settings.GetValueString(SettingType.ADYEN_ENVIRONMENT));
            Assert.Equal("127.0.0.1", settings.GetValueString(SettingType.ADYEN_IP));
            Assert.Equal("", settings.GetValueString(SettingType.ADYEN_KEYIDENTIFIER));
            Assert.Equal("MelriVik", settings.GetValueString(SettingType.ADYEN_USERNAME));
            Assert.Equal("", settings.GetValueString(SettingType.ADYEN_PASSWORD));
            Assert.Equal("Test_MelriVik_POS", settings.GetValueString(SettingType.ADYEN_MERCHANT));
            Assert.Equal("", settings.GetValueString(SettingType.ADYEN_POI_ID));
            Assert.Equal("POSSystemID12345", settings.GetValueString(SettingType.ADYEN_SALEID));
            Assert.Equal("40", settings.GetValueString(SettingType.ADYEN_RECEIPT_LINE_WIDTH));
            Assert.Equal("0", settings.GetValueString(SettingType.ADYEN_TIMEOUT));
        }

        /// <summary>
        /// Each row is a value the setting must refuse, through its validator or its read-only
        /// flag: an empty string, an IP with three parts or a part of 256, DEV, a width of 10 or a
        /// word, a timeout of -1 or a word, and a new description.
        /// </summary>
        [Theory]
        [InlineData(SettingType.ADYEN_IP, "")]
        [InlineData(SettingType.ADYEN_IP, "1.2.3")]
        [InlineData(SettingType.ADYEN_IP, "1.2.3.256")]
        [InlineData(SettingType.ADYEN_ENVIRONMENT, "")]
        [InlineData(SettingType.ADYEN_ENVIRONMENT, "DEV")]
        [InlineData(SettingType.ADYEN_POI_ID, "")]
        [InlineData(SettingType.ADYEN_KEYIDENTIFIER, "")]
        [InlineData(SettingType.ADYEN_USERNAME, "")]
        [InlineData(SettingType.ADYEN_RECEIPT_LINE_WIDTH, "wide")]
        [InlineData(SettingType.ADYEN_RECEIPT_LINE_WIDTH, "10")]
        [InlineData(SettingType.ADYEN_TIMEOUT, "-1")]
        [InlineData(SettingType.ADYEN_TIMEOUT, "soon")]
        [InlineData(SettingType.ADYEN_SALEID, "")]
        [InlineData(SettingType.STANDALONE_DESCRIPTION, "Another description")]
        public void SettingRefusesABadValue(SettingType type, string value)
        {
            ISettingsService settings = new EAManagement("1").SettingsService;
            string before = settings.GetValueString(type);

            Assert.Throws<ArgumentException>(() => settings.SetValue(type, value));
            // SetValue checks before it assigns, so a refused value leaves the previous one in
            // place.
            Assert.Equal(before, settings.GetValueString(type));
        }
    }
}
