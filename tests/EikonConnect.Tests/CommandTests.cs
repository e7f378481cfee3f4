using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace EikonConnect.Tests
{
    /// <summary>
    /// Starts the built EikonConnect.exe under Mono as the front end does, with standard input
    /// closed, and checks the one line that it prints. The terminal is the stand-in in stubs/.
    /// </summary>
    public class CommandTests
    {
        static string Run(params string[] args)
        {
            // The test runs from tests/EikonConnect.Tests/bin/<configuration>/net10.0/.
            var binDirectory = new DirectoryInfo(AppContext.BaseDirectory).Parent;
            var root = binDirectory.Parent.Parent.Parent.Parent.FullName;
            var exe = Path.Combine(root, "src", "EikonConnect", "bin", binDirectory.Name, "net48", "EikonConnect.exe");
            var start = new ProcessStartInfo("mono")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(exe);
            foreach (var arg in args) start.ArgumentList.Add(arg);
            start.Environment["LANG"] = "C.UTF-8";
            using var process = Process.Start(start);
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            if (!process.WaitForExit(30000))
            {
                process.Kill(true);
                Assert.Fail("EikonConnect " + string.Join(" ", args) + " did not end");
            }
            return output.Result;
        }

        [Fact]
        public void SearchPrintsTheMatchingCodesWithTheirNames()
        {
            Assert.Equal("IBM.N!|% International Business Machines Corp%|!IBM.L!|% International Business Machines Corp (London)\n",
                Run("Search", "Equity", "ibm"));
            Assert.Equal("\n", Run("Search", "Equity", "no such instrument"));
        }

        [Fact]
        public void ViewPrintsTheViewsOfACode()
        {
            Assert.Equal("TRDPRC_1%|!Daily%|!CLOSE!|%BID%|!Daily%|!BID\n", Run("View", "IBM.N"));
            Assert.Equal("\n", Run("View", "NO.SUCH"));
        }

        [Fact]
        public void TimeSeriesPrintsTheNumericDaysOfTheRange()
        {
            // 2024-01-10 has no close, so the line starts with the next day.
            Assert.Equal("01/11/2024!|%151.99%|!01/12/2024!|%149.21\n",
                Run("TimeSeries", "IBM.N", "TRDPRC_1", "CLOSE", "2024-01-10", "2024-01-12"));
            // The series is of the field asked for, not the view's first one.
            Assert.Equal("01/10/2024!|%154.60%|!01/11/2024!|%151.95%|!01/12/2024!|%151.99\n",
                Run("TimeSeries", "IBM.N", "TRDPRC_1", "OPEN", "2024-01-10", "2024-01-12"));
        }
    }
}
