/*
 * Lists journal lines in a RecyclerView, in stored order or reversed, depending on an app setting.
 * Which fields each row shows comes from a MaskLineField flag set. SetJournalLines replaces the
 * lines and flags and rebinds the list. Binding and overflow taps both turn a display position
 * into a line through GetItem, so a tap on a row reaches the line that row shows. Each bind fills
 * or hides every field of the row from the current flags.
 */
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MelriVik.Omni.Domain.DataModel.Base.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;
using Presentation.Utils.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Presentation.Adapters
{
    internal class JournalAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the tapped overflow view and its journal line; null disables the callback.
        /// </summary>
        private Action<View, JournalLine> overflowClickedAction;
        private List<JournalLine> journalLines;
        private MaskLineField maskLineField;

        public JournalAdapter(Action<View, JournalLine> overflowClickedAction)
        {
            this.overflowClickedAction = overflowClickedAction;
        }

        /// <summary>
        /// Maps a display position to a list index, reading the setting on each call. Outside
        /// sequential mode the order is reversed, so with 5 lines position 0 shows index 4 and
        /// position 4 shows index 0.
        /// </summary>
        public JournalLine GetItem(int position)
        {
            if (AppSettings.JournalListDisplayMode == AppSettings.ListDisplayMode.SequentialOrder)
            {
                return journalLines[position];
            }
            return journalLines[journalLines.Count - position - 1];
        }

        public void SetJournalLines(List<JournalLine> journalLines, MaskLineField maskLineField)
        {
            // Flags and lines are set together before the rebind, so no row is bound with new
            // lines and old flags.
            this.maskLineField = maskLineField;
            this.journalLines = journalLines;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// A null list counts as empty, so nothing binds before lines are supplied.
        /// </summary>
        public override int ItemCount => journalLines == null ? 0 : journalLines.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            JournalLine item = GetItem(position);
            JournalViewHolder vh = holder as JournalViewHolder;

            // A holder of another type or a null line leaves the row unchanged.
            if (item != null && vh != null)
            {
                // With Id "A100" and Description "Bolt", both flags give "A100 - Bolt", a single
                // flag gives that part alone, and neither flag hides the title.
                if (maskLineField.HasFlag(MaskLineField.ItemNumber) && maskLineField.HasFlag(MaskLineField.ItemDescription))
                {
                    vh.ItemTitle.Text = item.Item.Id + " - " + item.Item.Description;
                    vh.ItemTitle.Visibility = ViewStates.Visible;
                }
                else if (maskLineField.HasFlag(MaskLineField.ItemNumber))
                {
                    vh.ItemTitle.Text = item.Item.Id;
                    vh.ItemTitle.Visibility = ViewStates.Visible;
                }
                else if (maskLineField.HasFlag(MaskLineField.ItemDescription))
                {
                    vh.ItemTitle.Text = item.Item.Description;
                    vh.ItemTitle.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemTitle.Visibility = ViewStates.Gone;
                }

                // The image marker shows when any picture's Base64 differs from the empty string.
                // A picture with null Base64 also differs, so it counts.
                if (item.PictureInfos != null && item.PictureInfos.Any(x => x.Base64 != string.Empty))
                {
                    vh.ItemImage.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemImage.Visibility = ViewStates.Gone;
                }

                // The variant line appears only when its flag is set and a variant object exists.
                if (maskLineField.HasFlag(MaskLineField.Variant) && item.Item.Variant != null)
                {
                    vh.ItemVariant.Text = item.Item.Variant.ToString();
                    vh.ItemVariant.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemVariant.Visibility = ViewStates.Gone;
                }

                // Lot, serial and expiration lines each need their flag and a present value; the
                // value goes into a localized resource template.
                if (maskLineField.HasFlag(MaskLineField.LotNumber) && !string.IsNullOrEmpty(item.LotNumber))
                {
                    vh.ItemLotNumber.Text = string.Format(vh.ItemLotNumber.Context.Resources.GetString(Resource.String.item_lotnumber), item.LotNumber);
                    vh.ItemLotNumber.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemLotNumber.Visibility = ViewStates.Gone;
                }

                if (maskLineField.HasFlag(MaskLineField.SerialNumber) && !string.IsNullOrEmpty(item.SerialNumber))
                {
                    vh.ItemSerialNumber.Text = string.Format(vh.ItemSerialNumber.Context.Resources.GetString(Resource.String.item_serialnumber), item.SerialNumber);
                    vh.ItemSerialNumber.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemSerialNumber.Visibility = ViewStates.Gone;
                }

                if (maskLineField.HasFlag(MaskLineField.ExpirationDate) && item.ExpirationDate.HasValue)
                {
                    // The "d" format uses the current culture's short date pattern.
                    vh.ItemExpirationDate.Text = string.Format(vh.ItemExpirationDate.Context.Resources.GetString(Resource.String.item_expirationDate), item.ExpirationDate.Value.ToString("d"));
                    vh.ItemExpirationDate.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemExpirationDate.Visibility = ViewStates.Gone;
                }

                if (maskLineField.HasFlag(MaskLineField.UnitOfMeasure))
                {
                    vh.ItemSubtitle.Text = item.UnitOfMeasure.DisplayString;
                    vh.ItemSubtitle.Visibility = ViewStates.Visible;
                }
                else if (maskLineField.HasFlag(MaskLineField.Quantity))
                {
                    vh.ItemSubtitle.Visibility = ViewStates.Invisible;
                }
                else
                {
                    vh.ItemSubtitle.Visibility = ViewStates.Gone;
                }

                if (maskLineField.HasFlag(MaskLineField.Quantity))
                {
                    // The quantity is rounded to two decimals before going into the total quantity
                    // template, so 7.125 becomes 7.12 under Math.Round's midpoint-to-even default.
                    vh.ItemQty.Text = string.Format(vh.ItemQty.Context.Resources.GetString(Resource.String.totalQuantity), Math.Round(item.Qty, 2));
                    vh.ItemQty.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ItemQty.Visibility = ViewStates.Gone;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.journal_cell, parent, true);
            // The tapped position goes through GetItem, so the callback gets the same line the row
            // displays in either order.
            return new JournalViewHolder(itemView, (View overflowView, int position) =>
            {
                JournalLine item = GetItem(position);

                if (overflowClickedAction != null && item != null)
                {
                    overflowClickedAction(overflowView, item);
                }
            });
        }
    }
}
