/*
 * Flags of document line fields, one power of two each, so they combine; ItemId | ItemDescription
 * is 3. No member has the value 0.
 */
using System;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    [Flags]
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2019")]
    public enum DocumentLineField
    {
        [EnumMember]
        ItemId = 1,
        [EnumMember]
        ItemDescription = 2,
        [EnumMember]
        ItemCurrentQty = 4,
        [EnumMember]
        ItemTotalQty = 8,
        [EnumMember]
        ItemVariantCode = 16,
        [EnumMember]
        UnitOfMeasure = 32,
        [EnumMember]
        ItemSerialNumber = 64,
        [EnumMember]
        ItemLotNumber = 128,
        [EnumMember]
        ItemExpirationDate = 256
    }
}
