/*
 * Connects to the desktop data API and blocks the constructor until the first status callback
 * arrives. The constructor registers the handler and calls Initialize. It then pushes a dispatcher
 * frame that pumps on the calling thread until the handler ends the frame and signals the event.
 * The static Frame is shared with SearchService and TRService. They push it through
 * PushDispatcherFrame and end it through StopMessagePump, so only one such wait can run at a time.
 */
using System;
using System.Windows.Threading;
using Dex2;
using EikonDesktopDataAPI;
using RSearch;

namespace EikonConnect
{
    public partial class ApiConnectionService
    {
        /// <summary>
        /// Null whenever no tracked frame is active; GetDispatcherFrame creates it on demand.
        /// </summary>
        public static DispatcherFrame Frame;
        /// <summary>
        /// Set once by the status handler and never reset, so it only gates the first status.
        /// </summary>
        private readonly System.Threading.ManualResetEvent resetEventInitialize = new System.Threading.ManualResetEvent(false);

        public readonly EikonDesktopDataAPI.EikonDesktopDataAPI eikonApi = new EikonDesktopDataAPI.EikonDesktopDataAPI();

        public EikonDesktopDataAPI.EikonDesktopDataAPI Instance => eikonApi;

        public ApiConnectionService()
        {
            // The handler is attached inside Connect before Initialize, so a status raised from
            // inside Initialize still reaches it.
            Connect();
            // Blocks here, pumping messages, until EikonApiOnStatusChanged sets Continue to false.
            PushDispatcherFrame();
            resetEventInitialize.WaitOne();
        }

        private void Connect()
        {
            eikonApi.OnStatusChanged += EikonApiOnStatusChanged;
            eikonApi.Initialize();
        }

        private void EikonApiOnStatusChanged(EEikonStatus eStatus)
        {
            // Every listed status, Disconnected and Offline included, ends the wait the same way;
            // the constructor is not told which status came. An unlisted value throws before the
            // frame is stopped or the event is set.
            switch (eStatus)
            {
                case EEikonStatus.Connected:
                   break;
                case EEikonStatus.Disconnected:
                   break;
                case EEikonStatus.LocalMode:
                    break;
                case EEikonStatus.Offline:
                    break;
                case EEikonStatus.Disconnected_No_license_agreement_sign_off:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(eStatus));
            }

            // The frame is stopped before the event is set, so the pushed frame has returned by
            // the time WaitOne runs.
            StopMessagePump();
            resetEventInitialize.Set();
        }

        public static void PushDispatcherFrame() => Dispatcher.PushFrame(GetDispatcherFrame());

        /// <summary>
        /// Leaves the frame loop, if one is tracked, and clears Frame, so the next GetDispatcherFrame
        /// creates a fresh one.
        /// </summary>
        public static void StopMessagePump()
        {
            if (Frame != null) Frame.Continue = false;
            Frame = null;
        }

        /// <summary>
        /// Repeated calls return the same frame until StopMessagePump clears it.
        /// </summary>
        public static DispatcherFrame GetDispatcherFrame() => Frame ?? (Frame = new DispatcherFrame());

    }
}
