// Small local replacement of the Nominatim.API package (not available here): forward and reverse
// geocoding through Nominatim's HTTP JSON API (/search and /reverse, format=jsonv2). The server is
// read from the NOMINATIM_URL environment variable (default https://nominatim.openstreetmap.org/).
using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Nominatim.API.Interfaces;
using Nominatim.API.Models;

namespace Nominatim.API.Interfaces
{
    public interface INominatimWebInterface
    {
        /// <summary>GETs a path relative to the Nominatim server and parses the JSON answer.</summary>
        Task<T> GetAsync<T>(string relativeUrl);
    }
}

namespace Nominatim.API.Web
{
    public class NominatimWebInterface(IHttpClientFactory httpClientFactory) : INominatimWebInterface
    {
        private static readonly JsonSerializerOptions Options = new() { NumberHandling = JsonNumberHandling.AllowReadingFromString };

        public async Task<T> GetAsync<T>(string relativeUrl)
        {
            var baseUrl = Environment.GetEnvironmentVariable("NOMINATIM_URL");
            if (string.IsNullOrWhiteSpace(baseUrl)) baseUrl = "https://nominatim.openstreetmap.org/";
            if (!baseUrl.EndsWith('/')) baseUrl += "/";

            var client = httpClientFactory.CreateClient();
            using var request = new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(baseUrl), relativeUrl));
            // Nominatim's usage policy rejects requests without an identifying User-Agent.
            request.Headers.UserAgent.ParseAdd("Nominatim.API-local/1.0");
            using var response = await client.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>(Options);
        }
    }
}

namespace Nominatim.API.Geocoders
{
    public class ForwardGeocoder(INominatimWebInterface webInterface)
    {
        /// <summary>
        /// Sends only the free-form query, with a null one sent as an empty q, and always asks for
        /// address details. The package's request also has structured address fields and search
        /// options that shape the query; this stub has none of them.
        /// </summary>
        public Task<GeocodeResponse[]> Geocode(ForwardGeocodeRequest request) =>
            webInterface.GetAsync<GeocodeResponse[]>("search?format=jsonv2&addressdetails=1&q=" + Uri.EscapeDataString(request.queryString ?? ""));
    }

    public class ReverseGeocoder(INominatimWebInterface webInterface)
    {
        public Task<GeocodeResponse> ReverseGeocode(ReverseGeocodeRequest request) =>
            webInterface.GetAsync<GeocodeResponse>(string.Format(CultureInfo.InvariantCulture,
                "reverse?format=jsonv2&addressdetails=1&lat={0}&lon={1}", request.Latitude, request.Longitude));
    }
}

namespace Nominatim.API.Models
{
    public class ForwardGeocodeRequest
    {
        public string queryString { get; set; }
    }

    public class ReverseGeocodeRequest
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }

    public class BaseNominatimResponse
    {
        [JsonPropertyName("place_id")] public long PlaceID { get; set; }
        [JsonPropertyName("osm_type")] public string OSMType { get; set; }
        [JsonPropertyName("osm_id")] public long OSMID { get; set; }
        [JsonPropertyName("lat")] public double Latitude { get; set; }
        [JsonPropertyName("lon")] public double Longitude { get; set; }
        [JsonPropertyName("display_name")] public string DisplayName { get; set; }
        [JsonPropertyName("category")] public string Category { get; set; }
        [JsonPropertyName("type")] public string ClassificationType { get; set; }
        [JsonPropertyName("address")] public AddressResult Address { get; set; }
    }

    public class GeocodeResponse : BaseNominatimResponse { }

    public class AddressResult
    {
        [JsonPropertyName("house_number")] public string HouseNumber { get; set; }
        [JsonPropertyName("road")] public string Road { get; set; }
        [JsonPropertyName("neighbourhood")] public string Neighborhood { get; set; }
        [JsonPropertyName("suburb")] public string Suburb { get; set; }
        [JsonPropertyName("city")] public string City { get; set; }
        [JsonPropertyName("town")] public string Town { get; set; }
        [JsonPropertyName("village")] public string Village { get; set; }
        [JsonPropertyName("county")] public string County { get; set; }
        [JsonPropertyName("state")] public string State { get; set; }
        [JsonPropertyName("postcode")] public string PostCode { get; set; }
        [JsonPropertyName("country")] public string Country { get; set; }
        [JsonPropertyName("country_code")] public string CountryCode { get; set; }
    }
}
