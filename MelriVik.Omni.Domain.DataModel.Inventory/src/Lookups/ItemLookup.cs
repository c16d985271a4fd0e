/*
 * A serializable item lookup result keyed by item id, with a description, a variant code, two
 * variant descriptions and a list of title/description lines.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Lookups
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    public class ItemLookup : Entity, IAggregateRoot
	{
		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public string VariantCode { get; set; }

		[DataMember]
		public string VariantDescription1 { get; set; }

		[DataMember]
		public string VariantDescription2 { get; set; }

		[DataMember]
		public List<LookupLine> Lines { get; set; }

		/// <summary>
		/// Chains to the id constructor with an empty id, so every string starts empty and Lines is
		/// an empty list rather than null, and callers can add lines straight away.
		/// </summary>
		public ItemLookup() : this("") {}
		
		public ItemLookup(string itemId) : base(itemId)
		{
			Description = string.Empty;
			VariantCode = string.Empty;
			VariantDescription1 = string.Empty;
			VariantDescription2 = string.Empty;
			Lines = new List<LookupLine>();
		}
	}
}
