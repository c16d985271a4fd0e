/*
 * Holds the four text views of one ASN document row and reports a tap anywhere on the row to the
 * callback given at construction. It passes the holder's adapter position, not a document, so the
 * adapter decides which document was tapped.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using System;

namespace Presentation.Activities.AsnDocuments
{
    public class DocumentViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Action<int> itemClicked;

        public TextView ItemTitle { get; private set; }
        public TextView ItemSubtitle { get; private set; }
        public TextView ItemVendor { get; private set; }
        public TextView ItemExpectedDate { get; private set; }

        public DocumentViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemTitle = itemView.FindViewById<TextView>(Resource.Id.asn_document_title);
            ItemSubtitle = itemView.FindViewById<TextView>(Resource.Id.asn_document_subtitle);
            ItemVendor = itemView.FindViewById<TextView>(Resource.Id.asn_document_vendor);
            ItemExpectedDate = itemView.FindViewById<TextView>(Resource.Id.asn_document_expected_date);

            this.itemClicked = itemClicked;
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // AdapterPosition is read when the tap happens, so it reflects any moves since
            // binding. It is negative when the holder is no longer bound.
            itemClicked(AdapterPosition);
        }
    }
}
