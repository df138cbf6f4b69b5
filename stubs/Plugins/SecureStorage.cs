// Stand-in for Xamarin.Essentials' SecureStorage (the device's key store): the values are kept in
// their own JSON file beside the settings file (its path plus ".secure"), apart from the settings.
using System.Threading.Tasks;
using Plugin.Settings;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly FileSettings store = new FileSettings(".secure");

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(store.GetValueOrDefault(key, null));
        }

        public static Task SetAsync(string key, string value)
        {
            store.AddOrUpdateValue(key, value);
            return Task.CompletedTask;
        }
    }
}
