/*
 * Data-contract subtype of Variant with no members of its own; its constructor only forwards the
 * id and item id.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Base.Retail.SpecialCase
{
    [DataContract(Namespace = "http://retailvendor.example/DordaViaService/Base/2017")]
    public class UnknownVariant : Variant
    {
        public UnknownVariant(string id, string itemId) : base(id, itemId)
        {
        }
    }
}
