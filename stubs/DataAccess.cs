// Stand-in for the terminal's .NET data SDK, written for this program: answers views and daily
// series from EikonData.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Stubs;
using ThomsonReuters.Desktop.SDK.DataAccess.Common;
using ThomsonReuters.Desktop.SDK.DataAccess.TimeSeries;

namespace ThomsonReuters.Desktop.SDK.DataAccess
{
    public interface IDataServices
    {
        ITimeSeriesDataService TimeSeries { get; }
    }

    public static class DataServicesFactory
    {
        public static void Create(string name, Action<IDataServices> onCreated) =>
            TerminalData.Deliver(() => onCreated(new DataServices()));

        class DataServices : IDataServices
        {
            public ITimeSeriesDataService TimeSeries { get; } = new TimeSeriesDataService();
        }
    }
}

namespace ThomsonReuters.Desktop.SDK.DataAccess.Common
{
    public enum CommonInterval
    {
        Daily
    }
}

namespace ThomsonReuters.Desktop.SDK.DataAccess.Realtime
{
    public enum InstrumentState
    {
        Good
    }

    public class InstrumentStateUpdate
    {
        public string Ric { get; set; }
        public InstrumentState InstrumentState { get; set; }
    }

    public class RealtimeDataError
    {
        public string Message { get; set; }
    }
}

namespace ThomsonReuters.Desktop.SDK.DataAccess.TimeSeries
{
    public interface ITimeSeriesDataService
    {
        IViewListRequest GetViewList(string ric, Action<IEnumerable<View>> onViews, object state);
        TimeSeriesRequestSetup SetupDataRequest();
    }

    public interface IViewListRequest
    {
    }

    public interface ITimeSeriesDataRequest
    {
    }

    public class View
    {
        public string Name { get; set; }
        public IEnumerable<Interval> Intervals { get; set; }
    }

    public class Interval
    {
        public CommonInterval Type { get; set; }
        public IEnumerable<Field> Fields { get; set; }
    }

    public class Field
    {
        public string Name { get; set; }
    }

    public class DataChunk
    {
        public bool IsLast { get; set; }
        public DataRecords Records { get; set; }
    }

    public class DataRecords
    {
        readonly List<TickRecord> ticks;

        public DataRecords(List<TickRecord> ticks) => this.ticks = ticks;

        public IEnumerable<TickRecord> ToTickRecords() => ticks;
    }

    public class TickRecord
    {
        public DateTime? Timestamp { get; set; }
        public IEnumerable<object> Values { get; set; }
    }

    class TimeSeriesDataService : ITimeSeriesDataService, IViewListRequest
    {
        public IViewListRequest GetViewList(string ric, Action<IEnumerable<View>> onViews, object state)
        {
            var views = TerminalData.Records("view")
                .Where(f => f[1] == ric)
                .Select(f => new View
                {
                    Name = f[2],
                    Intervals = new[]
                    {
                        new Interval
                        {
                            Type = (CommonInterval)Enum.Parse(typeof(CommonInterval), f[3]),
                            Fields = f[4].Split(',').Select(name => new Field { Name = name }).ToList()
                        }
                    }
                })
                .ToList();
            TerminalData.Deliver(() => onViews(views));
            return this;
        }

        public TimeSeriesRequestSetup SetupDataRequest() => new TimeSeriesRequestSetup();
    }

    /// <summary>
    /// Collects a daily series request; CreateAndSend answers it from the data file, with the values
    /// of the requested fields in order, empty for a field that the view doesn't hold.
    /// </summary>
    public class TimeSeriesRequestSetup : ITimeSeriesDataRequest
    {
        string ric, view;
        IEnumerable<string> fields;
        DateTime from, to;
        Action<DataChunk> onDataReceived;

        public TimeSeriesRequestSetup WithRic(string ric) { this.ric = ric; return this; }
        public TimeSeriesRequestSetup WithView(string view) { this.view = view; return this; }
        public TimeSeriesRequestSetup WithFields(IEnumerable<string> fields) { this.fields = fields; return this; }
        /// <summary>
        /// This stub ignores the interval and always answers with the daily records of the data
        /// file, unlike the terminal's SDK, which serves the interval that is asked for.
        /// </summary>
        public TimeSeriesRequestSetup WithInterval(CommonInterval interval) => this;
        public TimeSeriesRequestSetup From(DateTime from) { this.from = from; return this; }
        public TimeSeriesRequestSetup To(DateTime to) { this.to = to; return this; }
        public TimeSeriesRequestSetup OnDataReceived(Action<DataChunk> callback) { onDataReceived = callback; return this; }

        public ITimeSeriesDataRequest CreateAndSend()
        {
            var viewFields = TerminalData.Records("view")
                .Where(f => f[1] == ric && f[2] == view)
                .Select(f => f[4].Split(',').ToList())
                .FirstOrDefault() ?? new List<string>();
            var positions = fields.Select(name => viewFields.IndexOf(name)).ToList();
            var ticks = TerminalData.Records("daily")
                .Where(f => f[1] == ric && f[2] == view)
                .Select(f => new TickRecord
                {
                    Timestamp = DateTime.ParseExact(f[3], "yyyy-MM-dd", CultureInfo.InvariantCulture),
                    Values = positions.Select(i => i > 0 && 3 + i < f.Length ? f[3 + i] : "").ToArray()
                })
                .Where(t => t.Timestamp >= from.Date && t.Timestamp <= to.Date)
                .OrderBy(t => t.Timestamp)
                .ToList();
            // This stub sends the whole series at once, as a single chunk marked last, while the
            // terminal's SDK may split a series over several chunks.
            TerminalData.Deliver(() => onDataReceived(new DataChunk { IsLast = true, Records = new DataRecords(ticks) }));
            return this;
        }
    }
}
