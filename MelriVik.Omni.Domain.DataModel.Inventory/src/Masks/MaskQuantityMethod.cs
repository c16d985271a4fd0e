/*
 * Data contract enum of quantity methods for a mask, serialized by name; Ask is 0 and Fixed is 3.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://melrivik.com/DordaViaService/Inv/2017")]
    public enum MaskQuantityMethod
    {
        [EnumMember]Ask,
        [EnumMember]QuickCount,
        [EnumMember]SuggestiveQuickScan,
        [EnumMember]
        Fixed
    }
}
