/*
 * Serializable sort choices for customer orders; each EnumMember name is its contract value.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2020")]
	public enum CustomerOrderSort
	{
		[EnumMember]
		Alphabetical,
		[EnumMember]
		ExpectedDate,
		[EnumMember]
		Number,
		[EnumMember]
		Weight
	}
}
