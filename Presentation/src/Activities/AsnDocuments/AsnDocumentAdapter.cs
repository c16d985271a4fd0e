/*
 * Fills a RecyclerView with ASN documents, writing each document's id, manifest number, vendor and
 * formatted expected arrival date into a DocumentViewHolder. SetItems replaces the whole list and
 * triggers a full refresh. The holder reports a tap as an adapter position; this class turns that
 * position into the document it holds and passes it to the listener given to the constructor.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;

namespace Presentation.Activities.AsnDocuments
{
    class AsnDocumentAdapter : RecyclerView.Adapter
    {
        private Action<AsnDocument> itemClickedListener = null;
        /// <summary>
        /// Null until SetItems is first called; in that state ItemCount reports 0, so the list
        /// shows no rows.
        /// </summary>
        private List<AsnDocument> documents = null;

        public AsnDocumentAdapter(Action<AsnDocument> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<AsnDocument> documents)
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
                else
                {
                    return documents.Count;
                }
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            AsnDocument document = documents[position];
            // Holders of any other type come back null from the cast, and those positions, like
            // null documents, are left unbound.
            DocumentViewHolder documentHolder = holder as DocumentViewHolder;
          
            if (document != null && documentHolder != null)
            {
                documentHolder.ItemTitle.Text = document.Id;
                documentHolder.ItemSubtitle.Text = document.ManifestNo;
                documentHolder.ItemVendor.Text = document.VendorName;
                documentHolder.ItemExpectedDate.Text = string.Format(documentHolder.ItemExpectedDate.Context.GetString(Resource.String.document_expected_date_format), document.EstimatedArrivalDate.ToString("d"));
                // Only the date part is compared, so a document due later today is not overdue.
                // For example, an arrival yesterday at 23:00 shows red, while one today at 08:00
                // stays black.
                if (document.EstimatedArrivalDate.Date < DateTime.Today)
                {
                    documentHolder.ItemExpectedDate.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(documentHolder.ItemExpectedDate.Context, Resource.Color.Red)));
                }
                else
                {
                    documentHolder.ItemExpectedDate.SetTextColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(documentHolder.ItemExpectedDate.Context, Resource.Color.Black_94)));
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new DocumentViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.item_asn_document, parent, true), (int position) =>
            {
                // AdapterPosition is negative once the holder is no longer bound to a position,
                // for example while it is being removed, so such taps are ignored.
                if (position < 0)
                    return;
                AsnDocument document = documents[position];
                if (itemClickedListener != null && document != null)
                {
                    itemClickedListener(document);
                }
            });
        }
    }
}
