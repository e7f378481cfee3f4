/*
 * Fetches daily values of one field for one instrument over a date range and prints them as
 * date/value pairs. Each asynchronous step is made blocking with its own dispatcher frame. init
 * creates the data services and waits until OnDataServiceCreated stores the time-series service.
 * run builds and sends the request and waits until the last chunk arrives. Records from every
 * chunk build up in result, which GetTimeSeries prints. The frame is an instance field, separate
 * from ApiConnectionService's static frame.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using ThomsonReuters.Desktop.SDK.DataAccess;
using ThomsonReuters.Desktop.SDK.DataAccess.Common;
using ThomsonReuters.Desktop.SDK.DataAccess.Realtime;
using ThomsonReuters.Desktop.SDK.DataAccess.TimeSeries;

namespace EikonConnect
{
    class TimeSeriesService
    {
        /// <summary>
        /// Null until OnDataServiceCreated runs, so run needs init to have finished first.
        /// </summary>
        private ITimeSeriesDataService timeSeries;
        public DispatcherFrame frame;
        StringBuilder result = new StringBuilder();
        /// <summary>
        /// Counts appended records across all chunks.
        /// </summary>
        int num = 0;
        private ITimeSeriesDataRequest request;

        public void GetTimeSeries(string symbol,string view, string field, string start, string end)
        {
            init();
            run(symbol, view, field, start, end);

            Console.WriteLine(result.ToString());
            Console.ReadLine();
        }

        public void run(string symbol,string view, string field, string start, string end)
        {
            // Convert.ToDateTime parses start and end with the current culture and throws
            // FormatException on text it cannot read.
            request = timeSeries.SetupDataRequest()
             .WithRic(symbol)
             .WithView(view)
             .WithFields(new[] { field })
             .WithInterval(CommonInterval.Daily)
             .From(Convert.ToDateTime(start))
             .To(Convert.ToDateTime(end))
             .OnDataReceived(DataReceivedCallback)
             .CreateAndSend();
               // Waits until DataReceivedCallback sees the last chunk, or StatusReceived sees a
               // state other than Good.
               PushFrame();
            
        }

        public void init()
        {
             // Waits in PushFrame until OnDataServiceCreated stops the frame.
             DataServicesFactory.Create("Curveseries", OnDataServiceCreated);
             PushFrame();

        }

        public void PushFrame(){
            // Asks every frame pushed on the dispatcher to exit before a new one is pushed for
            // this step.
            Dispatcher.ExitAllFrames();
            frame = new DispatcherFrame();
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Ends whichever frame PushFrame created last.
        /// </summary>
        void StopFrame() => frame.Continue = false;

        public void RealTimeDataError(string feed, RealtimeDataError error)
        {
            Console.WriteLine("### RealTimeDataError: {0} ####", feed);
            Console.WriteLine("Error: {0}", error.Message);
        }

        public void StatusReceived(string feed, InstrumentStateUpdate status)
        {
            Console.WriteLine("### StatusReceived: {0} ####", feed);
            Console.WriteLine("### {0}: {1}", status.Ric, status.InstrumentState);

            // Any state other than Good ends the current wait, the same way a last chunk does.
            if (status.InstrumentState != InstrumentState.Good)
            {
                StopFrame();
            }
        }

        public void OnDataServiceCreated(IDataServices dataservices)
        {
            timeSeries = dataservices.TimeSeries;
            StopFrame();
        }

        private void DataReceivedCallback(DataChunk chunk)
        {
            var partDelimiter = "!|%";
            var itemDelimiter = "%|!";
            foreach (var tick in chunk.Records.ToTickRecords())
            {
                // Only the first value of each record is used.
                var value = tick.Values.ToArray()[0].ToString();
                // Only values that parse as double under the current culture are kept; for example
                // "12.5" is kept and "N/A" is skipped.
                if (double.TryParse(value, out _)){
                    if(value!=""){
                        // num counts the records written from every chunk, so no separator precedes
                        // the first one even if earlier records were skipped.
                        if (num != 0) result.Append(itemDelimiter);
                        // Each record becomes its short date in the current culture, then "!|%",
                        // then the value; records are joined by "%|!".
                        result.Append(tick.Timestamp.Value.ToShortDateString()).Append(partDelimiter).Append(value);
                        num++;
                    }
                }

                
            }

            // Earlier chunks return here and leave the frame running, so more chunks can arrive.
            if (chunk.IsLast == false) return;
            request = null;
            StopFrame();
        }


        
    } 
}
