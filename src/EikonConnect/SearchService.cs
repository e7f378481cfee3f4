/*
 * Turns the asynchronous search manager into a blocking query. The constructor initializes the
 * manager once and keeps the returned cookie. QuerySync creates a new query for each call,
 * attaches the handler, sends it, and waits inside the shared ApiConnectionService frame. It
 * returns once query_OnUpdate has copied the instrument codes, stopped that frame, and signalled
 * the event.
 */
using EikonConnect.Properties;
using RSearch;
using System;
using System.Collections;
using System.Windows.Threading;

namespace EikonConnect
{
    public partial class SearchService : IDisposable
    {
        RSearchMgr searchMgr;
        RSearchQuery query;
        int cookie;
        public static DispatcherFrame frame;

        public static void PushFrame()
        {
            Dispatcher.ExitAllFrames();
            frame = new DispatcherFrame();
            Dispatcher.PushFrame(frame);
        }

        private void StopFrame() => frame.Continue = false;

        System.Threading.ManualResetEvent resetEventUpdated;
        ArrayList queryResults = new ArrayList();

        public SearchService(RSearchMgr searchMgr)
        {
            this.searchMgr = searchMgr;
            // Every CreateQuery call passes this cookie.
            cookie = searchMgr.Initialize(RSearch_ClientType.RS_CT_EIKON);
        }

        public object[] QuerySync(string query, string criteria, string options)
        {
            // A fresh event for each call, so a signal left by an earlier query cannot release
            // this wait.
            resetEventUpdated = new System.Threading.ManualResetEvent(false);
            this.query = searchMgr.CreateQuery(cookie);
            this.query.OnUpdate += query_OnUpdate;
            this.query.Send(query, criteria, options);
            ApiConnectionService.PushDispatcherFrame();
            // By this point the handler has stopped the frame; the codes are returned as an array
            // in the order received.
            resetEventUpdated.WaitOne();
            return queryResults.ToArray();
        }

        void query_OnUpdate(IRSearchResponse pIrSearchResponse)
        {
            // Only the latest update's codes are kept; a second update replaces the list.
            queryResults.Clear();
            IRSearchInstrumentsList irInstrumentsList = pIrSearchResponse.Instruments;
            for (int i = 0; i < irInstrumentsList.Count; i++)
            {
                // The instruments collection is read from index 1; with Count 3, items 1, 2 and 3
                // are read.
                queryResults.Add(irInstrumentsList[i + 1].Code);
            }

            ApiConnectionService.StopMessagePump();
            resetEventUpdated.Set();
        }

        /// <summary>
        /// Nothing is released; the query and the manager stay referenced by the fields.
        /// </summary>
        public void Dispose()
        {
        }
    }
} 
