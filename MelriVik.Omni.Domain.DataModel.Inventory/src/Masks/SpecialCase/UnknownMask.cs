/*
 * A sealed Mask subtype built from just an id, which Mask lists as a known type for serialization.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks.SpecialCase
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    public sealed class UnknownMask : Mask
    {
        public UnknownMask(string maskId) : base(maskId)
        {
        }
    }
}
