/*
 * Checks how the radar's reports reach the server's settings and trace: a range set by a second
 * RadarControl is stored, and an unmatched range is answered with a matched one. Answer packets
 * are parsed while a short diagnostics packet is refused by its length. Each mode state fed to a
 * standby state object becomes its current state.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Torrimex.Navsuite.RadarNetwork.Radar;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The radar's state packets mirrored into the settings.
    /// </summary>
    [Collection("Radar")]
    public class RadarStatusTests
    {
        private readonly RadarFixture _Fixture;

        public RadarStatusTests(RadarFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void RangeChangedAtTheRadarIsStoredAndAnUnmatchedRangeIsAnsweredWithTheMatchedOne()
        {
            RadarModuleProcess radar = _Fixture.Radar;
            using (RadarControl otherCommander = new RadarControl())
            {
                // Starts from a known range, so the next change shows in the stored setting.
                otherCommander.SetRange(55560);
                RadarFixture.Until(delegate { return RadarFixture.LastSet("Range") == "55560"; }, 10);

                int mark = radar.Mark;
                otherCommander.SetRange(12345);
                // The inner wait gives the index of the 12345 line and the outer one searches from
                // that index, so 2315 must reach the radar after 12345, not before it.
                radar.WaitForLine(radar.WaitForLine(mark, "<- SetRange 12345", 10), "<- SetRange 2315", 10);
                RadarFixture.Until(delegate { return RadarFixture.LastSet("Range") == "2315"; }, 10);

                otherCommander.SetRange(27780);
                RadarFixture.Until(delegate { return RadarFixture.LastSet("Range") == "27780"; }, 10);
            }
        }

        [Fact]
        public void PropertiesConfigurationAndDiagnosticsAreParsedAndDiagnosticsOfWrongLengthAreRefused()
        {
            // A second reader opens and closes first, so the query's answers below must still be
            // parsed after it has come and gone.
            using (RadarState otherReader = new RadarState())
            {
                otherReader.Listen();
                otherReader.Stop();
            }
            using (TraceCapture trace = new TraceCapture())
            {
                NRadarServer.Instance.QueryAllRadar();
                RadarFixture.Until(delegate { return trace.Text.Contains("Diagnostics::TTActive"); }, 10);
                Assert.Contains("Radar Properties Data Received, length 127", trace.Text);
                Assert.Contains("Radar Configuration Data Received, length 64", trace.Text);
                Assert.Contains("Radar Diagnostics Data Received, length =562", trace.Text);

                byte[] shortDiagnostics = new byte[102];
                shortDiagnostics[0] = 0x05;
                shortDiagnostics[1] = 0xC4;
                using (UdpClient radar = new UdpClient())
                {
                    radar.Send(shortDiagnostics, shortDiagnostics.Length, new IPEndPoint(IPAddress.Parse("239.255.20.3"), 47013));
                }
                // 102 bytes are sent, yet the trace must name length 100 against the expected 562;
                // the next assert shows the packet was refused by its length, not as a format
                // error.
                RadarFixture.Until(delegate { return trace.Text.Contains("Not correct length of Radar Diagnostics Data, length = 100; expected length = 562"); }, 10);
                Assert.DoesNotContain("Invalid format", trace.Text);
            }
        }

        [Fact]
        public void EveryModeStateOfTheRadarBecomesTheServersState()
        {
            foreach (NerworkRadarStateEnum reported in Enum.GetValues(typeof(NerworkRadarStateEnum)))
            {
                // Each value starts from a fresh standby state; StateChanged may swap the object
                // through ref, so the assert reads whatever state the variable holds afterwards.
                IRadarState state = new StandByRadarNetworkState(null);
                state.StateChanged(ref state, reported);
                Assert.Equal(reported, state.CurrentState);
            }
        }
    }
}
