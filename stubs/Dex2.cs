// Stand-in for the terminal's Dex2 COM library, written for this program: answers the fields of
// instruments from EikonData.txt.
using System;
using System.Linq;
using Stubs;

namespace Dex2
{
    public class Dex2Mgr : IDex2Mgr2
    {
        public int Initialize(DEX2_MetadataCaller a_caller, object varILogger) => 1;

        public RData CreateRData(int cookie) => new RData();
    }

    public class RData
    {
        public object InstrumentIDList { get; set; }
        public object FieldList { get; set; }
        public object Data { get; private set; }

        public event Action<DEX2_DataStatus, object> OnUpdate;

        /// <summary>
        /// Fills Data with one row an instrument and one column a field: the instrument's name for
        /// TR.CommonName, null for a field that the data file doesn't hold.
        /// </summary>
        public void Subscribe(bool UseCache = true)
        {
            var instruments = (object[])InstrumentIDList;
            var fields = (object[])FieldList;
            var names = TerminalData.Records("instrument").ToLookup(f => f[1], f => f[3]);
            var data = new object[instruments.Length, fields.Length];
            for (int i = 0; i < instruments.Length; i++)
                for (int j = 0; j < fields.Length; j++)
                    if ((string)fields[j] == "TR.CommonName")
                        data[i, j] = names[instruments[i].ToString()].FirstOrDefault();
            Data = data;
            TerminalData.Deliver(() => OnUpdate?.Invoke(DEX2_DataStatus.DE_DS_FULL, null));
        }
    }
}
