// Stand-in for the terminal's EikonDesktopDataAPI COM library, written for this program.
using System;
using Dex2;
using RSearch;
using Stubs;

namespace EikonDesktopDataAPI
{
    public enum EEikonStatus
    {
        Disconnected,
        Connected,
        LocalMode,
        Offline,
        Disconnected_No_license_agreement_sign_off
    }

    public class EikonDesktopDataAPI
    {
        public event Action<EEikonStatus> OnStatusChanged;

        /// <summary>
        /// This stub always reports Connected, whatever the terminal's real state.
        /// </summary>
        public void Initialize() => TerminalData.Deliver(() => OnStatusChanged?.Invoke(EEikonStatus.Connected));

        public RSearchMgr CreateRSearchMgr() => new RSearchMgr();

        public Dex2Mgr CreateDex2Mgr() => new Dex2Mgr();
    }
}
