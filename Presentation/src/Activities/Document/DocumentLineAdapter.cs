/*
 * Shows document lines in a RecyclerView. Which fields each row displays is chosen by the
 * DocumentLineField flags passed to SetItems together with the lines. Binding hides each optional
 * field when its flag is off or the line lacks a value, and shows the overflow button only when
 * the adapter was built with editing allowed. A click on the overflow button goes from
 * DocumentLineViewHolder, which reports its adapter position, to the adapter's callback, which
 * looks up that line and hands the clicked view and the line to the listener given at
 * construction.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Utils.Utils;

namespace Presentation.Activities.Document
{
    public class DocumentLineAdapter : RecyclerView.Adapter
    {
        private Action<View, DocumentLine> overflowClickedListener;
        private List<DocumentLine> documentLines;
        private readonly DocumentInputType documentType;
        private readonly bool allowEditing;
        /// <summary>
        /// A bitmask of the fields to show. SetItems replaces it together with the lines, and every
        /// bind reads it.
        /// </summary>
        private DocumentLineField documentLineFields;

        public DocumentLineAdapter(DocumentInputType documentType, bool allowEditing, Action<View, DocumentLine> overflowClickedListener)
        {
            this.documentType = documentType;
            this.allowEditing = allowEditing;
            this.overflowClickedListener = overflowClickedListener;
        }

        /// <summary>
        /// Keeps the caller's list reference and redraws every row. A null list gives zero rows,
        /// because ItemCount falls back to 0.
        /// </summary>
        public void SetItems(List<DocumentLine> documentLines, DocumentLineField documentLineFields)
        {
            this.documentLineFields = documentLineFields;
            this.documentLines = documentLines;
            NotifyDataSetChanged();
        }

        public override int ItemCount => documentLines?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var orderDocumentLine = documentLines[position];
            var documentLineViewHolder = holder as DocumentLineViewHolder;
            if (orderDocumentLine != null && documentLineViewHolder != null)
            {
                // Visibility is set in both branches because holders are reused across rows.
                if (allowEditing)
                {
                    documentLineViewHolder.OverflowMenu.Visibility = ViewStates.Visible;
                }
                else
                {
                    documentLineViewHolder.OverflowMenu.Visibility = ViewStates.Gone;
                }

                // With both flags set the name shows as "Id - Description"; for example, item 1000
                // described as Bicycle shows "1000 - Bicycle". With either flag alone, only that
                // value is shown.
                if (documentLineFields.HasFlag(DocumentLineField.ItemId) && documentLineFields.HasFlag(DocumentLineField.ItemDescription))
                {
                    documentLineViewHolder.ItemName.Text = $"{orderDocumentLine.Item.Id} - {orderDocumentLine.Item.Description}";
                    documentLineViewHolder.ItemName.Visibility = ViewStates.Visible;
                }
                else if (documentLineFields.HasFlag(DocumentLineField.ItemId))
                {
                    documentLineViewHolder.ItemName.Text = $"{orderDocumentLine.Item.Id}";
                    documentLineViewHolder.ItemName.Visibility = ViewStates.Visible;
                }
                else if (documentLineFields.HasFlag(DocumentLineField.ItemDescription))
                {
                    documentLineViewHolder.ItemName.Text = $"{orderDocumentLine.Item.Description}";
                    documentLineViewHolder.ItemName.Visibility = ViewStates.Visible;
                }
                else
                {
                    documentLineViewHolder.ItemName.Visibility = ViewStates.Gone;
                }

                // A variant shows only when its flag is set and the item has variants. The text is
                // also cleared when the row is hidden, so a reused holder carries no old variant.
                if (documentLineFields.HasFlag(DocumentLineField.ItemVariantCode) && orderDocumentLine.Item.HasVariants)
                {
                    documentLineViewHolder.ItemVariant.Text = $"{orderDocumentLine.Item.Variant}";
                    documentLineViewHolder.ItemVariant.Visibility = ViewStates.Visible;
                }
                else
                {
                    documentLineViewHolder.ItemVariant.Text = string.Empty;
                    documentLineViewHolder.ItemVariant.Visibility = ViewStates.Gone;
                }

                // A lot number, like a serial number, needs both its flag and a non-empty value.
                // Its text goes into a localized template.
                if (documentLineFields.HasFlag(DocumentLineField.ItemLotNumber) && !string.IsNullOrEmpty(orderDocumentLine.LotNumber))
                {
                    documentLineViewHolder.ItemLotNumber.Text = string.Format(documentLineViewHolder.ItemLotNumber.Context.Resources.GetString(Resource.String.order_line_lot_number), orderDocumentLine.LotNumber);
                    documentLineViewHolder.ItemLotNumber.Visibility = ViewStates.Visible;
                }
                else
                {
                    documentLineViewHolder.ItemLotNumber.Visibility = ViewStates.Gone;
                }

                if (documentLineFields.HasFlag(DocumentLineField.ItemSerialNumber) && !string.IsNullOrEmpty(orderDocumentLine.SerialNumber))
                {
                    documentLineViewHolder.ItemSerialNumber.Text = string.Format(documentLineViewHolder.ItemSerialNumber.Context.Resources.GetString(Resource.String.order_line_serial_number), orderDocumentLine.SerialNumber);
                    documentLineViewHolder.ItemSerialNumber.Visibility = ViewStates.Visible;
                }
                else
                {
                    documentLineViewHolder.ItemSerialNumber.Visibility = ViewStates.Gone;
                }

                // The expiration date uses the current culture's short date format ("d") and is
                // hidden when the line has no date.
                if (documentLineFields.HasFlag(DocumentLineField.ItemExpirationDate) && orderDocumentLine.ExpirationDate.HasValue)
                {
                    documentLineViewHolder.ItemExpirationDate.Text = string.Format(documentLineViewHolder.ItemExpirationDate.Context.Resources.GetString(Resource.String.order_line_expiration_date), orderDocumentLine.ExpirationDate.Value.ToString("d"));
                    documentLineViewHolder.ItemExpirationDate.Visibility = ViewStates.Visible;
                }
                else
                {
                    documentLineViewHolder.ItemExpirationDate.Visibility = ViewStates.Gone;
                }

                // Total quantity stays hidden for the RecevingCount type even when its flag is
                // set.
                if (documentLineFields.HasFlag(DocumentLineField.ItemTotalQty) && documentType != DocumentInputType.RecevingCount)
                {
                    documentLineViewHolder.ItemTotalQty.Visibility = ViewStates.Visible;
                    documentLineViewHolder.ItemTotalQty.Text = string.Format(documentLineViewHolder.ItemTotalQty.Context.GetString(Resource.String.quantity_value_string), orderDocumentLine.Qty);
                }
                else
                {
                    documentLineViewHolder.ItemTotalQty.Visibility = ViewStates.Gone;
                }

                // The unit shows with the total-quantity flag whenever the line has a unit, even
                // in RecevingCount where the total itself is hidden. With only the
                // current-quantity flag it is Invisible, which keeps its layout space unlike Gone.
                // Otherwise it is Gone.
                if (documentLineFields.HasFlag(DocumentLineField.ItemTotalQty) && orderDocumentLine.UnitOfMeasure != null)
                {
                    documentLineViewHolder.ItemUnitOfMeasure.Visibility = ViewStates.Visible;
                    documentLineViewHolder.ItemUnitOfMeasure.Text = orderDocumentLine.UnitOfMeasure.DisplayString;
                }
                else if (documentLineFields.HasFlag(DocumentLineField.ItemCurrentQty))
                {
                    documentLineViewHolder.ItemUnitOfMeasure.Visibility = ViewStates.Invisible;
                }
                else
                {
                    documentLineViewHolder.ItemUnitOfMeasure.Visibility = ViewStates.Gone;
                }

                if (documentLineFields.HasFlag(DocumentLineField.ItemCurrentQty))
                {
                    // EnteredQty is rounded to two decimals, so 3.14159 shows as 3.14. Math.Round
                    // sends midpoints to the even digit by default.
                    documentLineViewHolder.ItemCurrentQty.Text = Math.Round(orderDocumentLine.EnteredQty, 2).ToString();
                }

                // The non-empty extra fields are joined in order with newlines, and empty ones are
                // skipped. For example, ExtraField1 "A", an empty ExtraField2 and ExtraField3 "C"
                // give "A", a newline, then "C".
                if (!string.IsNullOrEmpty(orderDocumentLine.ExtraField1) || !string.IsNullOrEmpty(orderDocumentLine.ExtraField2) || !string.IsNullOrEmpty(orderDocumentLine.ExtraField3))
                {
                    documentLineViewHolder.ItemExtraFields.Visibility = ViewStates.Visible;
                    // The text is cleared first because the steps below append to it, and a
                    // recycled holder still holds the previous line's text.
                    documentLineViewHolder.ItemExtraFields.Text = string.Empty;

                    if (!string.IsNullOrEmpty(orderDocumentLine.ExtraField1))
                    {
                        documentLineViewHolder.ItemExtraFields.Text += orderDocumentLine.ExtraField1;
                    }
                    if (!string.IsNullOrEmpty(orderDocumentLine.ExtraField2))
                    {
                        // A newline is added only when text already precedes it, so the result
                        // never starts with a separator.
                        if (!string.IsNullOrEmpty(documentLineViewHolder.ItemExtraFields.Text))
                        {
                            documentLineViewHolder.ItemExtraFields.Text += Environment.NewLine;
                        }
                        documentLineViewHolder.ItemExtraFields.Text += orderDocumentLine.ExtraField2;
                    }
                    if (!string.IsNullOrEmpty(orderDocumentLine.ExtraField3))
                    {
                        if (!string.IsNullOrEmpty(documentLineViewHolder.ItemExtraFields.Text))
                        {
                            documentLineViewHolder.ItemExtraFields.Text += Environment.NewLine;
                        }
                        documentLineViewHolder.ItemExtraFields.Text += orderDocumentLine.ExtraField3;
                    }
                }
                else
                {
                    documentLineViewHolder.ItemExtraFields.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// The callback looks up the line by position at click time. A negative position, which
        /// AdapterPosition gives for a row no longer bound, is ignored.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new DocumentLineViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.activity_document_line_cell, parent, true), (v, position) =>
            {
                if (position < 0)
                    return;
                var document = documentLines[position];
                overflowClickedListener?.Invoke(v, document);
            });
        }
    }

    /// <summary>
    /// Caches the row's views once at creation and forwards overflow clicks to the adapter's
    /// callback.
    /// </summary>
    public class DocumentLineViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        public TextView ItemName { get; private set; }
        public TextView ItemVariant { get; private set; }
        public TextView ItemLotNumber { get; private set; }
        public TextView ItemSerialNumber { get; private set; }
        public TextView ItemExpirationDate { get; private set; }
        public TextView ItemUnitOfMeasure { get; private set; }
        public TextView ItemTotalQty { get; private set; }
        public TextView ItemCurrentQty { get; private set; }
        public TextView ItemExtraFields { get; private set; }
        public ImageButton OverflowMenu { get; private set; }
        /// <summary>
        /// Set by the adapter; it receives the clicked view and this row's current adapter
        /// position.
        /// </summary>
        private Action<View, int> overflowClicked;

        public DocumentLineViewHolder(View itemView, Action<View, int> overflowClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.item_name);
            ItemVariant = itemView.FindViewById<TextView>(Resource.Id.item_variant);
            ItemLotNumber = itemView.FindViewById<TextView>(Resource.Id.item_lot_number);
            ItemSerialNumber = itemView.FindViewById<TextView>(Resource.Id.item_serial_number);
            ItemExpirationDate = itemView.FindViewById<TextView>(Resource.Id.item_expiration_date);
            ItemUnitOfMeasure = itemView.FindViewById<TextView>(Resource.Id.item_unit_of_measure);
            ItemTotalQty = itemView.FindViewById<TextView>(Resource.Id.item_total_qty);
            ItemCurrentQty = itemView.FindViewById<TextView>(Resource.Id.item_current_qty);
            ItemExtraFields = itemView.FindViewById<TextView>(Resource.Id.item_extra_fields);
            OverflowMenu = itemView.FindViewById<ImageButton>(Resource.Id.overflow_menu);

            this.overflowClicked = overflowClicked;

            // Only the overflow button listens for clicks, not the whole row.
            OverflowMenu.SetOnClickListener(this);
        }

        /// <summary>
        /// Reports AdapterPosition as it is at click time rather than a position captured when the
        /// row was bound, so inserts or removals since binding are taken into account.
        /// </summary>
        public void OnClick(View v)
        {
            overflowClicked?.Invoke(v, AdapterPosition);
        }
    }
}
