using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Torrimex.Navsuite.RadarServer.Tests
{
    /// <summary>
    /// A program of this solution run with mono (the radar network module stand-in or the server),
    /// with its output lines kept so that tests can wait for them.
    /// </summary>
    public sealed class RadarModuleProcess : IDisposable
    {
        private readonly List<string> _Lines = new List<string>();
        private readonly Process _Process;

        private RadarModuleProcess(string exe, string arguments, string locale)
        {
            // The program path is quoted so that spaces survive. The arguments are appended as
            // given.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
            if (locale != null)
            {
                // Only set when a locale is given; otherwise the child inherits this process's
                // environment.
                start.EnvironmentVariables["LC_ALL"] = locale;
            }
            // Relative paths such as DataCache resolve against the program's own folder.
            start.WorkingDirectory = Path.GetDirectoryName(exe);
            // Redirecting output requires UseShellExecute to be false.
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            _Process = new Process();
            _Process.StartInfo = start;
            // Standard output and error feed one list. The relative order of lines from the two
            // streams is not guaranteed.
            _Process.OutputDataReceived += OnLine;
            _Process.ErrorDataReceived += OnLine;
            _Process.Start();
            _Process.BeginOutputReadLine();
            _Process.BeginErrorReadLine();
        }

        /// <summary>Starts the radar network module stand-in in the mode and waits until it listens.</summary>
        public static RadarModuleProcess StartRadar(string mode)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // The build configuration is the parent folder name: from bin/Debug/net48/ it is
            // "Debug". Five levels up from net48 reach the folder holding "stubs".
            string configuration = new DirectoryInfo(bin).Parent.Name;
            string exe = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", "..", "..", "stubs", "RadarNetworkModule", "bin", configuration, "net48", "RadarNetworkModule.exe"));
            RadarModuleProcess radar = new RadarModuleProcess(exe, mode, null);
            // Returns only once the radar logs that it is running, so callers can send to it at
            // once.
            radar.WaitForLine(0, "radar network module running", 20);
            return radar;
        }

        /// <summary>
        /// Starts a copy of the built radar server program in a folder of its own, whose configuration is the
        /// server's App.config with the power-on action given, under a German locale (de_DE).
        /// </summary>
        public static RadarModuleProcess StartServer(string powerOnAction)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // A new folder for each start, so runs never share DataCache files. It is not deleted
            // here.
            string folder = Path.Combine(Path.GetTempPath(), "RadarServer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "DataCache"));
            File.Copy(Path.Combine(bin, "RadarServer.exe"), Path.Combine(folder, "RadarServer.exe"));
            File.Copy(Path.Combine(bin, "DataCache", "RadarSettingsData.xml"), Path.Combine(folder, "DataCache", "RadarSettingsData.xml"));
            // Only the exact text with value "Standby" is replaced. Any other text in the config
            // leaves the power-on action unchanged, without an error.
            File.WriteAllText(Path.Combine(folder, "RadarServer.exe.config"), File.ReadAllText(Path.Combine(bin, "RadarServer.exe.config"))
                .Replace("\"RadarPowerOnAction\" value=\"Standby\"", "\"RadarPowerOnAction\" value=\"" + powerOnAction + "\""));
            // de_DE uses a comma as decimal separator, so the server runs with non-invariant
            // number formatting.
            return new RadarModuleProcess(Path.Combine(folder, "RadarServer.exe"), string.Empty, "de_DE.UTF-8");
        }

        /// <summary>The number of lines so far; a mark for <see cref="WaitForLine"/>.</summary>
        public int Mark
        {
            get { lock (_Lines) { return _Lines.Count; } }
        }

        /// <summary>The lines from the mark on.</summary>
        public List<string> LinesSince(int mark)
        {
            lock (_Lines)
            {
                // Throws if the mark is past the current count.
                return _Lines.GetRange(mark, _Lines.Count - mark);
            }
        }

        /// <summary>Waits for a line from the mark on that holds the text; returns its index.</summary>
        public int WaitForLine(int mark, string text, int seconds)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            lock (_Lines)
            {
                while (true)
                {
                    // The line at the mark itself is searched. A returned index passed back as the
                    // mark can therefore match that same line again.
                    for (int i = mark; i < _Lines.Count; i++)
                    {
                        if (_Lines[i].Contains(text))
                        {
                            return i;
                        }
                    }
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        throw new TimeoutException(string.Format("No line with '{0}' within {1} s. Lines:{2}{3}", text, seconds,
                            Environment.NewLine, string.Join(Environment.NewLine, _Lines.GetRange(Math.Max(mark, _Lines.Count - 40), Math.Min(40, _Lines.Count - mark)).ToArray())));
                    }
                    // Releases the lock until OnLine pulses or the remaining time runs out. The
                    // time left is recomputed on every pass, so the total wait stays within the
                    // seconds.
                    Monitor.Wait(_Lines, left);
                }
            }
        }

        /// <summary>Sends SIGTERM and waits for the exit; returns the exit code.</summary>
        public int Terminate()
        {
            // SIGTERM lets the program shut down in order; Kill follows only after 20 s.
            Mono.Unix.Native.Syscall.kill(_Process.Id, Mono.Unix.Native.Signum.SIGTERM);
            if (!_Process.WaitForExit(20000))
            {
                _Process.Kill();
            }
            // Waiting without a timeout also waits for the redirected output to end, so the last
            // lines are captured.
            _Process.WaitForExit();
            return _Process.ExitCode;
        }

        /// <summary>Stops the program.</summary>
        public void Dispose()
        {
            if (!_Process.HasExited)
            {
                Terminate();
            }
            _Process.Dispose();
        }

        private void OnLine(object sender, DataReceivedEventArgs e)
        {
            // Null data marks the end of a stream and is not kept as a line.
            if (e.Data == null)
            {
                return;
            }
            lock (_Lines)
            {
                _Lines.Add(e.Data);
                Monitor.PulseAll(_Lines);
            }
        }
    }
}
