// Small local replacement of Uno.Extensions.Configuration (not available here): UseConfiguration
// and EmbeddedSource, which reads an appsettings.json embedded in the app assembly.
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

namespace Uno.Extensions.Configuration
{
    public interface IConfigBuilder
    {
        IHostBuilder HostBuilder { get; }
    }

    internal sealed record ConfigBuilder(IHostBuilder HostBuilder) : IConfigBuilder;

    public static class ConfigurationExtensions
    {
        public static IHostBuilder UseConfiguration(this IHostBuilder hostBuilder, Func<IConfigBuilder, IConfigBuilder> configure = null)
        {
            configure?.Invoke(new ConfigBuilder(hostBuilder));
            return hostBuilder;
        }

        /// <summary>
        /// Adds the manifest resource named "*.appsettings.json" (or "*.appsettings.{name}.json")
        /// of TApplication's assembly to the configuration. A missing resource adds nothing.
        /// </summary>
        public static IConfigBuilder EmbeddedSource<TApplication>(this IConfigBuilder builder, string configurationName = null)
        {
            Assembly assembly = typeof(TApplication).Assembly;
            string suffix = string.IsNullOrEmpty(configurationName) ? "appsettings.json" : $"appsettings.{configurationName}.json";
            string resource = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.Equals(suffix, StringComparison.OrdinalIgnoreCase) || n.EndsWith("." + suffix, StringComparison.OrdinalIgnoreCase));
            if (resource is not null)
            {
                using var stream = assembly.GetManifestResourceStream(resource)!;
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                builder.HostBuilder.ConfigureAppConfiguration(c => c.AddJsonStream(new MemoryStream(copy.ToArray())));
            }
            return builder;
        }
    }
}
