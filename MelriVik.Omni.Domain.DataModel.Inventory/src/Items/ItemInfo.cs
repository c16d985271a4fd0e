/*
 * A name and value pair kept as an entity and aggregate root. No constructor is declared, so both
 * strings start null.
 */
namespace MelriVik.Omni.Domain.DataModel.Inventory.Items
{
    using MelriVik.Omni.Domain.DataModel.Base.Base;
    using System.Runtime.Serialization;


    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public class ItemInfo : Entity, IAggregateRoot
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
