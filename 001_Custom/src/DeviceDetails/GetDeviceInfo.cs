/*
 * Reads the device's Android secure-settings ID, returning "unknown" when the lookup gives null.
 */
using Android.App;
using Android.Provider;
using System.Text;

namespace Custom.DeviceDetails
{
    public class GetDeviceInfo
    {
        public string GetDeviceID()
        {

            return Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId) ?? "unknown";

        }

    }
}
