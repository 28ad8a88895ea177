using Fleet.Endpoints;
using Fleet.Entries;
using Fleet.Profiles;
using Launcher;
using AccessModes;
using Xunit;

namespace miroTor.Tests
{
    public class AdministrationTests
    {
        [Fact]
        public void ServiceOptionsRoundTripThroughTheirFile()
        {
            // Both instances get the same provider, so Load reads back what Save wrote.
            ProfileConfig saved = new ProfileConfig(Startup2.GetLogger(), Startup2.GetConfigProvider());
            saved.Port = "27000";
            saved.ProfileName = "listed";
            saved.ASeilyltAs = AccessMode.Exclusive;
            saved.Servers.Add(new ProfileConfig.ServerEntry { rNxeryZ6kh = "127.0.0.1", HcUeux8LLI = "27001" });
            saved.Save();

            ProfileConfig loaded = new ProfileConfig(Startup2.GetLogger(), Startup2.GetConfigProvider());
            loaded.Load();
            Assert.Equal("27000", loaded.Port);
            Assert.Equal("listed", loaded.ProfileName);
            Assert.Equal(AccessMode.Exclusive, loaded.ASeilyltAs);
            Assert.True(loaded.Servers[0].wy3ePuikZV(saved.Servers[0]));

            // The working copy the view edits starts equal to the stored one.
            ProfileConfig copy = new ProfileConfig(Startup2.GetLogger(), loaded, Startup2.GetConfigProvider());
            // The copy holds its own server entries, so editing them leaves the stored profile
            // unchanged.
            copy.Servers[0].HcUeux8LLI = "1";
            Assert.Equal("27001", loaded.Servers[0].HcUeux8LLI);
        }

        [Fact]
        public void PortAndAddressRules()
        {
            ProfileConfig profile = new ProfileConfig(Startup2.GetLogger(), Startup2.GetConfigProvider());
            // Ports run from 1 to 65535. Zero, 65536, non-numbers and empty text are refused.
            Assert.True(profile.OGPiJDmioG("1") && profile.OGPiJDmioG("65535"));
            Assert.False(profile.OGPiJDmioG("0") || profile.OGPiJDmioG("65536") || profile.OGPiJDmioG("x") || profile.OGPiJDmioG(""));
            Assert.True(profile.IsValidIpv4("192.168.0.1"));
            // Only four dotted parts, each at most 255, pass. Three parts, IPv6 and null fail.
            Assert.False(profile.IsValidIpv4("192.168.0.256") || profile.IsValidIpv4("1.2.3") || profile.IsValidIpv4("::1") || profile.IsValidIpv4(null));

            NetworkEndpoint endpoint = new NetworkEndpoint(Startup2.GetLogger(), Startup2.GetConfigProvider());
            // A port-like Address alone leaves the endpoint invalid; it becomes valid once
            // HostName holds an address.
            endpoint.Address = "27000";
            Assert.False(endpoint.IsAddressValid());
            endpoint.HostName = "127.0.0.1";
            Assert.True(endpoint.IsAddressValid());

            ConfigRecord proxy = new ConfigRecord(Startup2.GetLogger(), Startup2.GetConfigProvider());
            // The letter o in place of zero makes the text a non-number.
            Assert.False(proxy.IsNumber("8o8o"));
        }

        [Fact]
        public void EndpointComparisonSeesEachField()
        {
            NetworkEndpoint a = new NetworkEndpoint(Startup2.GetLogger(), Startup2.GetConfigProvider());
            NetworkEndpoint b = new NetworkEndpoint(Startup2.GetLogger(), a, Startup2.GetConfigProvider());
            Assert.True(a.IsSameAs(b));
            b.Enabled = AccessMode.LN8oRbTd3y;
            Assert.False(a.IsSameAs(b));
            // The server's use flag is stored as access mode 1, which is Enable.
            Assert.Equal(AccessMode.Enable, (AccessMode)1);
            // CopyFrom must carry over every field that IsSameAs compares.
            a.CopyFrom(b);
            Assert.True(a.IsSameAs(b));
        }
    }
}
