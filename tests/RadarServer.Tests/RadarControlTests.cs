using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The public control calls of NRadarServer reach the radar and save their settings.
    /// </summary>
    [Collection("Radar")]
    public class RadarControlTests
    {
        private readonly RadarFixture _Fixture;

        public RadarControlTests(RadarFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void ControlCallsSendTheirCommandsAndSaveTheirSettings()
        {
            NRadarServer server = NRadarServer.Instance;
            RadarModuleProcess radar = _Fixture.Radar;
            // Waits below start at this mark, so lines sent earlier, such as during
            // initialisation, can't satisfy them.
            int mark = radar.Mark;

            server.SetPower(true);
            server.SetTransmit(true);
            radar.WaitForLine(mark, "-> Mode Transmit", 10);
            // State 2 is the saved value once the radar has answered Mode Transmit; the calls
            // below are made while transmitting.
            RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "2"; }, 10);

            server.SetGain(1, 77, 27780);
            server.SetSTCRange(0, 11, 27780);
            server.SetSTCSea(0, 33, 27780);
            server.SetSTCRain(0, 22, 27780);
            // SetFTC and SetSuperRain send no command of their own. The expected lines show them
            // as SetSTCRain mode 1 value 5 and mode 0 value 6.
            server.SetFTC(5);
            server.SetSuperRain(6);
            server.SetIR(2);
            server.SetTargetExpansion(1);
            server.SetRotation(true);
            server.SetRotationSpeed(3);
            // The call is named SetScanerType; the line it produces is SetScannerType 2.
            server.SetScanerType(2);
            server.SetZeroBearingOffset(15);
            server.SetZeroRangeOffset(7);
            server.SetParkPosition(900);
            server.ConfigBoatAntennaHeight(8000);
            server.ConfigBoatCableLength(10);
            server.ConfigBoatAntennaSubType(2);
            server.ConfigMBSLevel(4);
            server.ConfigMBSRange(5);
            server.SetTimedTransmit(20, 40);
            server.SetTimedTransmitOn(1);
            server.SetSectorTransmit(0, 1, 100, 200);
            server.SetSectorTransmitOn(1, 0);
            server.QueryMode();
            server.QuerySetup();
            server.QueryProperties();
            server.QueryConfiguration();
            server.QueryDiagnostics();
            server.QueryAlarmSetup();
            server.QueryDisplaySetup();
            foreach (string command in new string[] { "SetGain mode 1 value 77", "SetSTCRange mode 0 value 11", "SetSTCSea mode 0 value 33",
                "SetSTCRain mode 0 value 22", "SetSTCRain mode 1 value 5", "SetSTCRain mode 0 value 6", "SetInterferenceReject 2",
                "SetTargetExpansion 1", "SetRotation 1", "SetRotationSpeed 3", "SetScannerType 2", "SetZeroBearingOffset 15",
                "SetZeroRangeOffset 7", "SetParkPosition 900", "ConfigBoatAntennaHeight 8000 mm", "ConfigBoatCableLength 10",
                "ConfigBoatAntennaSubType 2", "ConfigMBSLevel 4", "ConfigMBSRange 5", "SetTimedTransmit transmit 20 s standby 40 s",
                "SetTimedTransmitOn 1", "SetSectorTransmit sector 0 on 1 from 100 to 200", "SetSectorTransmitOn sector 1 on 0",
                "QueryMode", "QuerySetup", "QueryProperties", "QueryConfiguration", "QueryDiagnostics", "QueryAlarmSetup", "QueryDisplaySetup" })
            {
                radar.WaitForLine(mark, "<- " + command, 10);
            }
            // All these cached settings must have these values within 10 s, checked together on
            // each pass.
            RadarFixture.UntilSettings("ControlGain", "1", "Gain", "77", "STCRange", "11", "FTC", "5", "SuperRain", "6", "InterferenceReject", "2", "TargetExpansion", "1");
            RadarFixture.Until(delegate { return RadarFixture.LastSet("STCSea") == "33"; }, 10);

            // A fresh mark, so the standby answer has to come after this point.
            mark = radar.Mark;
            server.SetGain(0, 128, 27780);
            server.SetTransmit(false);
            radar.WaitForLine(mark, "-> Mode StandBy", 10);
            // Gain sent with mode 0 and 128 is expected to be saved as GainManual, alongside State
            // going back to 1.
            RadarFixture.Until(delegate { return RadarFixture.LastSet("State") == "1" && RadarFixture.LastSet("GainManual") == "128"; }, 10);
        }
    }
}
