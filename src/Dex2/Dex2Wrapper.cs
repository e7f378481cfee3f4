/*
 * Declares the COM interop types for the Dex2 data library. It has two COM-visible enums with
 * fixed numeric values and two imported COM interfaces. IDex2Mgr2 is reached by casting a manager
 * object, as TRService does, and its Initialize returns a cookie. IRData carries instrument and
 * field lists as VARIANT-marshalled objects, a read-only Data property, and Subscribe and Refresh
 * calls. Each Guid attribute binds a declaration to its COM identity.
 */
using System;
using System.Runtime.InteropServices;

namespace Dex2
{
    #region Helper Enums
    [Guid("A5AE81CA-B1A1-4521-8346-4714890C9B47")]
    [ComVisible(true)]
    public enum DEX2_DataStatus
    {
        /// <summary>
        /// Values are set explicitly because COM callers see the raw numbers; the list starts at 1,
        /// so 0 is not a member.
        /// </summary>
        DE_DS_FULL = 0x1,
        DE_DS_PARTIAL = 0x2,
        DE_DS_NULL_ERROR = 0x3,
        DE_DS_NULL_EMPTY = 0x4,
        DE_DS_NULL_TIMEOUT = 0x5
    }
    [Guid("CA349B32-C754-446E-9EA5-FB779DD84C4F")]
    [ComVisible(true)]
    public enum DEX2_MetadataCaller
    {
        /// <summary>
        /// The ADC_ variants are the plain ones plus 4; TRService passes DE_MC_ADC_POWERLINK, which
        /// is 6.
        /// </summary>
        DE_MC_UNKNOWN = 0,
        DE_MC_XTRA = 1,
        DE_MC_POWERLINK = 2,
        DE_MC_RKWM = 3,
        DE_MC_ADC_UNKNOWN = 4,
        DE_MC_ADC_XTRA = 5,
        DE_MC_ADC_POWERLINK = 6,
        DE_MC_ADC_RKWM = 7
    }
    #endregion
    [ComImport]
    [Guid("F66C903B-D93F-49FE-B7C6-294A01B3239B")]
    public interface IDex2Mgr2
    {
        /// <summary>
        /// The logger is optional and marshalled as a VARIANT; TRService omits it.
        /// </summary>
        [DispId(1)]
        Int32 Initialize([In] DEX2_MetadataCaller a_caller,
        [Optional][MarshalAs(UnmanagedType.Struct)][In] Object varILogger);
    }
    [ComImport]
    [Guid("DDEAD50E-4D36-4713-A553-6B365A7621EC")]
    public interface IRData
    {
        /// <summary>
        /// Each accessor repeats the property's DispId so get and set map to the same dispatch
        /// member, and UnmanagedType.Struct passes the object as a VARIANT.
        /// </summary>
        [DispId(1)]
        object InstrumentIDList { [DispId(1)][return: MarshalAs(UnmanagedType.Struct)]get; [DispId(1)][param: MarshalAs(UnmanagedType.Struct), In]set; }
        [DispId(2)]
        object FieldList { [DispId(2)][return: MarshalAs(UnmanagedType.Struct)]get; [DispId(2)][param: MarshalAs(UnmanagedType.Struct), In]set; }
        [DispId(3)]
        object RequestParam { [DispId(3)][return: MarshalAs(UnmanagedType.Struct)]get; [DispId(3)][param: MarshalAs(UnmanagedType.Struct), In]set; }
        [DispId(4)]
        object DisplayParam { [DispId(4)][return: MarshalAs(UnmanagedType.Struct)]get; [DispId(4)][param: MarshalAs(UnmanagedType.Struct), In]set; }
        [DispId(5)]
        object Data { [DispId(5)][return: MarshalAs(UnmanagedType.Struct)]get; }
        [DispId(8)]
        void Subscribe([In] Boolean UseCache = true);
        [DispId(10)]
        void Refresh();
    }
    
}
