/*
 * Looks up the TR.CommonName field for a list of instrument codes through the Dex2 COM objects and
 * makes the call blocking. getRICName stores its inputs and calls CreateDex2Mgr. That method
 * creates the manager, casts it to IDex2Mgr2 to initialize it with a caller id, builds the data
 * request, and subscribes. getRICName then waits in the shared ApiConnectionService frame until
 * OnUpdate writes RICName and stops the frame. Instance fields carry state between these steps, so
 * getRICName is the entry point; calling CreateDex2Mgr first would use an unset API object.
 */
using System;
using System.Threading;
using Dex2;
using EikonDesktopDataAPI;

namespace EikonConnect
{
    partial class TRService
    {
        /// <summary>
        /// Set by getRICName before CreateDex2Mgr reads it.
        /// </summary>
        private EikonDesktopDataAPI.EikonDesktopDataAPI MyEikonDesktopDataAPI;
        private object[] InstrumentIDList;

        Dex2Mgr MyDex2Mgr = null;
        IDex2Mgr2 MyDex2MgrADC = null;
        int MyDex2Cookie = 0;
        RData MyRData = null;

        /// <summary>
        /// Written only by OnUpdate, and returned by getRICName.
        /// </summary>
        string RICName = "";
        ManualResetEvent resetEventUpdated; 

        /// <summary>
        /// Waits in the shared frame until OnUpdate has filled RICName, then returns it.
        /// </summary>
        public string getRICName(EikonDesktopDataAPI.EikonDesktopDataAPI MyEikonDesktopDataAPI, object[] InstrumentIDList)
        {
            this.InstrumentIDList = InstrumentIDList;
            this.MyEikonDesktopDataAPI = MyEikonDesktopDataAPI;
            CreateDex2Mgr();
            ApiConnectionService.PushDispatcherFrame();
            // The event is created in CreateRData, which runs inside CreateDex2Mgr, so it exists
            // by this line.
            resetEventUpdated.WaitOne();

            return RICName;
        }

        public void CreateDex2Mgr()
        {
            MyDex2Mgr = MyEikonDesktopDataAPI.CreateDex2Mgr();
            // The cast asks the COM object for IDex2Mgr2; an object without that interface makes
            // it throw InvalidCastException.
            MyDex2MgrADC = (IDex2Mgr2)MyDex2Mgr;

            // The cookie returned here is what CreateRData passes to CreateRData; if the manager
            // is null it stays 0.
            if (MyDex2Mgr != null)
                MyDex2Cookie = MyDex2MgrADC.Initialize(DEX2_MetadataCaller.DE_MC_ADC_POWERLINK);

            CreateRData();
            RequestDex2Data();
        }

        private void CreateRData()
        {
            // Created before OnUpdate is attached and Subscribe is called, so the handler always
            // has an event to set.
            resetEventUpdated = new ManualResetEvent(false);
            MyRData = MyDex2Mgr.CreateRData(MyDex2Cookie);
            // Program pairs the output lines with these codes by position.
            MyRData.InstrumentIDList = InstrumentIDList;
            MyRData.FieldList = new object[] { "TR.CommonName" };
            // Attached before RequestDex2Data calls Subscribe.
            MyRData.OnUpdate += OnUpdate;
        }

        private void ReleaseDex2Mgr()
        {
            MyRData = null;
            MyDex2Mgr = null;
        }

        public delegate string UpdateEventHandler(Object sender, EventArgs e);

        /// <summary>
        /// Flattens the two-dimensional data array into one line per row, each cell preceded by a
        /// space; an update without data, such as an error or a timeout, leaves the names empty.
        /// </summary>
        public void OnUpdate(DEX2_DataStatus DataStatus, Object Error)
        {
            var names = "";
            // A Data value that is not an array gives null here, and RICName ends up empty.
            Array array = MyRData.Data as Array;
            if (array != null)
            for (long iRd = array.GetLowerBound(0); iRd <= array.GetUpperBound(0); ++iRd)
            {
                // Bounds are read from the array rather than assumed to start at 0; a 2x1 array
                // {"Alpha"},{"Beta"} gives " Alpha" and " Beta" on separate lines.
                for (long iCmp = array.GetLowerBound(1); iCmp <= array.GetUpperBound(1); ++iCmp)
                    names += " " + array.GetValue(iRd, iCmp);
    
                names += Environment.NewLine;
            }
            RICName = names;
            // As in the other handlers, the frame is stopped before the event is set.
            ApiConnectionService.StopMessagePump();
            resetEventUpdated.Set();

        }
        private void RequestDex2Data()
        {
            if (MyRData != null)
                MyRData.Subscribe();
        }

    }
} 
