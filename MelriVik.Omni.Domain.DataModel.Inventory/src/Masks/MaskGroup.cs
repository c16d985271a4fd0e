/*
 * A serializable group of masks holding only a description, which ToString returns for display.
 */
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    public class MaskGroup : Entity
	{
		[DataMember]
		public string Description { get; set; }

		/// <summary>
		/// The parameterless constructor leaves Description null; only the id constructor sets it
		/// empty.
		/// </summary>
		public MaskGroup()
		{}

	    public MaskGroup(string id) : base(id)
		{
			Description = string.Empty;
		}

		public override string ToString()
		{
			return Description;
		}
	}
}
