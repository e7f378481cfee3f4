// Stand-in for the terminal's RSearch COM library, written for this program: searches the
// instruments of EikonData.txt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Stubs;

namespace RSearch
{
    public enum RSearch_ClientType
    {
        RS_CT_EIKON
    }

    public class RSearchMgr
    {
        public int Initialize(RSearch_ClientType clientType) => 1;

        public RSearchQuery CreateQuery(int cookie) => new RSearchQuery();
    }

    public class RSearchQuery
    {
        public event Action<IRSearchResponse> OnUpdate;

        /// <summary>
        /// Finds the instruments of the query's category whose code or name holds the quoted text
        /// of the criteria (Search:'text'), both ignoring case, at most NBROWS:n of them.
        /// </summary>
        public void Send(string query, string criteria, string options)
        {
            var text = Regex.Match(criteria, "'(.*)'").Groups[1].Value;
            var rows = int.Parse(Regex.Match(options, @"NBROWS:(\d+)").Groups[1].Value);
            var found = TerminalData.Records("instrument")
                .Where(f => f[2].Equals(query, StringComparison.OrdinalIgnoreCase)
                            && (Contains(f[1], text) || Contains(f[3], text)))
                .Take(rows)
                .Select(f => new RSearchInstrument { Code = f[1] })
                .ToList();
            TerminalData.Deliver(() => OnUpdate?.Invoke(new RSearchResponse(found)));
        }

        static bool Contains(string value, string text) =>
            value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public interface IRSearchResponse
    {
        IRSearchInstrumentsList Instruments { get; }
    }

    /// <summary>Items are numbered from 1.</summary>
    public interface IRSearchInstrumentsList
    {
        int Count { get; }
        RSearchInstrument this[int index] { get; }
    }

    public class RSearchInstrument
    {
        public string Code { get; set; }
    }

    class RSearchResponse : IRSearchResponse, IRSearchInstrumentsList
    {
        readonly List<RSearchInstrument> instruments;

        public RSearchResponse(List<RSearchInstrument> instruments) => this.instruments = instruments;

        public IRSearchInstrumentsList Instruments => this;
        public int Count => instruments.Count;
        public RSearchInstrument this[int index] => instruments[index - 1];
    }
}
