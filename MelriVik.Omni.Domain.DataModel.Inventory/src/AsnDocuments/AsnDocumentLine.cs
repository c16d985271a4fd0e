/*
 * One line of an ASN document: a serializable record of box, item, variant, batch/lot, expiration
 * date and two quantities that AsnDocument's receiving methods read and write. Item and
 * UnitOfMeasure are runtime-only objects that are left out of serialization.
 */
using System;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;

namespace MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public class AsnDocumentLine : Entity
    {
        [DataMember]
        public string ASNDocumentNo { get; set; }
        [DataMember]
        public int ASNDocumentLineNo { get; set; }
        [DataMember]
        public string BoxNo { get; set; }
        [DataMember]
        public string ItemNo { get; set; }
        [DataMember]
        public string BatchLot { get; set; }
        /// <summary>
        /// An unset expiration date (DateTime default) is omitted when serializing.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime ExpirationDate { get; set; }
        /// <summary>
        /// Copied into EnteredQty by MarkBoxReceived, and preferred over EnteredQty by
        /// TotalQtyWithAddedLines whenever it is nonzero.
        /// </summary>
        [DataMember]
        public decimal RemainingQty { get; set; }
        [DataMember]
        public decimal EnteredQty { get; set; }
        [DataMember]
        public AsnTrushLevel TrustLevel { get; set; }
        [DataMember]
        public string VariantCode { get; set; }

        /// <summary>
        /// Not serialized; the constructor assigns fresh objects, so code such as AsnScannedLine
        /// can reach Item and UnitOfMeasure right after construction.
        /// </summary>
        [IgnoreDataMember]
        public InventoryItem Item { get; set; }
        [IgnoreDataMember]
        public UnitOfMeasure UnitOfMeasure { get; set; }

        /// <summary>
        /// Passes a null id to the Entity base, whereas AsnDocument's parameterless constructor
        /// passes string.Empty.
        /// </summary>
        public AsnDocumentLine() : this(null)
        {
        }

        public AsnDocumentLine(string id)
            : base(id)
        {
            ASNDocumentNo = string.Empty;
            BoxNo = string.Empty;
            ItemNo = string.Empty;
            BatchLot = string.Empty;
            VariantCode = string.Empty;
            Item = new InventoryItem();
            UnitOfMeasure = new UnitOfMeasure();
        }
    }
}
