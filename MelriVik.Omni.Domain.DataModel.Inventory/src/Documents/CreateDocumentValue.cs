/*
 * Same shape as ActiveDocumentValue but a separate contract type with no ToString override,
 * accepting UnknownCreateDocumentValue through KnownType; the constructor only passes the id to
 * Entity.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    using MelriVik.Omni.Domain.DataModel.Base;
    using MelriVik.Omni.Domain.DataModel.Inventory.Documents.SpecialCase;

    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    [KnownType(typeof(UnknownCreateDocumentValue))]
    public class CreateDocumentValue : Base.Base.Entity
    {
        [DataMember]
        public string Name { get; set; }
        //Format: must be in the NAV date format.
        [DataMember]
        public string ExpectedDate { get; set; }

        public CreateDocumentValue(string id) : base(id)
        {
        }
    }
}
