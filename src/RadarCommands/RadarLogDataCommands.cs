using System;
using Torrimex.Navsuite.CommandQueue;

namespace Torrimex.Navsuite.RadarCommands
{
	/// <summary>
	/// Command for enabling or disabling logging of radar spokes data
	/// </summary>
	[Serializable]
	public class RadarLogDataWriteCommand : ICommand
	{
		private bool _LoggingEnabled;

		public Object Execute()
		{
            RadarServer.NRadarServer.Instance.WriteRadarLogData(_LoggingEnabled);
            return null;
		}

		public RadarLogDataWriteCommand(bool enable)
		{
			_LoggingEnabled=enable;
		}
	}

	/// <summary>
	/// Radar spokes data logging enable command
	/// </summary>
    [Serializable]
	public class RadarLoggingSpokesEnableCommand : ICommand
	{
		private int _LoggingEnabled;
		
		public Object Execute()
		{
            RadarServer.RadarLogger.Instance.SpokesLogging = _LoggingEnabled != 0;
            return null;
		}

		public RadarLoggingSpokesEnableCommand(int enable)
		{
			_LoggingEnabled=enable;
		}
	}

	/// <summary>
	/// Radar state data logging enable command
	/// </summary>
    [Serializable]
	public class RadarLoggingRadarStateDataEnableCommand : ICommand
	{
		private int _LoggingEnabled;
		
		public Object Execute()
		{
            RadarServer.RadarLogger.Instance.RadarStateDataLogging = _LoggingEnabled != 0;
            return null;
		}

		public RadarLoggingRadarStateDataEnableCommand(int enable)
		{
			_LoggingEnabled=enable;
		}
	}

	/// <summary>
	/// Target state data logging enable command
	/// </summary>
    [Serializable]
	public class RadarLoggingTargetStateDataEnableCommand : ICommand
	{
		private int _LoggingEnabled;
		
		public Object Execute()
		{
            RadarServer.RadarLogger.Instance.TargetStateDataLogging = _LoggingEnabled != 0;
            return null;
		}
		public RadarLoggingTargetStateDataEnableCommand(int enable)
		{
			_LoggingEnabled=enable;
		}
	}

	/// <summary>
	/// Target alarm data logging enable command
	/// </summary>
    [Serializable]
	public class RadarLoggingTargetAlarmDataEnableCommand : ICommand
	{
		private int _LoggingEnabled;
		public Object Execute()
		{
            RadarServer.RadarLogger.Instance.TargetAlarmDataLogging = _LoggingEnabled != 0;
            return null;
		}

		public RadarLoggingTargetAlarmDataEnableCommand(int enable)
		{
			_LoggingEnabled=enable;
		}
	}

	/// <summary>
	/// Tracked target data logging enable command
	/// </summary>
    [Serializable]
	public class RadarLoggingTargetDataEnableCommand : ICommand
	{
		private int _LoggingEnabled;
		public Object Execute()
		{
            RadarServer.RadarLogger.Instance.TargetDataLogging = _LoggingEnabled != 0;
            return null;
		}

		public RadarLoggingTargetDataEnableCommand(int enable)
		{
			_LoggingEnabled=enable;
		}
	}

	/// <summary>
	/// Get current spokes logging status
	/// </summary>
    [Serializable]
	public class RadarLoggingSpokesGetCommand : ICommand
	{
		public Object Execute()
		{
            return Convert.ToInt32(RadarServer.RadarLogger.Instance.SpokesLogging);
		}

		public RadarLoggingSpokesGetCommand()
		{
		}
	}

	/// <summary>
	/// Get current radar state data logging status
	/// </summary>
    [Serializable]
	public class RadarLoggingRadarStateGetCommand : ICommand
	{
		public Object Execute()
		{
            return Convert.ToInt32(RadarServer.RadarLogger.Instance.RadarStateDataLogging);
		}

		public RadarLoggingRadarStateGetCommand()
		{
		}
	}

	/// <summary>
	/// Get current target state data logging enable status
	/// </summary>
    [Serializable]
	public class RadarLoggingTargetStateGetCommand : ICommand
	{
		public Object Execute()
		{
            return Convert.ToInt32(RadarServer.RadarLogger.Instance.TargetStateDataLogging);
		}

		public RadarLoggingTargetStateGetCommand()
		{
		}
	}

	/// <summary>
	/// Get current target alarm data logging enable status
	/// </summary>
    [Serializable]
	public class RadarLoggingTargetAlarmGetCommand : ICommand
	{
		public Object Execute()
		{
            return Convert.ToInt32(RadarServer.RadarLogger.Instance.TargetAlarmDataLogging);
		}

		public RadarLoggingTargetAlarmGetCommand()
		{
		}
	}

	/// <summary>
	/// Get current tracked target data logging enable status
	/// </summary>
    [Serializable]
	public class RadarLoggingTargetDataGetCommand : ICommand
	{
		public Object Execute()
		{
            return Convert.ToInt32(RadarServer.RadarLogger.Instance.TargetDataLogging);
		}

		public RadarLoggingTargetDataGetCommand()
		{
		}
	}

	/// <summary>
	/// Clear all loggin data
	/// </summary>
    [Serializable]
	public class RadarLoggingClearCommand: ICommand
	{
		public Object Execute()
		{
            RadarServer.RadarLogger.Instance.ClearLogData();
            return null;
		}

		public RadarLoggingClearCommand()
		{
		}
	}
}
