/*
 * Lists Document records as cards and reports taps to the caller. SetItems swaps in a new list and
 * rebinds. OnBindViewHolder fills the name, number, line count, quantity to count and an
 * expected-date line. OnCreateViewHolder gives each DocumentViewHolder a callback that takes the
 * tapped adapter position, looks up the Document at that index in the list current at tap time,
 * and hands it to the listener given to the constructor.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using Presentation.Utils.Utils;

namespace Presentation.Adapters
{
    public class DocumentAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the tapped Document; when it is null, taps do nothing.
        /// </summary>
        readonly Action<Document> itemClickedListener;
        List<Document> documents;

        public DocumentAdapter(Action<Document> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Document> documents)
        {
            this.documents = documents;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (documents == null)
                {
                    return 0;
                }

                return documents.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = documents[position];
            
            if (holder is DocumentViewHolder documentViewHolder && item != null)
            {
                documentViewHolder.ItemName.Text = item.Id;
                // When the document number is null or empty, the description is shown in its
                // place.
                if (String.IsNullOrEmpty(item.DocumentNumber))
                {
                    documentViewHolder.ItemNumber.Text = item.Description;
                }
                else
                {
                    documentViewHolder.ItemNumber.Text = item.DocumentNumber;
                }
                
                // Fills a localized template with the line count; for example, 5 lines are placed
                // into the label_items_with_placeholder text.
                documentViewHolder.ItemItems.Text = string.Format(documentViewHolder.ItemQtyLeft.Resources.GetString(Resource.String.label_items_with_placeholder), item.NumberOfLines);
                // The total quantity is rounded to two decimals before formatting; for example,
                // 7.126 shows as 7.13.
                documentViewHolder.ItemQtyLeft.Text = string.Format(documentViewHolder.ItemQtyLeft.Resources.GetString(Resource.String.label_to_count_with_placeholder), Math.Round(item.TotalQty,2));
                
                if (item.ExpectedDate != null)
                {
                    // check if a PO
                    if (item.IsReceivePO && item.DocumentNumber == item.Id)
                    {
                        // For a receive PO whose document number equals its id, the date line is
                        // hidden; its text is left unchanged.
                        documentViewHolder.ItemExpectedDate.Visibility = ViewStates.Gone;
                        
                    } else {
                        documentViewHolder.ItemExpectedDate.Visibility = ViewStates.Visible;
                        // "d" gives the current culture's short date pattern.
                        documentViewHolder.ItemExpectedDate.Text = string.Format(documentViewHolder.ItemExpectedDate.Context.GetString(Resource.String.label_document_expected_date), item.ExpectedDate.Value.ToString("d"));
                        // Compares calendar dates only, so a date of today is not treated as past.
                        // Earlier dates get the negative color and all others the default color,
                        // set on each bind because holders are reused.
                        if (item.ExpectedDate.Value.Date < DateTime.Today)
                        {
                            documentViewHolder.ItemExpectedDate.SetTextColor(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(documentViewHolder.ItemExpectedDate.Context, Resource.Color.action_color_negative)));
                        } else
                        {
                            documentViewHolder.ItemExpectedDate.SetTextColor(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(documentViewHolder.ItemExpectedDate.Context, Resource.Color.action_color_default)));
                        }
                    }

                    
                } else
                {
                    documentViewHolder.ItemExpectedDate.Visibility = ViewStates.Gone;
                    // The text is cleared as well as hidden, so a reused card carries no date from
                    // an earlier document.
                    documentViewHolder.ItemExpectedDate.Text = "";
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new DocumentViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.DocumentCard, parent, true), (position) =>
            {
                // Negative positions return before the list is indexed.
                if (position < 0)
                {
                    return;
                }

                // Indexes the list held at tap time, not at holder creation, so a SetItems call in
                // between is respected.
                var item = documents[position];

                if (itemClickedListener != null && item != null)
                {
                    itemClickedListener(item);
                }
            });
        }
    }
}
