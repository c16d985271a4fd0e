/*
 * Hosts the customer order item picking fragment in a screen whose up button, shown as a close
 * icon, returns to the menu. When that fragment is attached under its tag, the up action hands the
 * navigation callback to its GoBack.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Presentation.Activities.Base;
using Presentation.Activities.Menu;

namespace Presentation.Activities.CustomerOrderItemPicking
{
    [Activity (Label = "CustomerOrderItemPickingActivity")]
    public class CustomerOrderItemPickingActivity : InventoryActivity
	{
		const string CustomerOrderItemPickingFragmengTag = "CustomerOrderItemPickingFragmengTag";

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.AppBarXIcon);

			// Only on first creation: after a configuration change the fragment manager restores
			// the tagged fragment itself, so adding another here would stack a duplicate.
			if (bundle == null)
			{
				var fragment = new CustomerOrderItemPickingFragment();
				fragment.Arguments = Intent.Extras;

				var transaction = SupportFragmentManager.BeginTransaction();
				transaction.Replace(ContentId, fragment, CustomerOrderItemPickingFragmengTag);
				transaction.Commit();
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
				{
						GoBack(() =>
							{
								var intent = new Intent();
								intent.SetClass(this, typeof(MenuActivity));
								intent.AddFlags(ActivityFlags.ClearTop);
								intent.AddFlags(ActivityFlags.SingleTop);
								StartActivity(intent);
							});
						return true;
				}

			}
			return base.OnOptionsItemSelected(item);
		}

		private void GoBack(Action goBack)
		{
			var fragment = SupportFragmentManager.FindFragmentByTag(CustomerOrderItemPickingFragmengTag) as CustomerOrderItemPickingFragment;
			if (fragment != null)
			{
				fragment.GoBack(goBack);
			}
			else
			{
				goBack();
			}
		}
	}
}
