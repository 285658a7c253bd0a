/*
 * Snaps radar ranges to fixed steps, gives their range-ring layouts and formats both as text. Each
 * per-unit table row holds a range, a ring count and a ring interval. RangeSettings picks the
 * nautical-mile, mile or kilometre table from the DistanceLarge display unit on every read, so
 * step lookups follow unit changes. _RangeMapping lists the same eleven steps for all three units
 * row by row, so a value can move between units by row index. The string methods instead convert
 * the range into display units, match it against _PredifinedRangeSettings, and print values below
 * one as fractions.
 */
using System;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Common.UnitConversion;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.RadarServer
{
	/// <summary>
	/// Range information which include:
	/// 1. All settings related to range.
	/// 2. Gets extra information for a range. 
	/// </summary>
	public class RangeInfo
	{
		/// <summary>
		/// ranges settings:
		/// 0 range.
		/// 1 rings number.
		/// 2 distance of rings
		/// </summary>
		private static double[][] _PredifinedRangeSettings = new double[][]{
																															new double[]{0.125, 2, 0.0625},
																															new double[]{0.25,	2, 0.125},
																															new double[]{0.50,	4, 0.25},
																															new double[]{0.75,	3, 0.25},
																															new double[]{1.50,	3, 0.50},
																															new double[]{3,			3, 1 },
																															new double[]{6, 		3, 2},
																															new double[]{12, 		4, 3},
 																															new double[]{24, 		4, 6},
 																															new double[]{48, 		4, 12 },
 																															new double[]{72, 		4, 18} ,
 																															new double[]{96, 		4, 24},
 																															new double[]{144, 	4, 36} };
		/// <summary>
		/// ranges settings in m unit.
		/// 
		/// range in
		/// M, KM, NM
		/// </summary>
		private static double[][] _RangeMapping = new double[][]{
													new double[]{201, 250, 231.5},
													new double[]{402, 500, 463},
													new double[]{804, 750, 926},
													new double[]{1207, 1500, 1389},
													new double[]{2414, 3000, 2778},
													new double[]{4828,	6000, 5556},
													new double[]{9656,	12000, 11112},
													new double[]{19312,	24000, 22224},
													new double[]{38624,	48000, 44448},
													new double[]{77248,	96000, 88896},
													new double[]{115872,	144000, 133344}};

		//      range (NM, M, KM)
		private static double[][] _RangeSettingsInNM  = new double[][]{
													new double[]{231.5, 2, 231.5/2.0},
													new double[]{463, 2, 463 / 2.0 },
													new double[]{926, 4, 463},
													new double[]{1389, 3, 1389/3.0},
													new double[]{2778, 3, 926},
													new double[]{5556, 3, 1852},
													new double[]{11112, 3, 3704},
													new double[]{22224, 4, 5556},
													new double[]{44448, 4, 11112},
													new double[]{88896, 4, 22224},
													new double[]{133344, 4, 133344/4.0}};

//      range (NM, M, KM)
		private static double[][] _RangeSettingsInKM = new double[][]{
													new double[]{250, 2, 250/2.0},
													new double[]{500, 4, 250},
													new double[]{750, 3, 250},
													new double[]{1500, 3, 500},
													new double[]{3000, 3, 1000},
													new double[]{6000, 3, 2000},
													new double[]{12000, 4, 3000},
													new double[]{24000, 4, 6000},
													new double[]{48000, 4, 12000},
													new double[]{96000, 4, 24000},
													new double[]{144000, 4, 36000}};

//      range (NM, M, KM)
		private static double[][] _RangeSettingsInM  = new double[][]{
													new double[]{201, 2, 100.5},
													new double[]{402, 2, 201},
													new double[]{804, 4, 1609/4},
													new double[]{1207, 3, 402},
													new double[]{2414, 3, 804},
													new double[]{4828, 3, 1609},
													new double[]{9656, 3, 3218},
													new double[]{19312, 4, 4828},
													new double[]{38624, 4, 9656},
													new double[]{77248, 4, 19312},
													new double[]{115872, 4, 28968}};

		/// <summary>
		/// get current range mappings.
		/// </summary>
		private static double[][] RangeSettings
		{
			// Unit names must match exactly; any other display unit falls back to the
			// nautical-mile table.
			get
			{
				NauticalFormatProvider ui = NauticalFormatProvider.Instance;
				IUnitConversionInformation unit = ui.GetUnitInfo("DistanceLarge");
				string currentUnit = unit.CurrentDisplayUnit;
				switch ( currentUnit )
				{
					case "NauticalMiles" :
						return _RangeSettingsInNM;
					case "Miles":
						return _RangeSettingsInM;
					case "Kilometers":
						return _RangeSettingsInKM;
				}
				return _RangeSettingsInNM;
			}
		}

		/// <summary>
		/// gets converted range which match the range in m.
		/// </summary>
		/// <returns></returns>
		public static double GetMatchRangeInM(double range)
		{
			NauticalFormatProvider ui = NauticalFormatProvider.Instance;
			IUnitConversionInformation unit = ui.GetUnitInfo("DistanceLarge");
			string currentUnit = unit.CurrentDisplayUnit;
			int rangesOffset;
			// Column of _RangeMapping for the current unit; unrecognised units use the mile
			// column.
			switch ( currentUnit )
			{
				case "Miles" :
					rangesOffset = 0;
					break;
				case "Kilometers":
					rangesOffset = 1;
					break;
				case "NauticalMiles":
					rangesOffset = 2;
					break;
				default:
					rangesOffset = 0;
					break;
			}
				
			int len = _RangeMapping.GetLength(0);
			int colLen = _RangeMapping[0].GetLength(0);
			// Compares every cell by exact double equality, so input in any of the three units is
			// found. With Kilometers shown, 2778 matches row 4 and 3000 is returned.
			for ( int i = 0; i < len; i++ )
			{
				for ( int j = 0; j < colLen; j++ )
				{
					if ( _RangeMapping[i][j] == range )
					{
						return _RangeMapping[i][rangesOffset];
					}
				}
			}	
	
			// With no exact match, the smallest step in the current unit is returned, not the
			// nearest.
			return _RangeMapping[0][rangesOffset];
		}

		/// <summary>
		/// get range form all ranges supportted which equal to or less than give range max
		/// </summary>
		/// <param name="max"></param>
		/// <returns></returns>
		public static double GetValidRange(double max)
		{
			// Scans the current table from the top for the largest step not above max. In the
			// kilometre table, max 2000 gives 1500; below the smallest step, the smallest is still
			// returned.
			double [][]rangeList = RangeSettings;
			int len = RangeSettings.GetLength(0);
			for ( int i = len - 1; i >= 0; i-- )
			{
				if ( rangeList[i][0] <= max )
					return rangeList[i][0];
			}
			return rangeList[0][0];
		}

		/// <summary>
		/// gets default range
		/// </summary>
		/// <returns></returns>
		public static double GetDefaultRangeInMeters()
		{
			NauticalFormatProvider ui = NauticalFormatProvider.Instance;
			IUnitConversionInformation unit = ui.GetUnitInfo("DistanceLarge");
			string currentUnit = unit.CurrentDisplayUnit;
			int rangesOffset;
			switch ( currentUnit )
			{
				case "Miles" :
					rangesOffset = 0;
					break;
				case "Kilometers":
					rangesOffset = 1;
					break;
				case "NauticalMiles":
					rangesOffset = 2;
					break;
				default:
					rangesOffset = 0;
					break;
			}

			// Smallest mapping step in the current unit's column, e.g. 250 when Kilometers is
			// shown.
			return _RangeMapping[0][rangesOffset];
		}

		//
		// help functions
		//

		private RangeInfo()
		{
		}

		/// <summary>
		/// gets lower value which nearest to current.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="interval"></param>
		/// <param name="current"></param>
		/// <returns></returns>
		private static double GetNextLow(double source, double interval, double current)
		{
			// Recursively moves current down one interval per call until it is at or below source.
			// With source 1000, interval 463 and current 1852, it goes 1852, 1389, 926 and returns
			// 926. Interval must be positive for it to stop.
			if ( source >= current )
				return current;
			current -= interval;
			return GetNextLow(source, interval, current);
		}

		/// <summary>
		/// gets higher value which nearest to current.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="interval"></param>
		/// <param name="current"></param>
		/// <returns></returns>
		private static double GetNextHigh(double source, double interval, double current)
		{
			// Mirror of GetNextLow: moves current up one interval per call until it reaches or
			// passes source.
			if ( source <= current )
				return current;
			current += interval;
			return GetNextHigh(source, interval, current);
		}

		/// <summary>
		/// fraction list:
		/// 1/16 1/8 1/4 1/2 3/4
		/// 
		/// returns
		/// true: if matched, return fraction string, or return 
		/// false: return error string.
		/// </summary>
		/// <returns></returns>
		private static double[] _FractionInt = new double[]{0.0625, 0.125, 0.25, 0.5, 0.75};
		/// <summary>
		/// Parallel to _FractionInt: entry i is the text for value i, so both arrays must keep the
		/// same length and order.
		/// </summary>
		private static string[] _FractionStr = new string[]{"1/16", "1/8", "1/4", "1/2", "3/4"};
		/// <summary>
		/// Rounds source up to the first listed fraction not below it: 0.3 gives "1/2", and zero or
		/// negatives give "1/16". Values above 0.75 return false with an empty string.
		/// </summary>
		private static bool GetFractionValue(double source,  out string strValue)
		{
			if ( source > 1 )
			{
				strValue = string.Empty;
				return false;
			}
			strValue = string.Empty;
			for ( int i = 0; i < _FractionInt.Length; i++ )
			{
				if ( source <= _FractionInt[i] )
				{
					strValue = _FractionStr[i];
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// gets up 1 level.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static double GetNextUpRange(double source)
		{
			double [][]rangeList = RangeSettings;
			// Rounds half away from zero, then returns the first step strictly above. In the
			// nautical-mile table, 463 gives 926 and 300 gives 463; at or past the largest step,
			// the largest is returned.
			double value = Math.Round(source, 0, MidpointRounding.AwayFromZero);
			int len = RangeSettings.GetLength(0);
			for ( int i = 0; i < len; i++ )
				if ( rangeList[i][0] > value )
					return rangeList[i][0];
			return rangeList[rangeList.Length - 1][0];
		}

		/// <summary>
		/// gets donw 1 level.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static double GetNextDownRange(double source)
		{
			// Rounds half to even, unlike GetNextUpRange, then returns the largest step strictly
			// below. In the nautical-mile table, 926 gives 463; at or below the smallest step, the
			// smallest is returned.
			double rangeRounded = Math.Round(source, 0, MidpointRounding.ToEven);
			double [][]tempList = RangeSettings;
			int len = RangeSettings.GetLength(0);
			for ( int i = len - 1; i >= 0; i-- )
				if ( tempList[i][0] < rangeRounded )
					return tempList[i][0];
			return tempList[0][0];
		}

		
		/// <summary>
		/// gets the closest range to the source.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static double GetClosestRange(double source, double max)
		{
			// The interval comes from the ring layout of max, not of source. low counts down from
			// max and high counts up from 0; ties go to low. In the nautical-mile table, max 5556
			// gives interval 1852, and source 2000 gets low 1852 and high 3704, so 1852 is
			// returned.
			double interval = GetRingsInterval(max);
			double low = GetNextLow(source, interval, max);
			double high = GetNextHigh(source, interval, 0);
			if ( source - low > high - source )
				return high;
			return low;
		}

		/// <summary>
		/// gets the nearest up range from the source. e.g.
		/// set source 0.23 returns 0.5
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static double GetValidUpRange(double source)
		{
			// No rounding, so an exact step comes back as it is. In the nautical-mile table, 1000
			// gives 1389; above the largest step, the largest is returned.
			double [][]rangeList = RangeSettings;
			double value = source;
			int len = RangeSettings.GetLength(0);
			for ( int i = 0; i < len; i++ )
				if ( rangeList[i][0] >= value )
					return rangeList[i][0];
			return rangeList[RangeSettings.Length - 1][0];
		}

		/// <summary>
		/// fitler of range change.
		/// </summary>
		/// <param name="newUnits"></param>
		/// <param name="source"></param>
		/// <returns></returns>
		public static double GetValidRangeForChangedUnit(DistanceUnitsLarge newUnits, double source)
		{
			// Finds source as an exact value in any unit column and returns that row's value for
			// newUnits: 1500, in kilometre row 3, with NauticalMiles gives 1389. Other newUnits
			// values take the same row index from the current unit's table, which depends on all
			// tables keeping the same row order. A source with no match comes back unchanged.
			double [][]rangeList = RangeSettings;
			int len = _RangeMapping.GetLength(0), colLen = _RangeMapping[0].GetLength(0);
			for ( int i = 0; i < colLen; i++ )
				for ( int j = 0; j < len; j++ )
				{
					if ( source == _RangeMapping[j][i] )
					{
						DistanceUnitsLarge units = newUnits;
						switch (units)
						{
							case DistanceUnitsLarge.Miles :
								return _RangeMapping[j][0];
							case DistanceUnitsLarge.Kilometers:
								return _RangeMapping[j][1];
							case DistanceUnitsLarge.NauticalMiles:
								return _RangeMapping[j][2];
							default:
								return rangeList[j][0];
						}
					}
				}
			return source;
		}

		/// <summary>
		/// gets valid low range
		/// </summary>
		/// <param name="source"></param>
		public static double GetValidDownRange(double source)
		{
			// Largest step at or below source, or the smallest step when source is below all of
			// them. In the kilometre table, 1000 gives 750.
			double [][]rangeList = RangeSettings;
			double value = source;
			for ( int i = rangeList.GetLength(0) - 1; i >= 0; i-- )
				if ( rangeList[i][0] <= value )
					return rangeList[i][0];
			return rangeList[0][0];
		}

		/// <summary>
		/// get the which range interval match current range.
		/// </summary>
		/// <returns></returns>
		public static double GetRingsInterval(double range)
		{
			// Both branches pick the same row, the first step at or above range. In the kilometre
			// table, 1000 uses row 1500 and returns 500; past the largest step, the last row is
			// used.
			double [][]rangeList = RangeSettings;
			int len = rangeList.GetLength(0);
			for ( int i = 0; i < len; i++ )
			{
				if ( rangeList[i][0] == range )
					return rangeList[i][2];
				else if ( rangeList[i][0] > range )
					return rangeList[i][2];
			}
			return rangeList[RangeSettings.Length - 1][2];
		}

		/// <summary>
		/// get ring count and interval.
		/// </summary>
		/// <param name="range"></param>
		/// <param name="ringsNumber"></param>
		/// <param name="interval"></param>
		public static void GetRingsSettings(double range, out int ringsNumber, out double interval)
		{
			// Picks the row as GetRingsInterval does and sets both out values on every path. In
			// the kilometre table, 3000 gives 3 rings of 1000.
			double [][]rangeList = RangeSettings;
			int len = rangeList.GetLength(0);
			for ( int i = 0; i < len; i++ )
			{
				if ( rangeList[i][0] == range )
				{
					ringsNumber = (int)rangeList[i][1];
					interval = rangeList[i][2];
					return;
				}
				else if ( rangeList[i][0] > range )
				{
					ringsNumber = (int)rangeList[i][1];
					interval = rangeList[i][2];
					return;
				}
			}
			ringsNumber = (int)rangeList[RangeSettings.Length - 1][1];
			interval = rangeList[RangeSettings.Length - 1][2];
		}

		/// <summary>
		/// gets rings number from current range.
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public static int GetNumberOfRings(double range)
		{
			// Same row choice, returning only the ring count: 800 in the nautical-mile table picks
			// row 926 and returns 4.
			double [][]rangeList = RangeSettings;
			int len = rangeList.GetLength(0);
			for ( int i = 0; i < len; i++ )
			{
				if ( rangeList[i][0] == range )
					return (int)rangeList[i][1];
				else if ( rangeList[i][0] > range )
					return (int)rangeList[i][1];
			}
			return (int)rangeList[RangeSettings.Length - 1][1];
		}


		/// <summary>
		/// gets str of range.
		/// such as 1/16 NM, 0.12 NM
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		/// 
		public static string GetStrRange(double range)
		{
			double result = _PredifinedRangeSettings[0][0];
			int splitsCount = _PredifinedRangeSettings.GetLength(0);
			NauticalFormatProvider ui = NauticalFormatProvider.Instance;
			IUnitConversionInformation unit = ui.GetUnitInfo("DistanceLarge");
			// Converts range from the invariant unit so it can be compared with
			// _PredifinedRangeSettings, whose entries are in display units.
			double rangeConverted = Convert.ToDouble(unit.ConvertFromInvariant(range));
			string currentUnit = unit.CurrentDisplayUnitDisplayString;

			// Stops at the first row at or above the converted value; if none qualifies, result is
			// left on the last row. For example, 0.2 stops at 0.25.
			for ( int i = 0; i < splitsCount; i++ )
			{
				result = _PredifinedRangeSettings[i][0];
				if ( rangeConverted <= _PredifinedRangeSettings[i][0] )
					break;
			}
			
			// Every table range below one (0.125, 0.25, 0.5, 0.75) appears in _FractionInt, so
			// 0.25 prints as "1/4" followed by the unit string.
			if ( result < 1 )
			{
				for ( int i = 0; i < _FractionInt.Length; i++ )
				{
					if ( result <= _FractionInt[i] )
					{
						return string.Format("{0} {1}", _FractionStr[i], currentUnit);
					}
				}
				return string.Format("{0} {1}", result, currentUnit);
			}
			
			// Ranges of one and above print with string.Format's default number formatting, then a
			// space and the unit string.
			return string.Format("{0} {1}", result, currentUnit);
		}

		/// <summary>
		/// gets str of range.
		/// such as 1/16 NM, 0.12 NM
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public static string GetStrRangeOld(double range)
		{
			NauticalFormatProvider ui = NauticalFormatProvider.Instance;
			IUnitConversionInformation unit = ui.GetUnitInfo("DistanceLarge");
			string displayUnit = unit.CurrentDisplayUnitDisplayString;
			string result;
			// Does no table lookup: a converted value up to 0.75 is rounded up to a fraction and
			// joined to the unit with no space. Anything else goes to the NauticalFormatProvider
			// DistanceLarge pattern.
			if ( GetFractionValue(Convert.ToDouble(unit.ConvertFromInvariant(range)), out result) )
			{
				return string.Format("{0}{1}", result, displayUnit);
			}

			return string.Format(ui, "{0:ns.DistanceLarge.+u[0.##]}", range);
		}

		/// <summary>
		/// gets rings info.
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public static string GetStrNumberOfRings(double range)
		{
			double result = _PredifinedRangeSettings[0][1];
			int splitsCount = _PredifinedRangeSettings.GetLength(0);
			NauticalFormatProvider ui = NauticalFormatProvider.Instance;
			IUnitConversionInformation unit = ui.GetUnitInfo("DistanceLarge");
			double rangeConverted = Convert.ToDouble(unit.ConvertFromInvariant(range));

			// Same row choice as GetStrRange but takes the ring-count column. A converted range of
			// 10 stops at row 12 and yields 4, printed after the LT.Get("Rings Number") text.
			for ( int i = 0; i < splitsCount; i++ )
			{
				result = _PredifinedRangeSettings[i][1];
				if ( rangeConverted <= _PredifinedRangeSettings[i][0] )
					break;
			}
			return string.Format("{0} {1}", LT.Get("Rings Number"), result);
		}

		/// <summary>
		/// gets rings interval.
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public static string GetStrIntervalOld(double range)
		{
			// The interval comes from the current unit's step table and is then converted for the
			// fraction test. Fraction results omit the LT.Get("Rings") text, which only the
			// provider-formatted branch includes.
			double value = GetRingsInterval(range);
			NauticalFormatProvider ui = NauticalFormatProvider.Instance;
			IUnitConversionInformation unit = ui.GetUnitInfo("DistanceLarge");
			string displayUnit = unit.CurrentDisplayUnitDisplayString;
			string result;
			
			if ( GetFractionValue(Convert.ToDouble(unit.ConvertFromInvariant(value)), out result) )
			{
				return string.Format("{0}{1}", result, displayUnit);
			}

			return string.Format(ui, "{0} {1:ns.DistanceLarge.+u[0.##]}", LT.Get("Rings"), value);
		}

		/// <summary>
		/// gets rings interval.
		/// </summary>
		/// <param name="rangeInM"></param>
		/// <returns></returns>
		public static string GetStrInterval(double rangeInM)
		{
			double result = _PredifinedRangeSettings[0][2];
			int splitsCount = _PredifinedRangeSettings.GetLength(0);

			NauticalFormatProvider ui = NauticalFormatProvider.Instance;
			IUnitConversionInformation unit = ui.GetUnitInfo("DistanceLarge");
			double rangeConverted = Convert.ToDouble(unit.ConvertFromInvariant(rangeInM));
			string currentUnit = unit.CurrentDisplayUnitDisplayString;

			// Same row choice as GetStrRange, taking the interval column. A converted 1.0 stops at
			// row 1.50, giving 0.50, printed as "1/2" after the LT.Get("Rings") text.
			for ( int i = 0; i < splitsCount; i++ )
			{
				result = _PredifinedRangeSettings[i][2];
				if ( rangeConverted <= _PredifinedRangeSettings[i][0] )
					break;
			}
			if ( result < 1 )
			{
				for ( int i = 0; i < _FractionInt.Length; i++ )
				{
					if ( result <= _FractionInt[i] )
					{
						return string.Format("{0} {1} {2}", LT.Get("Rings"), _FractionStr[i], currentUnit);
					}
				}
				return string.Format("{0} {1} {2}", LT.Get("Rings"), result, currentUnit);
			}

			return string.Format("{0} {1} {2}", LT.Get("Rings"), result, currentUnit);
		}

  }
}
