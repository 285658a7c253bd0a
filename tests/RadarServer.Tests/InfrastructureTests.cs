/*
 * Exercises the shared pieces the radar server is built on, each through the server-side class
 * that uses it, and takes no RadarFixture. It covers settings written by
 * RadarGlobalSettingsUpdater and read back by RadarGlobalSettingsLoader through the DataCache, row
 * deletion in the RadarTargets dataset, and event delivery through EventMediatorFacade. It also
 * covers the command queue behind RadarServerSingleton, and globe and vector arithmetic. Tests
 * that change cached settings save the old values first and write them back in a finally block, so
 * later tests see the settings as they were.
 */
using System;
using System.Data;
using System.Threading;
using Torrimex.Navsuite.CommandQueue;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.EventMediatorPublishableEvents;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.ServerCommon;
using Torrimex.Toolkit.SettingsLoader;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The parts that the radar server rests on, through the server code that uses them.
    /// </summary>
    public class InfrastructureTests
    {
        [Fact]
        public void SettingsUpdatedThroughTheDataCacheAreReadBackByTheLoader()
        {
            RadarGlobalSettingsUpdater updater = new RadarGlobalSettingsUpdater();
            using (RadarGlobalSettingsLoader loader = new RadarGlobalSettingsLoader())
            {
                // Both the last-set and the default value are saved before any change, and the
                // finally block writes each back with the matching flag, false for last-set and
                // true for default.
                string lastSet = loader.GetLastSetValue("GZSensitivity");
                string defaultValue = loader.GetDefaultValue("GZSensitivity");
                try
                {
                    // With false the updater writes the last-set value, and GetValue is expected
                    // to return that same value; with true, two lines down, it writes the default
                    // instead.
                    updater.Update("GZSensitivity", "42", false);
                    Assert.Equal("42", loader.GetLastSetValue("GZSensitivity"));
                    Assert.Equal("42", loader.GetValue("GZSensitivity"));
                    updater.Update("GZSensitivity", "7", true);
                    Assert.Equal("7", loader.GetDefaultValue("GZSensitivity"));
                    // A setting name that doesn't exist is passed on purpose: the test only needs
                    // the call to return without throwing.
                    updater.Update("NoSuchSetting", "1", false);
                }
                finally
                {
                    updater.Update("GZSensitivity", lastSet, false);
                    updater.Update("GZSensitivity", defaultValue, true);
                }
                // A setting this test never writes is expected to keep its configured default
                // after all the writes above.
                Assert.Equal("239.255.20.1", loader.GetDefaultValue("SimulatorUDPRadarCommanderAddress"));
            }
        }

        [Fact]
        public void OneUpdaterSharedByThreadsWritesEachValueUnderItsOwnName()
        {
            RadarGlobalSettingsUpdater updater = new RadarGlobalSettingsUpdater();
            // The handler below is attached to the Setting table of this cached dataset, so it
            // sees the row changes made by the updater on both threads.
            RadarSettingsData settings = (RadarSettingsData)DataCache.Instance.GetDataSet(typeof(RadarSettingsData));
            string[] names = new string[] { "STCRange", "ControlSTCRange" };
            // Saved before the threads overwrite both rows, and written back in the finally block.
            string[] saved = new string[] { RadarFixture.LastSet(names[0]), RadarFixture.LastSet(names[1]) };
            int mixed = 0;
            DataRowChangeEventHandler check = delegate(object sender, DataRowChangeEventArgs e)
            {
                string name = (string)e.Row["SettingName"];
                string value = e.Row["SettingLastSetValue"] as string;
                // A crossed write shows up as a row whose value carries the other name's prefix,
                // e.g. row STCRange holding ControlSTCRange#17. Values without # are ignored,
                // since they were not written by this test. STCRange# is not a prefix of
                // ControlSTCRange#, so neither name can be taken for the other.
                if (Array.IndexOf(names, name) >= 0 && value != null && value.Contains("#") && !value.StartsWith(name + "#"))
                {
                    // Interlocked because the handler runs on both worker threads at once.
                    Interlocked.Increment(ref mixed);
                }
            };
            settings.Setting.RowChanged += check;
            try
            {
                Thread[] threads = new Thread[2];
                for (int t = 0; t < threads.Length; t++)
                {
                    // Declared inside the loop body, so each thread's delegate captures its own
                    // name. Capturing t instead would read names[2] once the loop has ended.
                    string name = names[t];
                    threads[t] = new Thread(delegate()
                    {
                        // 3000 writes per thread give the two threads many chances to interleave.
                        for (int i = 0; i < 3000; i++)
                        {
                            updater.Update(name, name + "#" + i, false);
                        }
                    });
                    threads[t].Start();
                }
                foreach (Thread thread in threads)
                {
                    // All threads are joined before the finally block, so the handler is detached
                    // only after every write has been checked.
                    thread.Join();
                }
            }
            finally
            {
                // Detached first, so the two restore writes don't reach the check.
                settings.Setting.RowChanged -= check;
                updater.Update(names[0], saved[0], false);
                updater.Update(names[1], saved[1], false);
            }
            Assert.Equal(0, mixed);
        }

        [Fact]
        public void DeletingATargetFindsItsHistoryRowsThroughTheTypedSelect()
        {
            RadarTargets targets = new RadarTargets();
            for (int id = 1; id <= 2; id++)
            {
                RadarTargets.TargetsRow row = targets.Targets.NewTargetsRow();
                row.ServerTargetId = id;
                row.UpdateTime = DateTime.UtcNow;
                targets.Targets.AddTargetsRow(row);
                for (int i = 0; i < 3; i++)
                {
                    RadarTargets.TargetsHistoryRow history = targets.TargetsHistory.NewTargetsHistoryRow();
                    history.ServerTargetId = id;
                    history.UpdateTime = DateTime.UtcNow;
                    targets.TargetsHistory.AddTargetsHistoryRow(history);
                }
            }
            // Accepting first makes the rows Unchanged, so a delete marks them Deleted rather than
            // removing Added rows outright. The second AcceptChanges then drops the Deleted rows,
            // so Find and Count see the result.
            targets.AcceptChanges();

            new TargetDeleteCacheAccessor(1).AccessCache(targets);
            targets.AcceptChanges();

            Assert.Null(targets.Targets.FindByServerTargetId(1));
            Assert.NotNull(targets.Targets.FindByServerTargetId(2));
            // Three history rows remain, all of target 2; the three of target 1 went with their
            // target.
            Assert.Equal(3, targets.TargetsHistory.Count);
            // DataTable.Select is expected to yield an array of the typed history row class, so
            // casting its result to that array type works.
            Assert.IsType<RadarTargets.TargetsHistoryRow[]>(targets.TargetsHistory.Select("ServerTargetId = 2"));
        }

        [Fact]
        public void PublishCallsTheEventHandlersOfSubscribedObjectsOnTheirThreads()
        {
            Listener listener = new Listener();
            EventMediatorFacade.Subscribe(listener);
            try
            {
                EventMediatorFacade.Publish(new RadarGuardZoneOnOffChanged(2, "true"));
                // The handler without the asynchronous flag has run on the publishing thread
                // before Publish returns.
                Assert.Equal("2 true", listener.Synchronous);
                Assert.Equal(Thread.CurrentThread, listener.SynchronousThread);
                // The handler marked true runs on another thread, so the test waits up to 5000 ms
                // for its signal.
                Assert.True(listener.AsynchronousCalled.Wait(5000));
                Assert.NotEqual(Thread.CurrentThread, listener.AsynchronousThread);
            }
            finally
            {
                EventMediatorFacade.Unsubscribe(listener);
            }
            // Cleared first, so the null check below can only pass if the unsubscribed listener
            // got no call.
            listener.Synchronous = null;
            EventMediatorFacade.Publish(new RadarGuardZoneOnOffChanged(1, "false"));
            Assert.Null(listener.Synchronous);
        }

        [Fact]
        public void LoadSettingsSetsPrivatePropertiesAndGoesOnAfterAFailingOne()
        {
            using (RadarGlobalSettingsLoader loader = new RadarGlobalSettingsLoader())
            {
                Settable target = new Settable();
                // One property of Settable names a setting that doesn't exist. Reaching the
                // asserts shows LoadSettings goes on past it and still calls the private setters
                // of the other three.
                loader.LoadSettings(target);
                Assert.Equal(loader.GetLastSetValue("Range"), target.RangeValue);
                Assert.Equal(loader.GetDefaultValue("Gain"), target.GainValue);
                Assert.Equal("47011", target.PortValue);
            }
        }

        [Fact]
        public void SingletonQueueReturnsTheCommandsResultAndThrowsItsException()
        {
            // ExecuteCommand hands back what the command returned.
            Assert.Equal("RadarServer", RadarServerSingleton.Instance.ExecuteCommand(new ThreadNameCommand()));
            // ThrowingCommand(true) is expected to surface as InvalidOperationException, and
            // ThrowingCommand(false) as SerializableException.
            Assert.Throws<InvalidOperationException>(delegate { RadarServerSingleton.Instance.ExecuteCommand(new ThrowingCommand(true)); });
            Assert.Throws<SerializableException>(delegate { RadarServerSingleton.Instance.ExecuteCommand(new ThrowingCommand(false)); });
            Exception thrown;
            // TryExecuteCommand doesn't throw: it returns null and passes the exception out
            // through the out parameter.
            Assert.Null(RadarServerSingleton.Instance.TryExecuteCommand(new ThrowingCommand(true), out thrown));
            Assert.IsType<InvalidOperationException>(thrown);
        }

        [Fact]
        public void GlobeTravelAndVectorSumGiveKnownValues()
        {
            GlobePoint start = new GlobePoint(Angle.Deg(50), Angle.Deg(4));
            // 1852 * 60 meters is 60 nautical miles, one degree of arc on the nautical-mile curve.
            // Travelling due north from 50°N, 4°E therefore ends at 51°N, 4°E, checked to 9
            // decimals.
            GlobePoint north = GlobeCalc.Instance(Curve.NauticalMile).Travel(start, Angle.Deg(0), Distance.Meters(1852 * 60));
            Assert.Equal(51.0, north.LatAngle.InDeg, 9);
            Assert.Equal(4.0, north.LonAngle.InDeg, 9);
            // On the equator a degree of longitude is also 60 nautical miles, so 30 of them due
            // east give 0.5°E with latitude staying 0.
            GlobePoint east = GlobeCalc.Instance(Curve.NauticalMile).Travel(new GlobePoint(Angle.Deg(0), Angle.Deg(0)), Angle.Deg(90), Distance.Meters(1852 * 30));
            Assert.Equal(0.0, east.LatAngle.InDeg, 9);
            Assert.Equal(0.5, east.LonAngle.InDeg, 9);

            // 3 m/s north plus 4 m/s east makes a 3-4-5 triangle: speed 5 and course atan2(4, 3),
            // about 53.13°. East is the first argument because courses run clockwise from north.
            Vector sum = new Vector(Angle.Deg(0), Speed.MetersPerSecond(3)) + new Vector(Angle.Deg(90), Speed.MetersPerSecond(4));
            Assert.Equal(5.0, sum.Speed.InMetersPerSecond, 9);
            Assert.Equal(Math.Atan2(4, 3) * 180 / Math.PI, sum.Course.InDeg, 9);
            // 1 m/s north plus 1 m/s on course 270 points northwest, expected as 315 rather than
            // -45, so courses come out in the 0 to 360 range.
            Vector west = new Vector(Angle.Deg(0), Speed.MetersPerSecond(1)) + new Vector(Angle.Deg(270), Speed.MetersPerSecond(1));
            Assert.Equal(315.0, west.Course.InDeg, 9);
        }

        /// <summary>
        /// Its handlers are private and carry EventHandler attributes naming the event type. The
        /// second attribute argument, true, marks the handler the test expects on another thread.
        /// The values given to RadarGuardZoneOnOffChanged arrive as the guardZone and on arguments.
        /// </summary>
        private class Listener
        {
            public string Synchronous;
            public Thread SynchronousThread;
            public Thread AsynchronousThread;
            /// <summary>
            /// Lets the test block until the asynchronous handler has run.
            /// </summary>
            public readonly ManualResetEventSlim AsynchronousCalled = new ManualResetEventSlim();

            [EventHandler(typeof(RadarGuardZoneOnOffChanged))]
            private void OnZone(int guardZone, string on)
            {
                Synchronous = guardZone + " " + on;
                SynchronousThread = Thread.CurrentThread;
            }

            [EventHandler(typeof(RadarGuardZoneOnOffChanged), true)]
            private void OnZoneAsynchronously(int guardZone, string on)
            {
                AsynchronousThread = Thread.CurrentThread;
                AsynchronousCalled.Set();
            }
        }

        /// <summary>
        /// Private write-only properties carry SettingsLoader attributes giving a setting name and
        /// which of its values to load. The setters copy into public fields the test can read.
        /// </summary>
        private class Settable
        {
            public string RangeValue;
            public string GainValue;
            public string PortValue;

            [SettingsLoader("NoSuchSetting", ConfigValueEnum.LastSet)]
            private string Missing
            {
                set { }
            }

            [SettingsLoader("Range", ConfigValueEnum.LastSet)]
            private string Range
            {
                set { RangeValue = value; }
            }

            [SettingsLoader("Gain", ConfigValueEnum.Default)]
            private string Gain
            {
                set { GainValue = value; }
            }

            [SettingsLoader("SimulatorUDPRadarCommanderPort", ConfigValueEnum.ToDownload)]
            private string Port
            {
                set { PortValue = value; }
            }
        }
    }
}
