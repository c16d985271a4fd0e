/*
 * Holds an inventory document for data-contract serialization: header fields, a list of lines, and
 * totals derived from those lines. Both constructors run Init, which sets strings to empty, the
 * line list to a new empty list, and default input, process, entry and quantity modes. In blind
 * counts, callers raise the recount counter after each round, and ValidateDocumentLineEntries
 * decides whether another round is needed by comparing each line's Qty with its EnteredQty.
 * ClearDocument zeroes the entered quantities, and HasChanges reports whether any line has a
 * positive entered quantity.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents.SpecialCase;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Documents
{
    /// <summary>
    /// The contract namespace fixes the serialized XML names, and KnownType lets the serializer
    /// accept UnknownDocument values where a Document is declared.
    /// </summary>
    [DataContract(Namespace = "http://retailservice.example/OmniService/Inv/2017")]
    [KnownType(typeof(UnknownDocument))]
    public class Document : Entity, IAggregateRoot
    {
        [DataMember]
        public string TransactionId { get; set; }

        [DataMember]
        public string TransactionType { get; set; }

        [DataMember]
        public string DocumentNumber { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Terminal Terminal { get; set; }

        [DataMember]
        public InventoryLocation InventoryLocation { get; set; }

        [DataMember]
        public decimal TotalQty { get; set; }

        [DataMember]
        public decimal QtyLeft { get; set; }

        [DataMember]
        public decimal NumberOfLines { get; set; }

        [DataMember]
        public string DocumentMember { get; set; }

        [DataMember]
        public string DocumentMemberName { get; set; }

        [DataMember]
        public string DocumentType { get; set; }

        /// <summary>
        /// A null ExpectedDate is left out of the serialized output, and input without it still
        /// deserializes.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime? ExpectedDate { get; set; }

        [DataMember]
        public List<DocumentLine> DocumentLines { get; set; }

        [DataMember]
        public int BlindTotalNumberOfRecounts { get; set; }

        [DataMember]
        public int BlindRecountCounter { get; set; }

        [DataMember]
        public DocumentInputType InputType { get; set; }

        [DataMember]
        public DocumentProcessType ProcessType { get; set; }

        [DataMember]
        public EntryType EntryType { get; set; }

        [DataMember]
        public DocumentQuantityMethod QuantityMethod { get; set; }

        [DataMember]
        public decimal QuickScanQty { get; set; }

        [DataMember]
        public bool IsReceivePO { get; set; }

        [DataMember]
        public bool AllowAddingLines { get; set; }

        /// <summary>
        /// Holds a bit combination of DocumentLineField values joined with |, so several fields can
        /// be switched on at once.
        /// </summary>
        [DataMember]
        public DocumentLineField DocumentLineFields { get; set; }

        /// <summary>
        /// A line whose Qty is zero contributes its EnteredQty instead, so lines the user added
        /// count too. For example, one line with Qty 5 and one with Qty 0 and EnteredQty 2 give 7.
        /// A null or empty list gives 0.
        /// </summary>
        public decimal TotalQtyWithAddedLines
        {
            get
            {
                var totalQty = default(decimal);
                if (DocumentLines != null)
                {
                    foreach (DocumentLine l in DocumentLines)
                    {
                        if (l.Qty == decimal.Zero)
                        {
                            totalQty += l.EnteredQty;
                        }
                        else
                        {
                            totalQty += l.Qty;
                        }
                    }
                }
                return totalQty;
            }
        }

        /// <summary>
        /// Sums only EnteredQty and ignores Qty, so entered quantities of 2 and 3 give 5 whatever
        /// the expected quantities are.
        /// </summary>
        public decimal NumberOfItems
        {
            get
            {
                var totalQty = default(decimal);
                if (DocumentLines != null)
                {
                    foreach (DocumentLine l in DocumentLines)
                    {
                        totalQty += l.EnteredQty;
                    }
                }
                return totalQty;
            }
        }

        /// <summary>
        /// Both constructors finish in Init, so a new document's line list is never null.
        /// </summary>
        public Document()
        {
            Init();
        }

        public Document(string id)
            : base(id)
        {
            Init();
        }

        private void Init()
        {
            TransactionId = string.Empty;
            TransactionType = string.Empty;
            Description = string.Empty;
            Terminal = null;
            InventoryLocation = null;
            TotalQty = decimal.Zero;
            QtyLeft = decimal.Zero;
            DocumentMember = string.Empty;
            DocumentMemberName = string.Empty;
            DocumentType = string.Empty;
            DocumentNumber = string.Empty;
            ExpectedDate = null;
            DocumentLines = new List<DocumentLine>();
            BlindTotalNumberOfRecounts = 0;
            BlindRecountCounter = 0;
            InputType = DocumentInputType.Undetermined;
            ProcessType = DocumentProcessType.PickUp;
            IsReceivePO = false;
            AllowAddingLines = true; // allow by default, false in places where not wanted.
            // Turns on eight line fields by default.
            DocumentLineFields = DocumentLineField.ItemDescription
                                 | DocumentLineField.ItemCurrentQty
                                 | DocumentLineField.ItemTotalQty
                                 | DocumentLineField.ItemVariantCode
                                 | DocumentLineField.UnitOfMeasure
                                 | DocumentLineField.ItemSerialNumber
                                 | DocumentLineField.ItemLotNumber
                                 | DocumentLineField.ItemExpirationDate;
            EntryType = EntryType.AddItemToQuantity; // default state
            QuantityMethod = DocumentQuantityMethod.Prompt; // default state
            QuickScanQty = decimal.Zero;
        }

        /// <summary>
        /// Must run once per finished blind round, because ValidateDocumentLineEntries compares
        /// this counter with BlindTotalNumberOfRecounts to know when to stop.
        /// </summary>
        public void IncreaseBlindRecountCounter()
        {
            BlindRecountCounter = BlindRecountCounter + 1;
        }

        /// <summary>
        /// Keeps the lines and their expected Qty and only resets what was entered. It does nothing
        /// when the list is null.
        /// </summary>
        public void ClearDocument()
        {
            if (DocumentLines == null)
                return;

            foreach (var line in DocumentLines)
            {
                line.EnteredQty = decimal.Zero;
            }
        }

        /// <summary>
        /// Returns true when no further count round is needed. For example, with a Blind document,
        /// 2 recounts allowed, the counter at 1 and one line with Qty 4, an entry of 3 returns
        /// false and asks for a recount. An entry of 4 returns true, and any non-blind document
        /// always returns true.
        /// </summary>
        public bool ValidateDocumentLineEntries()
        {
            if (InputType != DocumentInputType.Blind)
                return true;
            if (BlindTotalNumberOfRecounts == 0)
                return true; //Means only first round
            if (BlindTotalNumberOfRecounts == BlindRecountCounter)
                return true; //Number of recounts matches, end of this.
            // Set as soon as any line's entered quantity differs from its expected Qty.
            bool verif = false;
            foreach (var line in DocumentLines)
            {
                if (line.Qty != line.EnteredQty)
                {
                    verif = true; //if not all lines are the same, we recount
                    break;
                }
            }
            if (!verif)
                return true; // This means the recount returned the same values as in previous count, stop
            return false;
        }

        /// <summary>
        /// Only positive entered quantities count as changes, so zero or negative entries, or an
        /// empty list, give false.
        /// </summary>
        public bool HasChanges()
        {
            foreach (var l in DocumentLines)
            {
                if (l.EnteredQty > decimal.Zero)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
