/*
 * Lists the views available for one instrument and prints each one as its name, its first
 * interval's type, and the name of that interval's second field. It uses the same two-step frame
 * pattern as TimeSeriesService: init waits for the data services, then run waits for the view-list
 * callback. The delimiters are swapped compared with Search and TimeSeries: parts are joined by
 * "%|!" and items by "!|%".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using ThomsonReuters.Desktop.SDK.DataAccess;
using ThomsonReuters.Desktop.SDK.DataAccess.Common;
using ThomsonReuters.Desktop.SDK.DataAccess.Realtime;
using ThomsonReuters.Desktop.SDK.DataAccess.TimeSeries;

namespace EikonConnect
{
    class ViewService
    {
        private ITimeSeriesDataService timeSeries;
        public DispatcherFrame frame;
        StringBuilder result = new StringBuilder();
        private IViewListRequest viewListRequest;

        public void GetSeriesView(string symbol)
        {
            init();
            run(symbol);

            Console.WriteLine(result.ToString());
            Console.ReadLine();
        }

        public void run(string symbol)
        {
            // The request is kept in the field until ViewsCallback clears it.
            viewListRequest = timeSeries.GetViewList(symbol, ViewsCallback, null);
            PushFrame();
        }

        public void init()
        {
            DataServicesFactory.Create("Curveseries", OnDataServiceCreated);
            // Blocks until OnDataServiceCreated stores the time-series service and stops this
            // frame.
            PushFrame();
        }

        public void PushFrame(){
            // Requests that all frames on the dispatcher exit before this step's frame is pushed.
            Dispatcher.ExitAllFrames();
            frame = new DispatcherFrame();
            Dispatcher.PushFrame(frame);
        }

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

            // A state other than Good ends the current wait early.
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

        private void ViewsCallback(IEnumerable<View> views)
        {
            var partDelimiter = "%|!";
            var itemDelimiter = "!|%";
            var num = 0;
            foreach (var view in views)
            {
                // Only the first interval is reported; a view with no intervals makes First throw
                // InvalidOperationException.
                var interval = view.Intervals.First();
                var fields = interval.Fields.ToArray();
                if (num != 0) result.Append(itemDelimiter);
                // fields[1] is the second field, so fewer than two fields throws
                // IndexOutOfRangeException. A view "A" with fields {x,y} yields "A%|!<type>%|!y".
                result.Append(view.Name).Append(partDelimiter).Append(interval.Type).Append(partDelimiter).Append(fields[1].Name);
                num++;
            }

            // The frame is stopped only after every view has been appended, so run returns with
            // the full list in result.
            viewListRequest = null;
            StopFrame();
        }
    }
}
