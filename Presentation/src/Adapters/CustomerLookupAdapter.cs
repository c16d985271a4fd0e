/*
 * Shows customers by name in a RecyclerView for lookup and returns the tapped customer through a
 * callback. The adapter holds the list passed to SetItems by reference and redraws all rows on
 * each call. It resolves the position each holder reports on a tap back into that list.
 */
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.Customers;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace Presentation.Adapters
{
    public class CustomerLookupAdapter : RecyclerView.Adapter
    {
        private Action<Customer> itemClickedListener;
        /// <summary>
        /// Null until SetItems; ItemCount then yields 0, so no bind or tap reaches the indexer.
        /// </summary>
        private List<Customer> customers;

        public CustomerLookupAdapter(Action<Customer> itemClickedListener)
        {
            this.itemClickedListener = itemClickedListener;
        }

        public void SetItems(List<Customer> customers)
        {
            this.customers = customers;
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                if (customers == null)
                {
                    return 0;
                }

                return customers.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var customer = customers[position];
            // The type pattern guards against a holder of another type. Only CustomerViewHolder is
            // created here, so a null customer is the case that skips the update and keeps the
            // recycled row's text.
            if (customer != null && holder is CustomerViewHolder customerViewHolder)
            {
                customerViewHolder.ItemName.Text = customer.Name;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each new row gets its own lambda, all closing over this adapter, so every one reads
            // whatever list SetItems stored last.
            return new CustomerViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.line_customer_lookup, parent, true),
                position =>
                {
                    // The position is read at click time. NO_POSITION (-1) is ignored,
                    // and null entries and a missing listener are skipped.
                    if (position < 0)
                    {
                        return;
                    }

                    var tempItem = customers[position];
                    if (itemClickedListener != null && tempItem != null)
                    {
                        itemClickedListener(tempItem);
                    }
                });
        }
    }

    public class CustomerViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
    {
        private Action<int> itemClicked;

        public TextView ItemName { get; private set; }

        public CustomerViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
        {
            ItemName = itemView.FindViewById<TextView>(Resource.Id.txtItemName);
            this.itemClicked = itemClicked;
            // Registering the holder as listener routes a tap on the whole row, not just the text,
            // to OnClick.
            itemView.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            itemClicked(AdapterPosition);
        }
    }
}
