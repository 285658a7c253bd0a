/*
 * Checks RangeInfo's range table, ring settings and texts in nautical miles in the test domain. It
 * then checks kilometres and statute miles by running RangeTexts in SlaveDomain nodes, each of
 * which has its own App.config naming another unit.
 */
using System;
using Xunit;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// The range tables in the configured distance unit.
    /// </summary>
    public class RangeInfoTests
    {
        [Fact]
        public void RangesRingsAndTextsInNauticalMiles()
        {
            // 500 lies between 463 and 926 and is matched to the nearer 463. 2414 is 364 from 2778
            // and 562 from 1852, so it gives 2778. 12345 gives 231.5, the same value as the
            // default range.
            Assert.Equal(463, RangeInfo.GetMatchRangeInM(500));
            Assert.Equal(2778, RangeInfo.GetMatchRangeInM(2414));
            Assert.Equal(231.5, RangeInfo.GetMatchRangeInM(12345));
            Assert.Equal(231.5, RangeInfo.GetDefaultRangeInMeters());
            // GetValidRange drops 1000 to 926 and lifts 10 to 231.5. These asserts also show the
            // next-up step stopping at 133344 and the next-down step stopping at 231.5, the ends
            // of the table.
            Assert.Equal(926, RangeInfo.GetValidRange(1000));
            Assert.Equal(231.5, RangeInfo.GetValidRange(10));
            Assert.Equal(1389, RangeInfo.GetNextUpRange(926));
            Assert.Equal(133344, RangeInfo.GetNextUpRange(133344));
            Assert.Equal(463, RangeInfo.GetNextDownRange(926));
            Assert.Equal(231.5, RangeInfo.GetNextDownRange(231.5));
            Assert.Equal(926, RangeInfo.GetValidUpRange(900));
            Assert.Equal(463, RangeInfo.GetValidDownRange(900));
            Assert.Equal(1852, RangeInfo.GetClosestRange(1800, 5556));
            // 2778 splits into 3 rings of 926, and 22224 into 4 rings of 5556.
            Assert.Equal(3, RangeInfo.GetNumberOfRings(2778));
            Assert.Equal(926, RangeInfo.GetRingsInterval(2778));
            int rings;
            double interval;
            RangeInfo.GetRingsSettings(22224, out rings, out interval);
            Assert.Equal(4, rings);
            Assert.Equal(5556, interval);
            Assert.Equal(500, RangeInfo.GetValidRangeForChangedUnit(Common.UnitConversion.DistanceUnitsLarge.Kilometers, 463));

            Assert.Equal("1/8 NM", RangeInfo.GetStrRange(231.5));
            Assert.Equal("3 NM", RangeInfo.GetStrRange(5556));
            // The old range text joins a fraction to NM without a space, but keeps the space after
            // a whole number such as 6.
            Assert.Equal("1/4NM", RangeInfo.GetStrRangeOld(463));
            Assert.Equal("6 NM", RangeInfo.GetStrRangeOld(11112));
            Assert.Equal("Rings Number 3", RangeInfo.GetStrNumberOfRings(2778));
            Assert.Equal("Rings 1/2 NM", RangeInfo.GetStrInterval(2778));
            Assert.Equal("Rings 3 NM", RangeInfo.GetStrIntervalOld(22224));
        }

        [Fact]
        public void RangesAndTextsFollowTheConfiguredUnit()
        {
            using (SlaveDomain kilometers = new SlaveDomain("Kilometers.config"))
            {
                // 2414.016 m is 1.5 statute miles, so the miles node prints "1.5 mi" for it while
                // the kilometre node prints "3 km".
                Assert.Equal(new string[] { "500", "250", "3 km", "Rings 1 km" }, kilometers.Node.Run(typeof(RangeInfoTests), "RangeTexts"));
            }
            using (SlaveDomain miles = new SlaveDomain("Miles.config"))
            {
                Assert.Equal(new string[] { "402", "201", "1.5 mi", "Rings 1/2 mi" }, miles.Node.Run(typeof(RangeInfoTests), "RangeTexts"));
            }
        }

        /// <summary>Run in the other node: the matched range of 463 m, the default range, range and ring texts.</summary>
        public static string[] RangeTexts()
        {
            return new string[] { RangeInfo.GetMatchRangeInM(463).ToString(), RangeInfo.GetDefaultRangeInMeters().ToString(),
                RangeInfo.GetStrRange(2414.016), RangeInfo.GetStrInterval(2414.016) };
        }
    }
}
