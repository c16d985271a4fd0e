/*
 * Serialized enum of four storage conditions, with DryGoods at value 0.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2020")]
	public enum Storage
	{
		[EnumMember]
		DryGoods,
		[EnumMember]
		Chilled,
		[EnumMember]
		Frozen,
		/// <summary>
		/// Unknown is value 3, not the default.
		/// </summary>
		[EnumMember]
		Unknown
	}
}
