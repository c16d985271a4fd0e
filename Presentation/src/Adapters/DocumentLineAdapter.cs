/*
 * Shows document lines in a RecyclerView, choosing each row's fields from a DocumentLineField flag
 * set and the document type. The owner builds the adapter with the document type, an editing
 * switch and an overflow callback, then hands over lines and flags through SetItems, which rebinds
 * the list. OnCreateViewHolder gives each row's overflow button a lambda that turns the tapped
 * row's position back into its DocumentLine. OnBindViewHolder fills or hides every field of a row
 * from the current flags.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;

namespace Presentation.Adapters
{
    public class DocumentLineAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the tapped overflow view and that row's line; when null, taps do nothing.
        /// </summary>
        private Action<View, DocumentLine> overflowClickedListener;
        private List<DocumentLine> documentLines;
        private readonly DocumentInputType documentType;
        private readonly bool allowEditing;
        /// <summary>
        /// Read on every bind but set only in SetItems; binding cannot run before that, because
        /// ItemCount reports zero rows while the list is still null.
        /// </summary>
        private DocumentLineField documentLineFields;
        
        public DocumentLineAdapter(DocumentInputType documentType, bool allowEditing, Action<View, DocumentLine> overflowClickedListener)
        {
            this.documentType = documentType;
            this.allowEditing = allowEditing;
            this.overflowClickedListener = overflowClickedListener;
        }

        /// <summary>
        /// Lines and flags are replaced together, and NotifyDataSetChanged then rebinds every
        /// visible row so the new flags apply to all rows at once.
        /// </summary>
        public void SetItems(List<DocumentLine> documentLines, DocumentLineField documentLineFields)
        {
            this.documentLineFields = documentLineFields;
            this.documentLines = documentLines;
            NotifyDataSetChanged();
        }

        public override int ItemCount => documentLines == null ? 0 : documentLines.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            DocumentLine item = documentLines[position];
            DocumentLineViewHolder vh = holder as DocumentLineViewHolder;

            // A holder of another type or a null line leaves the row exactly as it was.
            if (item != null && vh != null)
            {
                // Gone removes the overflow button and its space, so read-only rows offer no menu.
                if (allowEditing)
                {
                    vh.OverflowMenu.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.OverflowMenu.Visibility = ViewStates.Gone;
                }

                // Example with Id "A100" and Description "Bolt": both flags give "A100 - Bolt",
                // only ItemNumber gives "A100", and neither flag hides the name line.
                if (documentLineFields.HasFlag(DocumentLineField.ItemNumber) && documentLineFields.HasFlag(DocumentLineField.ItemDescription))
                {
                    vh.ItemName.Text = item.Item.Id + " - " + item.Item.Description;
                    vh.ItemName.Visibility = ViewStates.Visible;
                }
                else if (documentLineFields.HasFlag(DocumentLineField.ItemNumber))
                {
                    vh.ItemName.Text = item.Item.Id;
                    vh.ItemName.Visibility = ViewStates.Visible;
                }
                else if (documentLineFields.HasFlag(DocumentLineField.ItemDescription))
                {
                    vh.ItemName.Text = item.Item.Description;
                    vh.ItemName.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemName.Visibility = ViewStates.Gone;
                }

                // Needs the flag and an item that reports variants; the text is cleared when
                // hidden, so a recycled row shows no earlier variant.
                if (documentLineFields.HasFlag(DocumentLineField.Variant) && item.Item.HasVariants)
                {
                    vh.ItemVariant.Text = item.Item.Variant.ToString();
                    vh.ItemVariant.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemVariant.Text = string.Empty;
                    vh.ItemVariant.Visibility = ViewStates.Gone;
                }

                // Lot, serial and expiration lines each need their flag and a present value; the
                // value is inserted into a localized resource template.
                if (documentLineFields.HasFlag(DocumentLineField.LotNumber) && !string.IsNullOrEmpty(item.LotNumber))
                {
                    vh.ItemLotNumber.Text = string.Format(vh.ItemLotNumber.Context.Resources.GetString(Resource.String.item_lotnumber), item.LotNumber);
                    vh.ItemLotNumber.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemLotNumber.Visibility = ViewStates.Gone;
                }

                if (documentLineFields.HasFlag(DocumentLineField.SerialNumber) && !string.IsNullOrEmpty(item.SerialNumber))
                {
                    vh.ItemSerialNumber.Text = string.Format(vh.ItemSerialNumber.Context.Resources.GetString(Resource.String.item_serialnumber), item.SerialNumber);
                    vh.ItemSerialNumber.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemSerialNumber.Visibility = ViewStates.Gone;
                }

                if (documentLineFields.HasFlag(DocumentLineField.ExpirationDate) && item.ExpirationDate.HasValue)
                {
                    // The "d" format uses the current culture's short date pattern.
                    vh.ItemExpirationDate.Text = string.Format(vh.ItemExpirationDate.Context.Resources.GetString(Resource.String.item_expirationDate), item.ExpirationDate.Value.ToString("d"));
                    vh.ItemExpirationDate.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemExpirationDate.Visibility = ViewStates.Gone;
                }

                // Counting documents never show the total quantity, whatever the flag says.
                if (documentLineFields.HasFlag(DocumentLineField.TotalQty) && documentType != DocumentInputType.CountingDocument)
                {
                    vh.ItemTotalQty.Visibility = ViewStates.Visible;
                    vh.ItemTotalQty.Text = string.Format(vh.ItemTotalQty.Context.GetString(Resource.String.totalQuantity), item.Qty);
                }
                else
                {
                    vh.ItemTotalQty.Visibility = ViewStates.Gone;
                }

                // With Quantity shown but no unit, Invisible keeps the unit's space in the layout,
                // whereas Gone would collapse it.
                if (documentLineFields.HasFlag(DocumentLineField.UnitOfMeasure) && item.UnitOfMeasure != null)
                {
                    vh.ItemUnitOfMeasure.Visibility = ViewStates.Visible;
                    vh.ItemUnitOfMeasure.Text = item.UnitOfMeasure.DisplayString;
                }
                else if (documentLineFields.HasFlag(DocumentLineField.Quantity))
                {
                    vh.ItemUnitOfMeasure.Visibility = ViewStates.Invisible;
                }
                else
                {
                    vh.ItemUnitOfMeasure.Visibility = ViewStates.Gone;
                }

                // The entered quantity text changes only when this flag is set.
                if (documentLineFields.HasFlag(DocumentLineField.Quantity))
                {
                    // Rounds to two decimals, so 2.4567 becomes 2.46; Math.Round without a mode
                    // sends midpoints to the even digit.
                    vh.ItemCurrentQty.Text = Math.Round(item.EnteredQty,2).ToString();
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.document_line_cell, parent, true);
            // The line is looked up from the position the holder reports at tap time, so it
            // follows the current list rather than the line bound when the row was created.
            return new DocumentLineViewHolder(itemView, (v, position) =>
            {
                DocumentLine item = documentLines[position];

                if (overflowClickedListener != null)
                {
                    overflowClickedListener(v, item);
                }
            });
        }
    }
}
