/*
 * A serializable vendor lookup result: a name plus a list of title/description lines, keyed by the
 * vendor id given to the base entity.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Lookups
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    public class VendorLookup : Entity, IAggregateRoot
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public List<LookupLine> Lines { get; set; }

		/// <summary>
		/// Chains to the id constructor with an empty id, so Name is empty and Lines is an empty
		/// list, not null.
		/// </summary>
		public VendorLookup() : this("") {}

		public VendorLookup(string vendorId) : base(vendorId)
		{
			Name = string.Empty;
			Lines = new List<LookupLine>();
		}
	}
}
