/*
 * Data contract enum choosing how a mask looks up an item; None is 0, the default value of an
 * unset field.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://melrivik.com/DordaViaService/Inv/2017")]
    public enum MaskSearchForItemBy
    {
        [EnumMember]None,
        [EnumMember]Item,
        [EnumMember]Barcode,
        [EnumMember]ItemThenBarcode,
        [EnumMember]BarcodeThenItem
    }
}
