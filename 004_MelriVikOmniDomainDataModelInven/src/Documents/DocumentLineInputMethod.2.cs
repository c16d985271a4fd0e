using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// Scan is the default value.
    /// </summary>
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public enum DocumentLineInputMethod
    {
        [EnumMember]
        Scan,
        [EnumMember]
        KeyboardEntry
    }
}
