using System;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [Flags]
    [DataContract(Namespace = "http://melrivik.com/DordaViaService/Inv/2019")]
    public enum MaskLineField
    {
        /// <summary>
        /// Each value is a distinct bit so fields combine, e.g. ItemId|Quantity|LotNumber gives 1+4+64
        /// = 69.
        /// </summary>
        [EnumMember]ItemId = 1,
        [EnumMember]ItemDescription = 2,
        [EnumMember]Quantity = 4,
        [EnumMember]ItemVariant = 8,
        [EnumMember]UnitOfMeasure = 16,
        [EnumMember]SerialNumber = 32,
        [EnumMember]LotNumber = 64,
        [EnumMember]ExpirationDate = 128
    }
}
