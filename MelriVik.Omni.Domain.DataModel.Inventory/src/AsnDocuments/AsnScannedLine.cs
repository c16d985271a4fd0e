/*
 * Serializable record of one scanned line: item, variant, unit of measure, batch or lot, expiry,
 * document number and quantity. It can be built from an AsnDocumentLine, taking that line's
 * entered quantity as the scanned quantity.
 */
using System;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2017")]
    public class AsnScannedLine
    {
        [DataMember]
        public int LineNo { get; set; }
        [DataMember]
        public string Barcode { get; set; }
        [DataMember]
        public string ItemNo { get; set; }
        [DataMember]
        public string VariantCode { get; set; }
        [DataMember]
        public string UomCode { get; set; }
        [DataMember]
        public string BatchOrLotNumber { get; set; }
        [DataMember]
        public string DocumentNo { get; set; }
        /// <summary>
        /// An unset expiry date (DateTime default) is omitted when serializing.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime ExpiryDate { get; set; }
        [DataMember]
        public decimal Quantity { get; set; }

        public AsnScannedLine()
        {
            Barcode = string.Empty;
            BatchOrLotNumber = string.Empty;
            DocumentNo = string.Empty;
            ItemNo = string.Empty;
            VariantCode = string.Empty;
            UomCode = string.Empty;
        }

        /// <summary>
        /// Quantity takes EnteredQty, not RemainingQty. Barcode is null when Item or its Barcode is
        /// null, unlike the default constructor's empty string. UomCode becomes empty when
        /// UnitOfMeasure is null. The argument itself must not be null.
        /// </summary>
        public AsnScannedLine(AsnDocumentLine asnDocumentLine)
        {
            LineNo = asnDocumentLine.ASNDocumentLineNo;
            Barcode = asnDocumentLine.Item?.Barcode?.Id;
            DocumentNo = asnDocumentLine.ASNDocumentNo;
            Quantity = asnDocumentLine.EnteredQty;
            BatchOrLotNumber = asnDocumentLine.BatchLot;
            ExpiryDate = asnDocumentLine.ExpirationDate;
            ItemNo = asnDocumentLine.ItemNo;
            VariantCode = asnDocumentLine.VariantCode;
            UomCode = asnDocumentLine.UnitOfMeasure == null? string.Empty: asnDocumentLine.UnitOfMeasure?.Id;
        }
    }
}
