/*
 * Carries two item numbers with one variant each, numbered 1 and 2. It has no constructor, so all
 * four start null.
 */
using System.Runtime.Serialization;


namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public class ItemDocument
    {
        [DataMember]
        public string ItemNo1 { get; set; }
        [DataMember]
        public string ItemNo2 { get; set; }
        [DataMember]
        public string Variant1 { get; set; }
        [DataMember]
        public string Variant2 { get; set; }
    }
}
