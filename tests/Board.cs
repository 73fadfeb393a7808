/*
 * Starts stubs/board.py under python3 on a port path unique to the process and instance. The
 * constructor then waits up to about five seconds for that path to exist. Dispose kills the
 * process and deletes the path. UnderCommaLocale is a separate static helper that swaps the
 * current culture.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;

namespace WELRATRA.Tests
{
    /// <summary>
    /// Runs the board stand-in (stubs/board.py) on a pseudo-terminal for one test class.
    /// </summary>
    public sealed class Board : IDisposable
    {
        /// <summary>
        /// Interlocked.Increment gives each Board in one process its own number, even across
        /// threads.
        /// </summary>
        static int ourCount;
        public readonly string Port;
        readonly Process myProcess;

        public static string Root
        {
            // Without WELRATRA_ROOT, the root is four directories above the working directory.
            get { return Environment.GetEnvironmentVariable("WELRATRA_ROOT") ?? Path.GetFullPath("../../../.."); }
        }

        public Board(bool lSSI, params string[] lRegisters)
        {
            // For example, the second Board in process 1234 gets /tmp/welratra-test-1234-2.
            Port = string.Format("/tmp/welratra-test-{0}-{1}", Process.GetCurrentProcess().Id, Interlocked.Increment(ref ourCount));
            // The script path is quoted against spaces; lSSI adds --ssi before the register
            // arguments.
            string lArgs = "\"" + Path.Combine(Root, "stubs/board.py") + "\" " + Port + (lSSI ? " --ssi " : " ") + string.Join(" ", lRegisters);
            ProcessStartInfo lInfo = new ProcessStartInfo("python3", lArgs);
            lInfo.UseShellExecute = false;
            myProcess = Process.Start(lInfo);
            // 100 tries at 50 ms each gives at most 5 s; if the path never appears, the
            // constructor returns anyway.
            for (int i = 0; i < 100 && !File.Exists(Port); i++)
            {
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs lAction under a locale whose decimal separator is a comma (de-DE).
        /// </summary>
        public static void UnderCommaLocale(Action lAction)
        {
            CultureInfo lCulture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                lAction();
            }
            finally
            {
                // The previous culture comes back even if lAction throws.
                CultureInfo.CurrentCulture = lCulture;
            }
        }

        public void Dispose()
        {
            // Errors are swallowed, for example when the process has already exited.
            try { myProcess.Kill(); myProcess.WaitForExit(2000); } catch { }
            try { File.Delete(Port); } catch { }
        }
    }
}
