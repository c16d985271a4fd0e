/*
 * Shows a modal dialog that lets the user set how many labels to print for each picking label,
 * then hands the list back to the caller when OK is pressed. Edits from the adapter are written
 * straight into the caller's label objects by position, so the list given to the OK callback
 * already holds the new counts. The positive button's listener is replaced once the dialog is
 * shown, so OkButtonClicked decides when the dialog closes.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using Presentation.Adapters;
using Presentation.Utils;
using Platform = Presentation.Utils.Utils.ViewUtils;

namespace Presentation.Dialogs
{
    public class CustomerOrderPrintLabelDialog : Java.Lang.Object, IDialogInterfaceOnShowListener, View.IOnClickListener,
        IDialogInterfaceOnDismissListener
    {
        /// <summary>
        /// Receives the same list instance passed to the constructor, with NoOfLablesToPrint
        /// updated in place.
        /// </summary>
        public delegate void OnOkClicked(List<COPickingLabel> boxes);

        private readonly OnOkClicked onOkClicked;
        private AlertDialog dialog;
        private Context context;

        private CustomerOrderPrintLabelAdapter adapter;

        private RecyclerView qtyEditTextRecyclerView;
        private TextView qtyLeft;

        private readonly decimal maxQty;
        private readonly List<COPickingLabel> labels;

        /// <summary>
        /// Set by OnDismiss, whether the dialog closed through OK, Cancel or any other dismissal.
        /// </summary>
        public bool IsDismissed { get; private set; }

        public CustomerOrderPrintLabelDialog(List<COPickingLabel> labels, OnOkClicked onOkClicked)
        {
            this.labels = labels;

            maxQty = int.MaxValue;
            this.onOkClicked = onOkClicked;
        }

        public AlertDialog Show(Context context)
        {
            this.context = context;

            var builder = new AlertDialog.Builder(context);
            var itemEdit = Platform.Inflate(LayoutInflater.From(context), Resource.Layout.CustomerOrderPrintLabelLayout, null);

            qtyLeft = itemEdit.FindViewById<TextView>(Resource.Id.QtyLeft);
            qtyLeft.Visibility = ViewStates.Gone;

            qtyEditTextRecyclerView = itemEdit.FindViewById<RecyclerView>(Resource.Id.ItemItemsEditRecycleView);
            qtyEditTextRecyclerView.SetLayoutManager(new LinearLayoutManager(context));
            qtyEditTextRecyclerView.HasFixedSize = true;

            builder.SetTitle(context.Resources.GetString(Resource.String.ChooseQuantity));
            builder.SetView(itemEdit);
            builder.SetPositiveButton(Resource.String.Ok, (sender, args) => { });
            builder.SetNegativeButton(Resource.String.Cancel, (sender, args) => { });

            dialog = builder.Create();
            
            adapter = new CustomerOrderPrintLabelAdapter(ItemChanged);

            qtyEditTextRecyclerView.SetAdapter(adapter);

            dialog.SetOnShowListener(this);
            // Asks for the keyboard to stay visible and clears the flags that would block input
            // focus, so the quantity fields can take typing as soon as the dialog opens.
            dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
            dialog.Window.ClearFlags(WindowManagerFlags.NotFocusable | WindowManagerFlags.AltFocusableIm);
            dialog.SetOnDismissListener(this);
            dialog.Show();
			
            // Items are given to the adapter only after Show, once the RecyclerView is attached to
            // the visible dialog.
            adapter.SetItems(labels);

            return dialog;
        }

        public void OnDismiss(IDialogInterface dialog)
        {
            IsDismissed = true;
        }

        public void OnShow(IDialogInterface dialogInterface)
        {
            // The button exists only after the dialog is shown. Replacing its click listener here
            // bypasses the builder's no-op handler and the automatic dismiss that comes with it.
            dialog.GetButton((int)DialogButtonType.Positive).SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // Only the positive button is registered, so every click goes to the OK path.
            switch (v.Id)
            {
                default:
                    OkButtonClicked();
                    break;
            }
        }

        private void OkButtonClicked()
        {
            onOkClicked(labels);
            dialog.Dismiss();
        }

        private void ItemChanged(int position, int quantity)
        {
            // The index comes from the holder's AdapterPosition and is used to write into this
            // list, which relies on it matching the adapter's copy order.
            labels[position].NoOfLablesToPrint = quantity;
        }
    }
}
