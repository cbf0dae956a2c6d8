// Stand-in for the Xam.Plugin.ExternalMaps package, which NuGet here does not serve: there is no maps app here, so nothing opens and false is returned.
using System.Threading.Tasks;
using Plugin.ExternalMaps.Abstractions;

namespace Plugin.ExternalMaps.Abstractions
{
    public interface IExternalMaps
    {
        Task<bool> NavigateTo(string name, double latitude, double longitude);
        Task<bool> NavigateTo(string name, string street, string city, string state, string zip, string country, string countryCode);
    }
}

namespace Plugin.ExternalMaps
{
    public static class CrossExternalMaps
    {
        public static IExternalMaps Current { get; } = new ExternalMapsImplementation();
    }

    public class ExternalMapsImplementation : IExternalMaps
    {
        public Task<bool> NavigateTo(string name, double latitude, double longitude) => Task.FromResult(false);

        public Task<bool> NavigateTo(string name, string street, string city, string state, string zip, string country, string countryCode) => Task.FromResult(false);
    }
}
