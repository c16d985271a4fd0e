/*
 * An id-and-name value entity for a document, with ExpectedDate kept as text. KnownType lets the
 * serializer accept the UnknownActiveDocumentValue subtype wherever this type is declared.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    using MelriVik.Omni.Domain.DataModel.Base;
    using MelriVik.Omni.Domain.DataModel.Base.Base;
    using MelriVik.Omni.Domain.DataModel.Inventory.Documents.SpecialCase;

    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    [KnownType(typeof(UnknownActiveDocumentValue))]
    public class ActiveDocumentValue : Entity
    {
        [DataMember]
        public string Name { get; set; }
        //Format: must be in the NAV date format.
        [DataMember]
        public string ExpectedDate { get; set; }

        public ActiveDocumentValue(string id) : base(id)
        {
        }

        /// <summary>
        /// Example: Id 7 and Name Count give "ID:7 Count"; a null Name leaves a trailing space
        /// after the id.
        /// </summary>
        public override string ToString()
        {
            return "ID:" + Id + " " + Name;
        }
    }
}
