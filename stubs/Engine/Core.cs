// Stand-in for the engine API MelveDex.Engine.Core (logging and settings), with only what the plug-in calls.
using System;
using System.Collections.Generic;

namespace MelveDex.Engine.Core
{
    public enum LoggingLevel
    {
        CRITICAL,
        NOTIFY,
        NORMAL,
        INFORMATION
    }

    public static class Logger
    {
        public static void Log(LoggingLevel level, string message)
        {
            Console.WriteLine(level + ": " + message);
        }
    }

    public enum DataType
    {
        STRING,
        INT
    }

    public enum SettingType
    {
        STANDALONE_DESCRIPTION,
        ADYEN_ENVIRONMENT,
        ADYEN_IP,
        ADYEN_KEYIDENTIFIER,
        ADYEN_USERNAME,
        ADYEN_PASSWORD,
        ADYEN_MERCHANT,
        ADYEN_POI_ID,
        ADYEN_SALEID,
        ADYEN_RECEIPT_LINE_WIDTH,
        ADYEN_TIMEOUT
    }

    public class Setting
    {
        public Setting(SettingType type, string name, Object defaultValue, DataType dataType, Func<Object, bool> validator, bool showToUser = false, bool readOnly = false, bool obfuscateValue = false)
        {
            Type = type;
            Name = name;
            Value = defaultValue;
            Validator = validator;
            ReadOnly = readOnly;
        }

        public SettingType Type { get; }
        public string Name { get; }
        public Object Value { get; set; }
        public Func<Object, bool> Validator { get; }
        public bool ReadOnly { get; }
    }

    public interface ISettingsService
    {
        void AddSetting(Setting setting);
        string GetValueString(SettingType type);
        void SetValue(SettingType type, Object value);
    }

    public class SettingsService : ISettingsService
    {
        private readonly Dictionary<SettingType, Setting> settings = new Dictionary<SettingType, Setting>();

        public SettingsService(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void AddSetting(Setting setting)
        {
            settings[setting.Type] = setting;
        }

        public string GetValueString(SettingType type)
        {
            return settings[type].Value.ToString();
        }

        public void SetValue(SettingType type, Object value)
        {
            Setting setting = settings[type];
            if (setting.ReadOnly || !setting.Validator(value))
            {
                throw new ArgumentException(setting.Name + " can't be set.");
            }
            setting.Value = value;
        }
    }
}
