using System;
using System.Threading;
using Torrimex.Navsuite.Data.GlobalData;
using Torrimex.Navsuite.DataCaching;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The tests that run against the started server: they share it and the radar beside it.
    /// </summary>
    [CollectionDefinition("Radar")]
    public class RadarCollection : ICollectionFixture<RadarFixture>
    {
    }

    /// <summary>
    /// Starts the radar network module stand-in (Simulator mode, as the test App.config sets the server)
    /// and the server in this process as the program does, and waits for the first initialisation.
    /// </summary>
    public sealed class RadarFixture : IDisposable
    {
        /// <summary>The event mark before the server started.</summary>
        public readonly int StartMark;

        /// <summary>Starts the radar and the server.</summary>
        public RadarFixture()
        {
            // Taken before anything starts, so tests can find the events raised by the first
            // initialisation.
            StartMark = EventRecorder.Instance.Mark;
            // The radar is listening before the server starts, so the server's first packets reach
            // it.
            Radar = RadarModuleProcess.StartRadar("Simulator");
            NRadarServer.Instance.Init();
            NRadarServer.Instance.HandleMasterStartingLocally();
            // Every test in the "Radar" collection relies on starting after this point, with
            // MasterInitialized "true" and State 1.
            Until(delegate { return LastSet("MasterInitialized") == "true" && LastSet("State") == "1"; }, 30);
        }

        /// <summary>The radar network module stand-in.</summary>
        public RadarModuleProcess Radar { get; private set; }

        /// <summary>Stops the radar and starts a new one, as a radar that was lost and came back.</summary>
        public void StopRadar()
        {
            Radar.Dispose();
        }

        /// <summary>Starts the radar again after <see cref="StopRadar"/>.</summary>
        public void StartRadar()
        {
            Radar = RadarModuleProcess.StartRadar("Simulator");
        }

        /// <summary>The last set value of a radar setting.</summary>
        public static string LastSet(string name)
        {
            RadarSettingsData settings = (RadarSettingsData)DataCache.Instance.GetDataSet(typeof(RadarSettingsData));
            lock (settings)
            {
                // An unknown setting name finds no row and throws a NullReferenceException instead
                // of returning null.
                return settings.Setting.FindBySettingName(name).SettingLastSetValue;
            }
        }

        /// <summary>Reads the cached radar targets under their lock.</summary>
        public static T ReadTargets<T>(Func<RadarTargets, T> read)
        {
            RadarTargets targets = (RadarTargets)DataCache.Instance.GetDataSet(typeof(RadarTargets));
            lock (targets)
            {
                return read(targets);
            }
        }

        /// <summary>Waits until the settings, given as name and value pairs, have those last set values.</summary>
        public static void UntilSettings(params string[] namesAndValues)
        {
            Until(delegate
            {
                // Names and values alternate, so the length must be even. An odd length throws on
                // the last name.
                for (int i = 0; i < namesAndValues.Length; i += 2)
                {
                    if (LastSet(namesAndValues[i]) != namesAndValues[i + 1])
                    {
                        return false;
                    }
                }
                return true;
            }, 10);
        }

        /// <summary>Waits until the condition holds; fails after the seconds.</summary>
        public static void Until(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            // The condition is checked before the deadline, so a condition that already holds
            // passes even with zero seconds. Polls every 50 ms.
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "condition not reached within " + seconds + " s");
                Thread.Sleep(50);
            }
        }

        /// <summary>Stops the server and the radar.</summary>
        public void Dispose()
        {
            NRadarServer.Instance.Dispose();
            Radar.Dispose();
        }
    }
}
