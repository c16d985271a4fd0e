/*
 * One line of an inventory document: the item, quantities in the line's unit and in base unit, the
 * unit itself, vendor, location, serial and lot values, and how the value was entered. It is plain
 * data with no logic. The id constructor fills defaults, while the parameterless one leaves
 * strings and references null.
 */
using System;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{

    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Inv/2017")]
    public class DocumentLine : Entity
    {
        [DataMember]
        public InventoryItem Item { get; set; }

        [DataMember]
        public decimal Qty { get; set; }

        [DataMember]
        public decimal OutstandingQty { get; set; }

        /// <summary>
        /// Entered qty can be different from counted qty
        /// </summary>
        [DataMember]
        public decimal EnteredQty { get; set; }

        [DataMember]
        public bool Voided { get; set; }

        [DataMember]
        public string TransactionId { get; set; }

        [DataMember]
        public UnitOfMeasure UnitOfMeasure { get; set; }

        [DataMember]
        public decimal QuantityBase { get; set; }

        [DataMember]
        public decimal OutstandingQtyBase { get; set; }

        [DataMember]
        public Vendor Vendor { get; set; }

        [DataMember]
        public InventoryLocation InventoryLocation { get; set; }

        [DataMember]
        public int DisplayOrder { get; set; }

        [DataMember]
        public DocumentLineInputMethod InputMethod { get; set; }

        [DataMember]
        public bool ScanItemOnRecount { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string LotNumber { get; set; }
        /// <summary>
        /// EmitDefaultValue false drops a null ExpirationDate from the serialized output, and
        /// IsRequired false lets it be absent when reading.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime? ExpirationDate { get; set; }

        [DataMember]
        public string ExtraField1 { get; set; }

        [DataMember]
        public string ExtraField2 { get; set; }

        [DataMember]
        public string ExtraField3 { get; set; }

        [DataMember]
        public string LineNumber { get; set; }

        [DataMember]
        public string PurchaseNumberLineNumber { get; set; }

        public DocumentLine() { }

        /// <summary>
        /// Strings get empty text, references null and numbers zero. ExpirationDate, the three
        /// ExtraField values, LineNumber and PurchaseNumberLineNumber are not set and stay null.
        /// </summary>
        public DocumentLine(string documentLineId) : base(documentLineId)
        {
            Item = null;
            Qty = 0;
            OutstandingQty = 0;
            EnteredQty = 0;
            Voided = false;
            TransactionId = "";
            SerialNumber = "";
            LotNumber = "";
            UnitOfMeasure = null;
            QuantityBase = 0;
            OutstandingQtyBase = 0;
            Vendor = null;
            InventoryLocation = null;
            DisplayOrder = 0;
            // Scan is also the enum's zero value, so both constructors end up with Scan.
            InputMethod = DocumentLineInputMethod.Scan;
            ScanItemOnRecount = false;
        }
    }
}
