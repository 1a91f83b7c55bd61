/*
 * Gives a Semantic Kernel agent tools to turn addresses into coordinates and back through
 * Nominatim web geocoders, and to compute great-circle distances in kilometres. Each geocoder is
 * created on first use from the injected HTTP client factory and then kept by the instance.
 * DistanceBetweenAddresses chains the tools: it geocodes both addresses, parses the JSON they
 * return back into Coordinate objects, and passes the four numbers to DistanceBetweenCoordinates.
 * Any failed lookup raises an exception instead of returning a partial result.
 */
using System.ComponentModel;
using Microsoft.SemanticKernel;
using Nominatim.API.Geocoders;
using Nominatim.API.Interfaces;
using Nominatim.API.Models;
using Nominatim.API.Web;
using Evtanix.DesktopAssistant.Core.Helpers;

namespace Evtanix.DesktopAssistant.Client.SemanticKernel.NativeFunctions;

[Description("Convert between addresses and coordinates and compute distances")]
public class GeoCalculator(IHttpClientFactory HttpClientFactory)
{
    private readonly IHttpClientFactory _httpClientFactory = HttpClientFactory;

    /// <summary>
    /// Both stay null until their tool is first called; the ??= assignments in the tool methods
    /// create each one once per instance.
    /// </summary>
    private ForwardGeocoder _forwardGeocoder;
    private ReverseGeocoder _reverseGeocoder;

    [KernelFunction]
    [Description("Get the coordinates from an address")]
    public async Task<string> AddressToCoordinates(
        [Description("Address from which to get the coordinates")]
        string address)
    {
        _forwardGeocoder ??= new ForwardGeocoder(new NominatimWebInterface(_httpClientFactory));

        var request = new ForwardGeocodeRequest
        {
            queryString = address
        };

        // Only the first match is used. A null or empty result counts as failure just below.
        var addressInfos = await _forwardGeocoder.Geocode(request);

        if (addressInfos is null || addressInfos.Length == 0)
            throw new Exception("Failed to get coordinates for the address");

        // The result is indented JSON holding only Latitude and Longitude.
        // DistanceBetweenAddresses deserializes this same text, so its shape must stay in step
        // with the Coordinate class.
        return JsonHelper.Serialize
        (
            new Coordinate
            {
                Latitude = addressInfos[0].Latitude,
                Longitude = addressInfos[0].Longitude
            },
            Newtonsoft.Json.Formatting.Indented
        );
    }

    [KernelFunction]
    [Description("Get the address from coordinates")]
    public async Task<string> CoordinatesToAddress
    (
        [Description("Latitude")] double latitude,
        [Description("Longitude")] double longitude
    )
    {
        _reverseGeocoder ??= new ReverseGeocoder(new NominatimWebInterface(_httpClientFactory));

        var request = new ReverseGeocodeRequest
        {
            Latitude = latitude,
            Longitude = longitude
        };

        // The result is cast to BaseNominatimResponse so that Address can be read. A null response
        // or a missing address throws rather than returning empty JSON.
        var response = (BaseNominatimResponse)await _reverseGeocoder.ReverseGeocode(request);

        if (response?.Address is null)
            throw new Exception("Failed to get the address for the coordinates");

        return JsonHelper.Serialize(response.Address, Newtonsoft.Json.Formatting.Indented);
    }

    [KernelFunction]
    [Description("Compute the distance between two GPS coordinates using the Haversine formula")]
    public double DistanceBetweenCoordinates
    (
        [Description("Latitude of the first point")]
        double latitude1,
        [Description("Longitude of the first point")]
        double longitude1,
        [Description("Latitude of the second point")]
        double latitude2,
        [Description("Longitude of the second point")]
        double longitude2
    )
    {
        // Haversine formula: degree differences become radians by multiplying by pi/180.
        double dLat = (latitude2 - latitude1) * Math.PI / 180;
        double dLon = (longitude2 - longitude1) * Math.PI / 180;
        // a is the squared half-chord between the points. For example, two points on one meridian,
        // one degree of latitude apart, give dLat ≈ 0.017453 and a ≈ 0.0000761.
        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(latitude1 * Math.PI / 180) * Math.Cos(latitude2 * Math.PI / 180)
                * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        // c = 2·atan2(√a, √(1−a)) is the central angle in radians. For the one-degree example, c ≈
        // 0.017453.
        double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        // 6371 is the mean Earth radius in kilometres, so the result is in km. The one-degree
        // example gives about 111.19 km.
        return 6371 * c;
    }

    [KernelFunction]
    [Description("Compute the distance between two addresses using the Haversine formula")]
    public async Task<double> DistanceBetweenAddresses
    (
        [Description("First address")] string address1,
        [Description("Second address")] string address2
    )
    {
        // The two lookups run one after the other. Each throws if its address cannot be resolved,
        // so the null checks below only catch JSON that does not parse into a Coordinate.
        string coordinates1 = await AddressToCoordinates(address1);
        string coordinates2 = await AddressToCoordinates(address2);
        var coordinatesObj1 = JsonHelper.Deserialize<Coordinate>(coordinates1);
        var coordinatesObj2 = JsonHelper.Deserialize<Coordinate>(coordinates2);

        if(coordinatesObj1 is null)
            throw new Exception("Failed to get coordinates for the first address: " + address1);

        if(coordinatesObj2 is null)
            throw new Exception("Failed to get coordinates for the second address: " + address2);

        return DistanceBetweenCoordinates(coordinatesObj1.Latitude, coordinatesObj1.Longitude, coordinatesObj2.Latitude, coordinatesObj2.Longitude);
    }

    /// <summary>
    /// Shared shape between the JSON written by AddressToCoordinates and the JSON read by
    /// DistanceBetweenAddresses; the property names must match on both sides.
    /// </summary>
    private class Coordinate
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
