/*
 * Shows an ASN document in a RecyclerView, folding lines that share a non-empty box number into
 * one box row unless the group's first line is revised. SetItems builds a mixed list of
 * AsnDocumentLine and AsnDocumentBox objects. GetItemViewType maps boxes to type 0 and lines to 1,
 * OnCreateViewHolder picks the matching layout and holder, and OnBindViewHolder fills it. Both
 * holders report clicks as adapter positions, which the adapter's lambdas turn back into list
 * entries before calling the constructor's callbacks. ItemCount is zero until SetItems has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Inventory.AsnDocuments;
using Presentation.Utils.Utils;

namespace Presentation.Activities.AsnDocumentDetail
{
	class AsnDocumentDetailAdapter : RecyclerView.Adapter
	{
		private readonly Action<AsnDocumentBox, View> ansBoxClicked;
		private readonly Action<AsnDocumentLine> asnLineClicked;
		private readonly Action<string> expandMenuClicked;

		/// <summary>
		/// Holds AsnDocumentLine and AsnDocumentBox entries side by side; each index matches a
		/// RecyclerView position.
		/// </summary>
		private List<object> documentLines;

		public AsnDocumentDetailAdapter(Action<AsnDocumentBox, View> ansBoxClicked, Action<AsnDocumentLine> asnLineClicked, Action<string> expandMenuClicked)
		{
			this.ansBoxClicked = ansBoxClicked;
			this.asnLineClicked = asnLineClicked;
			this.expandMenuClicked = expandMenuClicked;
		}

		public void SetItems(AsnDocument document)
		{
			documentLines = new List<object>();
			// GroupBy keeps the order in which each box number first appears, so lines of one box
			// are brought together even when they are not adjacent in document.Lines.
			var groups = document.Lines.GroupBy(x => x.BoxNo);
			foreach (var group in groups)
			{
				// Lines without a box number, and whole groups whose first line is Revised, are
				// added one row per line instead of as a box; only the first line's trust level is
				// checked.
				if (string.IsNullOrEmpty(group.Key) || group.FirstOrDefault().TrustLevel == AsnTrushLevel.Revised)
				{
					documentLines.AddRange(group);
					continue;
				}

				// The box starts expanded only if its box number is listed in
				// document.ExpandedBoxes.
				var box = new AsnDocumentBox
				{
					documentLines = group.ToList(),
					IsExpanded = document.ExpandedBoxes.Contains(group.Key)
				};

				documentLines.Add(box);
			}

			// The whole list is rebuilt, so every row is redrawn.
			NotifyDataSetChanged();
		}

		public override int ItemCount => documentLines == null ? 0 : documentLines.Count;

		public override int GetItemViewType(int position)
		{
			// These values must agree with the viewType test in OnCreateViewHolder.
			if (documentLines[position] is AsnDocumentBox)
				return 0;

			return 1;
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var item = documentLines[position];

			// If the holder and item types do not match, the row is left as it was.
			if (holder is DocumentDetailViewHolder lineHolder && item is AsnDocumentLine asnLine)
			{
				lineHolder.ItemTitle.Text = asnLine.Item.Description;
				lineHolder.ItemQty.Text = string.Format(lineHolder.ItemQty.Context.GetString(Resource.String.TextValueX), asnLine.EnteredQty) ?? "";
				lineHolder.ItemExpectedQty.Text = string.Format(lineHolder.ItemQty.Context.GetString(Resource.String.TextExpectedX), asnLine.RemainingQty) ?? "";

				if (asnLine.Item.Variant == null)
				{
					lineHolder.ItemVariant.Text = string.Empty;
				}
				else
				{
					lineHolder.ItemVariant.Text = asnLine.Item.Variant.ToString();
				}
				if (!string.IsNullOrEmpty(asnLine.BatchLot))
				{
					lineHolder.ItemBatchLot.Text = string.Format(lineHolder.ItemBatchLot.Context.Resources.GetString(Resource.String.BatchLotValueX), asnLine.BatchLot);
					lineHolder.ItemBatchLot.Visibility = ViewStates.Visible;
				}
				else
				{
					lineHolder.ItemBatchLot.Visibility = ViewStates.Gone;
				}
				// A date in year 1, such as default(DateTime), counts as no expiration date, and
				// its view is hidden.
				if (asnLine.ExpirationDate.Year != 1)
				{
					// "d" formats the date with the current culture's short date pattern.
					lineHolder.ItemExpirationDate.Text = string.Format(lineHolder.ItemExpirationDate.Context.Resources.GetString(Resource.String.ExpireValueX), asnLine.ExpirationDate.ToString("d"));
					lineHolder.ItemExpirationDate.Visibility = ViewStates.Visible;
				}
				else
				{
					lineHolder.ItemExpirationDate.Visibility = ViewStates.Gone;
				}
			}
			else if (holder is DocumentDetailGroupViewHolder boxHolder && item is AsnDocumentBox box)
			{
				boxHolder.ItemNumber.Text = string.Format(boxHolder.ItemNumber.Context.GetString(Resource.String.BoxX), box.BoxNumber);

				// A box quantity of exactly zero shows the NoQty text in one colour; any other
				// value shows YesQty in another.
				if (box.Qty == 0M)
				{
					boxHolder.ItemQty.Text = boxHolder.ItemQty.Context.GetString(Resource.String.NoQty);
					boxHolder.ItemQty.SetTextColor(new Android.Graphics.Color(boxHolder.ItemQty.Context.GetColor(Resource.Color.narvik)));
				}
				else
				{
					boxHolder.ItemQty.Text = boxHolder.ItemQty.Context.GetString(Resource.String.YesQty);
					boxHolder.ItemQty.SetTextColor(new Android.Graphics.Color(boxHolder.ItemQty.Context.GetColor(Resource.Color.blue_faint)));
				}
				if (box.IsExpanded)
				{
					boxHolder.ExpandImage.SetImageResource(Resource.Drawable.caret_up);
					// Each line adds " • description" in the default colour, then " - quantity"
					// and a newline in granite; for " • Bolt" the span starts at index 7, just
					// after the description.
					SpannableStringBuilder style = new SpannableStringBuilder();
					foreach (var line in box.documentLines)
					{
						style.Append($" • {line.Item.Description}");
						int startIndex = style.Length();
						// The expanded box lists RemainingQty, whereas a separate line row shows
						// EnteredQty.
						string qty = " - " + string.Format(boxHolder.Items.Context.GetString(Resource.String.TextValueX), line.RemainingQty) + Environment.NewLine;
						style.Append(qty);
						style.SetSpan(new ForegroundColorSpan(new Android.Graphics.Color(boxHolder.Items.Context.GetColor(Resource.Color.granite))), startIndex, startIndex + qty.Length, SpanTypes.ExclusiveExclusive);

						// A variant, if present, goes on its own indented line, also in granite.
						if (line.Item.Variant != null)
						{
							startIndex = style.Length();
							string variant = $"   - {line.Item.Variant}{Environment.NewLine}";
							style.Append(variant);
							style.SetSpan(new ForegroundColorSpan(new Android.Graphics.Color(boxHolder.Items.Context.GetColor(Resource.Color.granite))), startIndex, startIndex + variant.Length, SpanTypes.ExclusiveExclusive);
						}
					}
					boxHolder.Items.TextFormatted = style;
					// Removes the trailing newline left by the last entry.
					boxHolder.Items.Text = boxHolder.Items.Text.TrimEnd();
				}
				else
				{
					boxHolder.ExpandImage.SetImageResource(Resource.Drawable.caret_down);
					// A collapsed box shows only how many lines it holds.
					boxHolder.Items.Text = ($"{box.documentLines.Count} Lines").TrimEnd();
				}
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			if (viewType == 0)
			{
				var view = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.document_detail_group_item, parent, true);
				return new DocumentDetailGroupViewHolder(view, (position) =>
				{
					// AdapterPosition is -1 when the holder is no longer bound, and the type check
					// skips entries that changed kind after a rebuild.
					if (position >= 0 && documentLines[position] is AsnDocumentBox box)
						ansBoxClicked(box, view);
				}, (position) =>
				   {
					   if (position >= 0 && documentLines[position] is AsnDocumentBox box)
						   expandMenuClicked(box.BoxNumber);
				   });
			}
			else
			{
				var view = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.document_detail_item, parent, true);
				return new DocumentDetailViewHolder(view, (position) =>
				{
					if (position >= 0 && documentLines[position] is AsnDocumentLine line)
						asnLineClicked(line);
				});
			}
		}
	}

	/// <summary>
	/// Holder for a single document line; a tap anywhere on the row reports its current adapter
	/// position.
	/// </summary>
	public class DocumentDetailViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
	{
		private readonly Action<int> itemClicked;

		public TextView ItemTitle { get; private set; }
		public TextView ItemVariant { get; private set; }
		public TextView ItemQty { get; private set; }
		public TextView ItemExpectedQty { get; private set; }
		public TextView ItemBatchLot { get; private set; }
		public TextView ItemExpirationDate { get; private set; }

		public DocumentDetailViewHolder(View itemView, Action<int> itemClicked) : base(itemView)
		{
			ItemTitle = itemView.FindViewById<TextView>(Resource.Id.item_title);
			ItemVariant = itemView.FindViewById<TextView>(Resource.Id.item_variant);
			ItemQty = itemView.FindViewById<TextView>(Resource.Id.item_qty);
			ItemExpectedQty = itemView.FindViewById<TextView>(Resource.Id.item_expected);
			ItemBatchLot = itemView.FindViewById<TextView>(Resource.Id.item_batch_lot);
			ItemExpirationDate = itemView.FindViewById<TextView>(Resource.Id.item_expire_date);
			this.itemClicked = itemClicked;

			itemView.SetOnClickListener(this);
		}

		public void OnClick(View v)
		{
			itemClicked(AdapterPosition);
		}
	}

	/// <summary>
	/// Holder for a box row with two click targets: the expand icon and the rest of the row.
	/// </summary>
	public class DocumentDetailGroupViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
	{
		private readonly Action<int> itemClicked;
		private readonly Action<int> expandClicked;

		public TextView ItemNumber { get; private set; }
		public TextView ItemQty { get; private set; }
		public TextView Items { get; private set; }
		public ImageView ExpandImage { get; private set; }

		public DocumentDetailGroupViewHolder(View itemView, Action<int> itemClicked, Action<int> expandClicked) : base(itemView)
		{
			ItemNumber = itemView.FindViewById<TextView>(Resource.Id.item_number);
			ItemQty = itemView.FindViewById<TextView>(Resource.Id.item_quantity);
			Items = itemView.FindViewById<TextView>(Resource.Id.item_materials);
			ExpandImage = itemView.FindViewById<ImageView>(Resource.Id.group_expand_image);
			this.itemClicked = itemClicked;
			this.expandClicked = expandClicked;

			// The icon has its own listener, so tapping it is handled there and does not also
			// count as a row click.
			ExpandImage.SetOnClickListener(this);
			itemView.SetOnClickListener(this);
		}

		public void OnClick(View v)
		{
			// The view id tells the two targets apart, since the same listener serves both the
			// icon and the row.
			if (v.Id == Resource.Id.group_expand_image)
			{
				expandClicked(AdapterPosition);
			}
			else
			{
				itemClicked(AdapterPosition);
			}
		}
	}
}
