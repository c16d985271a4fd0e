/*
 * A flags enum whose powers of two combine with bitwise OR: LocationOrStorage is 3, and Receive
 * with Pick gives 12. Test values with & or HasFlag rather than equality.
 */
using System;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    [System.Flags]
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum InventoryLocationType
    {
        [EnumMember]
        None = 0, // If GetLocation returns none, then the passed in location is invalid
        [EnumMember]
        Location = 1,
        [EnumMember]
        Storage = 2,

        [EnumMember]
        LocationOrStorage = Location | Storage,
        [EnumMember]
        Receive = 4,
        [EnumMember]
        Pick = 8,
        [EnumMember]
        TransInventValue = 16,
        [EnumMember]
        TransferExit = 32
    }
}
