/*
 * Sealed subtypes that mark an unknown document and unknown active or create document values. Each
 * only forwards its id to the base constructor and adds no members, so callers tell them apart by
 * type.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents.SpecialCase
{
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public sealed class UnknownDocument : Document
    {
        public UnknownDocument(string documentId) : base(documentId)
        {
        }
    }

    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public sealed class UnknownActiveDocumentValue : ActiveDocumentValue
    {
        public UnknownActiveDocumentValue(string id) : base(id)
        {
        }
    }

    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public sealed class UnknownCreateDocumentValue : CreateDocumentValue
    {
        public UnknownCreateDocumentValue(string id) : base(id)
        {
        }
    }
}
