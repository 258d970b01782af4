extern alias stubs;

using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace RaldeZo.Tests
{
    /// <summary>
    /// Runs the stand-ins of stubs/ on Kestrel at 127.0.0.1, with their own mail folder and SRM log.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        private readonly WebApplicationFactory<stubs::Program> factory;

        public string Folder { get; } = Directory.CreateTempSubdirectory("raldezo-stubs").FullName;
        public string MailFolder => Path.Combine(Folder, "mail");
        public string SrmLog => Path.Combine(Folder, "srm.log");
        public string HostAndPort { get; }
        public string MailServiceUrl => "http://" + HostAndPort + "/PRINOVIOWebServices/PRINOVIOWebService.svc";

        public StubServer()
        {
            factory = new WebApplicationFactory<stubs::Program>().WithWebHostBuilder(builder =>
            {
                builder.UseSetting("PickupDirectory", MailFolder);
                builder.UseSetting("SrmLog", SrmLog);
            });
            factory.UseKestrel(options => options.Listen(IPAddress.Loopback, 0));
            factory.StartServer();
            string address = factory.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            HostAndPort = new Uri(address).Authority;
        }

        /// <summary>
        /// The one picked-up mail whose text holds marker.
        /// </summary>
        public string MailWith(string marker)
        {
            return Directory.GetFiles(MailFolder, "*.eml").Select(File.ReadAllText).Single(text => text.Contains(marker));
        }

        public void Dispose()
        {
            factory.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("stubs")]
    public class StubCollection : ICollectionFixture<StubServer>
    {
    }
}
