/*
 * Checks that a SlaveDomain node runs commands on the master's queue through RadarServerFacade.
 * The radar process, the master's settings and the name of the running thread show where each
 * command ran. An offline master gives MasterStatusException, and exceptions cross remoting either
 * unchanged or wrapped.
 */
using System;
using Torrimex.Navsuite.RadarCommands;
using Torrimex.Navsuite.ServerCommon;
using Torrimex.Navsuite.ServerStatusTracking;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// Commands from a slave node run on the master through RadarServerFacade and remoting.
    /// </summary>
    [Collection("Radar")]
    public class RemoteCommandTests
    {
        private readonly RadarFixture _Fixture;

        public RemoteCommandTests(RadarFixture fixture)
        {
            _Fixture = fixture;
            // Every test here needs the master that the slave nodes reach.
            TestMaster.Ensure();
        }

        [Fact]
        public void SlaveRunsRadarCommandsOnTheMastersQueue()
        {
            using (SlaveDomain slave = new SlaveDomain("Slave.config"))
            {
                Assert.False(slave.Node.IsMaster);
                int mark = _Fixture.Radar.Mark;
                slave.Node.Execute(new RemoveTargetCommand(4242));
                // CancelTarget 4242 reaching the radar process shows that the command ran in the
                // master, which is the side that talks to the radar.
                _Fixture.Radar.WaitForLine(mark, "<- CancelTarget 4242", 10);

                slave.Node.Execute(new RadarSetRangeRiderForSeaCommand());
                Assert.Equal("True", RadarFixture.LastSet("RangeRiderSeaActive"));
                slave.Node.Execute(new RadarResetRangeRiderForSeaCommand(0));
                Assert.Equal("False", RadarFixture.LastSet("RangeRiderSeaActive"));
                // The returned name is that of the master's queue thread, the same thread the
                // facade uses on the master.
                Assert.Equal("RadarServer", slave.Node.Execute(new ThreadNameCommand()));
            }
        }

        [Fact]
        public void OnTheMasterTheFacadeRunsTheCommandOnTheLocalQueue()
        {
            // Even locally, the command runs on the RadarServer thread, not on the test's thread.
            Assert.Equal("RadarServer", RadarServerFacade.ExecuteCommand(new ThreadNameCommand()));
        }

        [Fact]
        public void OfflineMasterGivesAMasterStatusException()
        {
            using (SlaveDomain slave = new SlaveDomain("OfflineSlave.config"))
            {
                Assert.Throws<MasterStatusException>(delegate { slave.Node.Execute(new ThreadNameCommand()); });
            }
        }

        [Fact]
        public void CommandExceptionsCrossRemotingAsTheyAreOrAsSerializableException()
        {
            using (SlaveDomain slave = new SlaveDomain("Slave.config"))
            {
                InvalidOperationException serializable = Assert.Throws<InvalidOperationException>(delegate { slave.Node.Execute(new ThrowingCommand(true)); });
                Assert.Equal("radar busy", serializable.Message);
                // UnserializableException has no [Serializable], so it comes back as a
                // SerializableException carrying its type name, its message and the stack trace of
                // ThrowingCommand.Execute.
                SerializableException wrapped = Assert.Throws<SerializableException>(delegate { slave.Node.Execute(new ThrowingCommand(false)); });
                Assert.Contains(typeof(UnserializableException).FullName, wrapped.Message);
                Assert.Contains("not for the wire", wrapped.Message);
                Assert.Contains("ThrowingCommand.Execute", wrapped.StackTrace);
            }
        }
    }
}
