using System;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// Values are single bits, so they can be combined with OR. For example, Id | Quantity is 5.
    /// There is no zero member, so the default value has no name.
    /// </summary>
    [Flags]
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2019")]
    public enum DocumentLineField
    {
        [EnumMember]
        Id = 1,
        [EnumMember]
        Description = 2,
        [EnumMember]
        Quantity = 4,
        [EnumMember]
        ExpectedQuantity = 8,
        [EnumMember]
        Variant = 16,
        [EnumMember]
        UnitOfMeasure = 32,
        [EnumMember]
        SerialNumber = 64,
        [EnumMember]
        LotNumber = 128,
        [EnumMember]
        ExpirationDate = 256
    }
}
