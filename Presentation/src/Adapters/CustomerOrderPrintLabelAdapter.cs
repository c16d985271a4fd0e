/*
 * Shows one row per picking label in a RecyclerView, each with a box-number hint and an editable
 * label count, and reports every edit back as a (position, quantity) pair through the callback
 * given to the constructor. SetItems keeps its own list but holds the same label objects as the
 * caller, so a caller that updates a label by position sees the change on the next bind. Each view
 * holder validates the typed text before forwarding it.
 */
using System;
using System.Collections.Generic;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.TextField;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using Platform = Presentation.Utils.Utils.ViewUtils;

namespace Presentation.Adapters
{
    public class CustomerOrderPrintLabelAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Stays null until SetItems is called, so ItemCount reports 0 before then.
        /// </summary>
        private List<COPickingLabel> labels;

        private readonly Action<int, int> itemChanged;

        public CustomerOrderPrintLabelAdapter(Action<int, int> itemChanged)
        {
            this.itemChanged = itemChanged;
        }

        public void SetItems(List<COPickingLabel> labels)
        {
            // The list is copied but the label objects are shared, so positions match the caller's
            // list as long as neither list is reordered.
            this.labels = new List<COPickingLabel>(labels);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Uses the row index as the id, so ids follow position rather than the label itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = labels[position];
            if (item == null)
            {
                return;
            }

            if (holder is CustomerOrderEditQtyViewHolder editQty)
            {
                // The localized hint is a format string filled with the label's DocumentId.
                editQty.BoxNumber.Hint = string.Format(editQty.BoxNumber.Context.GetString(Resource.String.CustomerOrderBoxNumberHint), item.DocumentId);
                // A count of 0 shows as an empty field rather than "0". Setting Text here also
                // fires the holder's watcher, which reports the bound value back through the
                // callback.
                if (item.NoOfLablesToPrint == 0)
                {
                    editQty.Quantity.Text = string.Empty;
                }
                else
                {
                    editQty.Quantity.Text = item.NoOfLablesToPrint.ToString();
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = Platform.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.CustomerOrderPrintLabelRecyclerViewItemLayout, parent);

            return new CustomerOrderEditQtyViewHolder(itemView, (position, quantity) =>
            {
                itemChanged?.Invoke(position, quantity);
            });
        }

        public override int ItemCount => labels?.Count ?? 0;

        private class CustomerOrderEditQtyViewHolder : RecyclerView.ViewHolder, ITextWatcher
        {
            public TextInputLayout BoxNumber { get; private set; }
            public EditText Quantity { get; private set; }

            private Action<int,int> itemChanged;

            public CustomerOrderEditQtyViewHolder(View itemView, Action<int, int> itemChanged) : base(itemView)
            {
                BoxNumber = itemView.FindViewById<TextInputLayout>(Resource.Id.ItemNumberTextInputLayout);
                Quantity = itemView.FindViewById<EditText>(Resource.Id.ItemQty);
                Quantity.InputType = InputTypes.ClassNumber;
                Quantity.AddTextChangedListener(this);
               
                this.itemChanged = itemChanged;
            }

            public void AfterTextChanged(IEditable s)
            {
                // Text over 10 characters is cleared. Clearing fires this method again with empty
                // text, which reports 0.
                if (Quantity.Text.Length > 10)
                {
                    Quantity.Text = string.Empty;
                }

                // Text that does not parse leaves qty at 0 and the text unchanged. For example,
                // "9999999999" has 10 characters but overflows int, so 0 is reported while the
                // digits stay on screen.
                int.TryParse(Quantity.Text, out var qty);
                // "2000000" parses to 2000000, which is over the limit, so the field is cleared
                // and 0 is reported.
                if (qty > 1000000)
                {
                    Quantity.Text = string.Empty;
                    qty = 0;
                }

                itemChanged(AdapterPosition, qty);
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
