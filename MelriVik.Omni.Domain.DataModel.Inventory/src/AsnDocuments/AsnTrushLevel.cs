/*
 * Serializable trust level stored on both AsnDocument and AsnDocumentLine; each EnumMember name is
 * its contract value, so renaming a member changes the wire format.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum AsnTrushLevel
    {
        [EnumMember]
        None,
        [EnumMember]
        Document,
        [EnumMember]
        Box,
        [EnumMember]
        Item,
        [EnumMember]
        Full,
        [EnumMember]
        Revised,
        [EnumMember]
        ScanAsReceived
    }
}
