/*
 * Holds an ASN document as a serializable aggregate of lines that carry a box number, plus helpers
 * that set each line's EnteredQty during receiving. MarkBoxReceived copies RemainingQty into
 * EnteredQty for the lines of one box. MarkBoxNoxReceived and ClearDocument set it back to zero.
 * HasChanges reports whether any line now has a positive EnteredQty. NumberOfItems,
 * TotalQtyWithAddedLines and ExpandedBoxes are not serialized. AsnDocumentBox wraps the lines of
 * one box and totals their expected and entered quantities.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments
{
    [DataContract(Namespace = "http://melrivik.example/DordaViaService/Inv/2020")]
    public class AsnDocument : Entity, IAggregateRoot
    {
        [DataMember]
        public AsnTrushLevel TrustLevel { get; set; }
        /// <summary>
        /// With EmitDefaultValue false, an unset date (DateTime default) is left out of the
        /// serialized output, and a missing value deserializes to that default.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime EstimatedArrivalDate { get; set; }
        [DataMember]
        public string DispatchNo { get; set; }
        [DataMember]
        public string ManifestNo { get; set; }

        [DataMember]
        public string VendorName { get; set; }
        [DataMember]
        public string VendorNo { get; set; }

        [DataMember]
        public List<AsnDocumentLine> Lines { get; set; }

        /// <summary>
        /// Box numbers currently expanded; not serialized, and only the constructor creates the
        /// list.
        /// </summary>
        [IgnoreDataMember]
        public List<string> ExpandedBoxes { get; set; }

        /// <summary>
        /// Sums EnteredQty over all lines; gives 0 when Lines is null or empty.
        /// </summary>
        [IgnoreDataMember]
        public decimal NumberOfItems
        {
            get
            {
                decimal items = 0;
                if (Lines != null)
                {
                    foreach (var line in Lines)
                    {
                        items += line.EnteredQty;
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// Per line, uses RemainingQty unless it is zero, in which case EnteredQty counts instead;
        /// e.g. lines (Remaining 5, Entered 2) and (Remaining 0, Entered 3) give 5 + 3 = 8.
        /// </summary>
        [IgnoreDataMember]
        public decimal TotalQtyWithAddedLines
        {
            get
            {
                decimal items = 0;
                if (Lines != null)
                {
                    foreach (var line in Lines)
                    {
                        if (line.RemainingQty == 0)
                        {
                            items += line.EnteredQty;
                        }
                        else {
                            items += line.RemainingQty;
                        }
                    }
                }
                return items;
            }
        }

        public AsnDocument() : this(string.Empty)
        {
        }

        /// <summary>
        /// Strings start empty and both lists start empty, so the methods below can iterate Lines
        /// and ExpandedBoxes right after construction.
        /// </summary>
        public AsnDocument(string id)
            : base(id)
        {
            VendorNo = string.Empty;
            VendorName = string.Empty;
            DispatchNo = string.Empty;
            ManifestNo = string.Empty;

            Lines = new List<AsnDocumentLine>();
            ExpandedBoxes = new List<string>();
        }

        /// <summary>
        /// Adds the box when absent and removes it when present, so a box number appears at most
        /// once through this method.
        /// </summary>
        public void ToggleExpandBox(string boxNumber)
        {
            if (ExpandedBoxes.Contains(boxNumber))
            {
                ExpandedBoxes.Remove(boxNumber);
            }
            else {
                ExpandedBoxes.Add(boxNumber);
            }
        }

        /// <summary>
        /// Matches BoxNo with case-sensitive string equality; a null or empty box number does
        /// nothing, so lines with an empty BoxNo are never marked through this call.
        /// </summary>
        public void MarkBoxReceived(string boxNumber)
        {
            if (String.IsNullOrEmpty(boxNumber))
                return;

            foreach (var line in Lines.Where(x => x.BoxNo == boxNumber))
            {
                line.EnteredQty = line.RemainingQty;
            }
        }

        /// <summary>
        /// Same matching as MarkBoxReceived, but sets EnteredQty to zero instead.
        /// </summary>
        public void MarkBoxNoxReceived(string boxNumber)
        {
            if (String.IsNullOrEmpty(boxNumber))
                return;

            foreach (var line in Lines.Where(x => x.BoxNo == boxNumber))
            {
                line.EnteredQty = 0;
            }
        }

        public void ClearDocument()
        {
            if (Lines == null)
                return;

            foreach (var line in Lines)
            {
                line.EnteredQty = 0;
            }
        }

        /// <summary>
        /// Only a positive EnteredQty counts as a change, so zero or negative quantities and an
        /// empty Lines list give false; Lines must not be null.
        /// </summary>
        public bool HasChanges()
        {
            foreach (var item in Lines)
            {
                if (item.EnteredQty > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// The box number comes from the first line only; an empty or null list gives an empty string.
    /// </summary>
    public class AsnDocumentBox
    {
        public string BoxNumber
        {
            get
            {
                if (documentLines == null || documentLines.Count == 0)
                    return string.Empty;

                return documentLines[0].BoxNo;
            }
        }
        public List<AsnDocumentLine> documentLines { get; set; }

        /// <summary>
        /// Sums RemainingQty; this and Qty iterate documentLines directly, so it must be set before
        /// either is read.
        /// </summary>
        public decimal ExpectedQty
        {
            get
            {
                decimal val = 0;
                foreach (var doc in documentLines)
                {
                    val += doc.RemainingQty;
                }
                return val;
            }
        }

        public decimal Qty
        {
            get
            {
                decimal val = 0;
                foreach (var doc in documentLines)
                {
                    val += doc.EnteredQty;
                }
                return val;
            }
        }

        public bool IsExpanded { get; set; }
    }
}
