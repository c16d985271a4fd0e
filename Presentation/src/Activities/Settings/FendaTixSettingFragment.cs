/*
 * Edits a username and password kept in app preferences under the FendaTixUsername and
 * FendaTixPassword keys. The fields are filled from preferences when the view is built. The
 * fragment then registers itself as the text watcher for both fields and writes the edited field
 * back to its key after every change.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using Presentation.Activities.Base;
using Presentation.Utils;

namespace Presentation.Activities.Settings
{
    using Utils = Presentation.Utils.Utils;
    public class FendaTixSettingFragment : InventoryFragment, ITextWatcher
    {
        EditText password;
        EditText username;

        public static FendaTixSettingFragment NewInstance()
        {
            return new FendaTixSettingFragment();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = Utils.ViewUtils.Inflate(inflater, Resource.Layout.fendatixsettings_main, null);

            username = view.FindViewById<EditText>(Resource.Id.lsusernameEditText);
            password = view.FindViewById<EditText>(Resource.Id.lspasswordEditText);

            username.Text = Utils.PreferenceUtils.GetString(Activity, "FendaTixUsername", "");
            password.Text = Utils.PreferenceUtils.GetString(Activity, "FendaTixPassword", "");


            // The listeners are attached only after the stored values are set, so filling the
            // fields does not immediately write them back.
            username.AddTextChangedListener(this);
            password.AddTextChangedListener(this);

            return view;
        }

        /// <summary>
        /// Both fields share this one watcher, so the edited field is identified by comparing the
        /// editable with each field's EditableText. The first match writes its own key and returns,
        /// and text from any other source is ignored.
        /// </summary>
        public void AfterTextChanged(IEditable s)
        {

            if (s == username.EditableText)
            {
                Utils.PreferenceUtils.SetString(Activity, "FendaTixUsername", username.Text);
                return;
            }
            if (s == password.EditableText)
            {
                Utils.PreferenceUtils.SetString(Activity, "FendaTixPassword", password.Text);
            }
        }

        #region ITextWatcher implementation

        /// <summary>
        /// Only AfterTextChanged does any work; these two methods exist because ITextWatcher
        /// requires them.
        /// </summary>
        public void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after)
        {

        }

        public void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count)
        {

        }
        #endregion
    }
}
