/*
 * Carries the id of the one setting that changed to event handlers.
 */
namespace FphBase.DataClasses
{
    public class SettingsChangedEventArgs : EventArgs
    {
        public SettingsChangedEventArgs(string settingId) 
        { 
            SettingId = settingId; 
        }
        public string SettingId { get; set; }
    }
}
