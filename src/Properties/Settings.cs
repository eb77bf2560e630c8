/*
 * Application-scoped settings read through one synchronized instance; DefaultCulture gives tr-TR
 * when the configuration file sets no value.
 */
using System.Configuration;

namespace GmpSampleSim.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("tr-TR")]
        public string DefaultCulture
        {
            get { return (string)this["DefaultCulture"]; }
        }
    }
}
