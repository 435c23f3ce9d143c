extern alias ConsoleAddIn;

using System;
using ConsoleAddIn::Microsoft.HomeServer.HomeServerConsoleTab.ArcHound;
using Xunit;
using ConsoleClient = ConsoleAddIn::PritaVan.Common.Client;
using ConsoleRegistry = ConsoleAddIn::PritaVan.Registry.WHSRegistry;

namespace PritaVan.Tests
{
    /// <summary>
    /// The console add-in's WHSSettings against the web service as its start command hosts it.
    /// </summary>
    [Collection("Service")]
    public class ConsoleServiceTests
    {
        ServiceFixture service;

        public ConsoleServiceTests(ServiceFixture fixture)
        {
            service = fixture;
        }

        // the console, pointed at the hosted service the way the settings tab's "use host:port" keeps it
        public static WHSSettings Connect(ServiceFixture fixture)
        {
            new ConsoleRegistry(true).WebServiceNameAndPort = new Uri(fixture.stUrl).Authority;
            WHSSettings settings = new WHSSettings();
            Assert.True(settings.HandshakeWithTheServer(null), settings.stLastError);
            return settings;
        }

        [Fact]
        public void ConsoleHandshakeIsAcceptedByTheService()
        {
            ConsoleClient client = Connect(service).client;

            Assert.True(client.Hey());
            Assert.True(client.fEval);
            Assert.Equal(ConsoleClient.AddResult.OK, client.addResult);
            Assert.Equal("127.0.0.1", client.stIP);
        }
    }
}
