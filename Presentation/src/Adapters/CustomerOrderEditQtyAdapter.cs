/*
 * Edits per-box quantities of customer picking box lines in a RecyclerView; each row shows the box
 * number as a hint and an editable quantity. Every edit runs AfterTextChanged. That method clears
 * over-long or over-limit input; otherwise it reports the row position and parsed value to the
 * adapter, which forwards them to the callback given at construction. Setting the quantity while
 * binding also fires that watcher, so the callback receives bound values as well as typed ones.
 */
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.TextField;
using MelriVik.Omni.Domain.DataModel.Base.Utils;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;

namespace Presentation.Adapters
{
    public class CustomerOrderEditQtyAdapter : RecyclerView.Adapter
    {
        private List<CustomerPickingBoxLine> boxes;
        private Action<int,decimal> itemChanged;

        public CustomerOrderEditQtyAdapter(Action<int, decimal> itemChanged)
        {
            this.itemChanged = itemChanged;
        }

        public void SetItems(List<CustomerPickingBoxLine> boxes)
        {
            // Copies the list, so later additions or removals in the caller's list do not reach
            // the adapter until SetItems is called again. A null argument throws here.
            this.boxes = new List<CustomerPickingBoxLine>(boxes);
            NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            // The row position doubles as the item id, so ids change when rows shift.
            return position;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var totals = boxes[position];
            {
                if (totals != null && holder is CustomerOrderEditQtyViewHolder customerOrderEditQtyViewHolder)
                {
                    customerOrderEditQtyViewHolder.BoxNumber.Hint = string.Format(customerOrderEditQtyViewHolder.BoxNumber.Context.GetString(Resource.String.add_pick_order_box_number), totals.BoxNo);
                    // Math.Round with two places uses banker's rounding, so 2.345 becomes 2.34 and
                    // 2.355 becomes 2.36. The string then uses the current culture's decimal
                    // separator.
                    customerOrderEditQtyViewHolder.Quantity.Text = Math.Round(totals.Qty, 2).ToString();
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new CustomerOrderEditQtyViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.line_pick_station_qty, parent, true), (position, quantity) =>
            {
                // The null-conditional call lets the adapter be built without a listener; edits
                // are then dropped.
                itemChanged?.Invoke(position, quantity);
            });
        }

        public override int ItemCount
        {
            get
            {
                if (boxes == null)
                {
                    return 0;
                }

                return boxes.Count;
            }
        }

        private class CustomerOrderEditQtyViewHolder : RecyclerView.ViewHolder, ITextWatcher
        {
            private Action<int, decimal> itemChanged;

            public TextInputLayout BoxNumber { get; private set; }
            public EditText Quantity { get; private set; }

            public CustomerOrderEditQtyViewHolder(View itemView, Action<int, decimal> itemChanged) : base(itemView)
            {
                BoxNumber = itemView.FindViewById<TextInputLayout>(Resource.Id.txtBoxNumberLayout);
                Quantity = itemView.FindViewById<EditText>(Resource.Id.txtCasesRequired);

                Quantity.AddTextChangedListener(this);
                this.itemChanged = itemChanged;
            }


            public void AfterTextChanged(IEditable s)
            {
                if (Quantity.Text.Length > 10)
                {
                    // Clearing fires this method again with empty text. The outer call then goes
                    // on to parse the now-empty field and reports that result as well.
                    Quantity.Text = string.Empty;
                }

                var value = DecimalUtils.ParseDecimal(Quantity.Text);
                if (value > InventoryAppSettings.MaxQty)
                {
                    Quantity.Text = string.Empty;
                    return;
                }

                // A value over 1000000 is not passed on; the nested call reports the cleared
                // field instead. AdapterPosition may be NO_POSITION (-1) while the
                // holder is being rebound.
                itemChanged(AdapterPosition, value);
            }

            public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
            {                
            }

            public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
            {
            }
        }
    }
}
