// Stand-in for the terminal, written for this program: reads the records of EikonData.txt and
// delivers callbacks as the terminal does, through the calling thread's dispatcher after the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;

namespace Stubs
{
    public static class TerminalData
    {
        static readonly string DataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EikonData.txt");

        /// <summary>The tab-separated fields of each record of the given kind, in file order.</summary>
        public static IEnumerable<string[]> Records(string kind) =>
            File.ReadLines(DataFile)
                .Where(line => line.Length != 0 && !line.StartsWith("#"))
                .Select(line => line.Split('\t'))
                .Where(fields => fields[0] == kind);

        public static void Deliver(Action callback) =>
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, callback);
    }
}
