/*
 * Serializable kinds of document value; Empty is the default (0).
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
	public enum DocumentValueType
	{
		[EnumMember]
		Empty,
		[EnumMember]
		Vendor,
		[EnumMember]
		Customer,
		[EnumMember]
		Location
	}
}
