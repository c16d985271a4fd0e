using MelriVik.Omni.Domain.DataModel.Base.Utils;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Taking the customer order dialog's quantity.
    /// </summary>
    public partial class CustomerOrderDialog
    {
        /// <summary>
        /// An empty box submits the default value; a value that is not a number is not submitted.
        /// </summary>
        private void OkButtonClicked()
        {
            if (string.IsNullOrEmpty(qtyEditText.Text))
            {
                qtyEditText.Text = defaultValue.ToString();
            }
            if (DecimalUtils.IsNumeric(qtyEditText.Text))
            {
                qtyEditText.RemoveTextChangedListener(this);
                onOkClicked(item, DecimalUtils.ParseDecimal(qtyEditText.Text));
                dialog.Dismiss();
            }
        }
    }
}
