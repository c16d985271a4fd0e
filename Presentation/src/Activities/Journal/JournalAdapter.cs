/*
 * Turns a list of journal lines and a worksheet mask into rows of a RecyclerView. SetJournalLines
 * stores the mask and the lines, sorting them first for cycle counts, then asks for a full rebind.
 * ItemCount and OnBindViewHolder read that shared state, and every row position goes through
 * GetItem, so the display-order setting decides which line a row shows. OnCreateViewHolder
 * inflates each row and gives it a click callback. That callback looks up the line again through
 * GetItem and passes it to the action given to the constructor. SetJournalLines has to run before
 * any row is bound, because binding reads the mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Domain.DataModel.Inventory.Utils;
using Presentation.Utils.Utils;

namespace Presentation.Activities.Journal
{
    /// <summary>
    /// Binds journal lines to rows and shows only the fields switched on in the worksheet's
    /// MaskLineFields flags.
    /// </summary>
    class JournalAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the overflow button's view and the line of the clicked row; if it is null,
        /// clicks are dropped.
        /// </summary>
        private Action<View, JournalLine> overflowClickedAction;
        /// <summary>
        /// Null until SetJournalLines runs. Outside cycle counting it is the caller's own list
        /// object, so changes the caller makes to it appear only after the next rebind.
        /// </summary>
        private List<JournalLine> journalLines;
        /// <summary>
        /// Supplies the CycleCounting switch and the MaskLineFields flags that every bind reads.
        /// </summary>
        private Mask mask;

        public JournalAdapter(Action<View, JournalLine> overflowClickedAction)
        {
            this.overflowClickedAction = overflowClickedAction;
        }

        /// <summary>
        /// In MRU mode rows follow list order; otherwise they run in reverse. With 5 lines,
        /// position 0 maps to index 4.
        /// </summary>
        public JournalLine GetItem(int position)
        {
            // The setting is read on every call, so changing it changes the row-to-line mapping on
            // the next bind. A position outside 0..Count-1 makes the list indexer throw.
            if (InventoryAppSettings.JournalListDisplayMode == InventoryAppSettings.ListDisplayMode.MRU)
            {
                return journalLines[position];
            }
            else
            {
                // The mapping also runs the other way: with 5 lines, position 4 maps to index 0,
                // so the last line in the list is shown first.
                return journalLines[journalLines.Count - position - 1];
            }
        }

        /// <summary>
        /// Mask must not be null, because binding reads its flags on every row.
        /// </summary>
        public void SetJournalLines(Mask mask, List<JournalLine> journalLines)
        {
            this.mask = mask;
            if (mask.CycleCounting)
            {
                // For cycle counts uncounted lines sort before counted ones (false before true),
                // then by item description. OrderBy makes a new list, so the caller's list is left
                // unchanged.
                this.journalLines = journalLines
                    .OrderBy(x => x.Counted)
                    .ThenBy(x => x.Item.Description)
                    .ToList();
            }
            else
            {
                this.journalLines = journalLines;
            }
            // A full rebind is used because both the mask and the whole list may have changed, and
            // row backgrounds and visible fields depend on both.
            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                // Before SetJournalLines is called the list is null and shows no rows.
                if (journalLines == null)
                {
                    return 0;
                }
                else
                {
                    return journalLines.Count;
                }
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            JournalLine journalLine = GetItem(position);
            // A null line or a holder of another type leaves the row exactly as it was last bound.
            if (journalLine != null && holder is JournalViewHolder itemLookupHolder)
            {
                // Every branch resets both backgrounds, because recycled rows keep whatever the
                // previous line set.
                if (mask.CycleCounting && journalLine.Counted)
                {
                    itemLookupHolder.ItemView.SetBackgroundResource(Resource.Drawable.item_lookup_list_item_inventory_cycle_count);
                    itemLookupHolder.Counted.SetBackgroundResource(Resource.Drawable.item_lookup_list_item_inventory_counted);
                }
                else
                {
                    itemLookupHolder.ItemView.SetBackgroundResource(Resource.Drawable.item_lookup_list_item);
                    itemLookupHolder.Counted.SetBackgroundResource(Resource.Drawable.item_lookup_list_item);
                }
                // When both flags are set they are joined into one title, so Id "A100" and
                // Description "Bolt" show as "A100 - Bolt".
                if (mask.MaskLineFields.HasFlag(MaskLineField.ItemId) && mask.MaskLineFields.HasFlag(MaskLineField.ItemDescription))
                {
                    itemLookupHolder.ItemTitle.Text = $"{journalLine.Item.Id} - {journalLine.Item.Description}";
                    itemLookupHolder.ItemTitle.Visibility = ViewStates.Visible;
                }
                else if (mask.MaskLineFields.HasFlag(MaskLineField.ItemId))
                {
                    itemLookupHolder.ItemTitle.Text = journalLine.Item.Id;
                    itemLookupHolder.ItemTitle.Visibility = ViewStates.Visible;
                }
                else if (mask.MaskLineFields.HasFlag(MaskLineField.ItemDescription))
                {
                    itemLookupHolder.ItemTitle.Text = journalLine.Item.Description;
                    itemLookupHolder.ItemTitle.Visibility = ViewStates.Visible;
                }
                else
                {
                    // With neither Id nor Description switched on, the title takes no space at
                    // all.
                    itemLookupHolder.ItemTitle.Visibility = ViewStates.Gone;
                }
                // A picture shows only when at least one entry has non-empty Base64 data.
                if (journalLine.PictureInfos != null && journalLine.PictureInfos.Any(x => x.Base64 != string.Empty))
                {
                    itemLookupHolder.ItemImage.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupHolder.ItemImage.Visibility = ViewStates.Gone;
                }
                // The flag alone is not enough; a line with no variant hides the field even when
                // the mask asks for it.
                if (mask.MaskLineFields.HasFlag(MaskLineField.ItemVariant) && journalLine.Item.Variant != null)
                {
                    itemLookupHolder.ItemVariant.Text = journalLine.Item.Variant.ToString();
                    itemLookupHolder.ItemVariant.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupHolder.ItemVariant.Visibility = ViewStates.Gone;
                }
                if (mask.MaskLineFields.HasFlag(MaskLineField.LotNumber) && !string.IsNullOrEmpty(journalLine.LotNumber))
                {
                    // The lot number is placed into the localized journal_lot_number string with
                    // string.Format, so the wording comes from resources.
                    itemLookupHolder.ItemLotNumber.Text = string.Format(itemLookupHolder.ItemLotNumber.Context.Resources.GetString(Resource.String.journal_lot_number), journalLine.LotNumber);
                    itemLookupHolder.ItemLotNumber.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupHolder.ItemLotNumber.Visibility = ViewStates.Gone;
                }
                if (mask.MaskLineFields.HasFlag(MaskLineField.SerialNumber) && !string.IsNullOrEmpty(journalLine.SerialNumber))
                {
                    itemLookupHolder.ItemSerialNumber.Text = string.Format(itemLookupHolder.ItemSerialNumber.Context.Resources.GetString(Resource.String.journal_lot_serial), journalLine.SerialNumber);
                    itemLookupHolder.ItemSerialNumber.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupHolder.ItemSerialNumber.Visibility = ViewStates.Gone;
                }
                if (mask.MaskLineFields.HasFlag(MaskLineField.ExpirationDate) && journalLine.ExpirationDate.HasValue)
                {
                    // The "d" format gives the short date pattern of the current culture.
                    itemLookupHolder.ItemExpirationDate.Text = string.Format(itemLookupHolder.ItemExpirationDate.Context.Resources.GetString(Resource.String.journal_lot_exp), journalLine.ExpirationDate.Value.ToString("d"));
                    itemLookupHolder.ItemExpirationDate.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupHolder.ItemExpirationDate.Visibility = ViewStates.Gone;
                }
                // With Quantity but no unit, the subtitle is hidden but still holds its space,
                // keeping the quantity aligned.
                if (mask.MaskLineFields.HasFlag(MaskLineField.UnitOfMeasure))
                {
                    // Only the flag is checked here, so UnitOfMeasure must be non-null whenever
                    // the UnitOfMeasure flag is set.
                    itemLookupHolder.ItemSubtitle.Text = journalLine.UnitOfMeasure.DisplayString;
                    itemLookupHolder.ItemSubtitle.Visibility = ViewStates.Visible;
                }
                else if (mask.MaskLineFields.HasFlag(MaskLineField.Quantity))
                {
                    itemLookupHolder.ItemSubtitle.Visibility = ViewStates.Invisible;
                }
                else
                {
                    itemLookupHolder.ItemSubtitle.Visibility = ViewStates.Gone;
                }
                if (mask.MaskLineFields.HasFlag(MaskLineField.Quantity))
                {
                    // In cycle counting the quantity text uses a different resource string that
                    // takes both the counted and the expected quantity.
                    if (mask.CycleCounting)
                    {
                        // Counted and expected quantities are rounded to 2 decimals, so 3.456
                        // shows as 3.46.
                        itemLookupHolder.ItemQty.Text = string.Format(itemLookupHolder.ItemQty.Context.Resources.GetString(Resource.String.journal_qty_cycleCount), Math.Round(journalLine.Qty, 2), Math.Round(journalLine.ExpectedQty, 2));
                    }
                    else
                    {
                        // Math.Round rounds exact midpoints to even by default, so a quantity of
                        // 0.125 shows as 0.12.
                        itemLookupHolder.ItemQty.Text = string.Format(itemLookupHolder.ItemQty.Context.Resources.GetString(Resource.String.journal_qty), Math.Round(journalLine.Qty, 2));
                    }
                    itemLookupHolder.ItemQty.Visibility = ViewStates.Visible;
                }
                else
                {
                    itemLookupHolder.ItemQty.Visibility = ViewStates.Gone;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Position is resolved at click time through GetItem, so the same display order as
            // binding applies.
            return new JournalViewHolder(ViewUtils.Inflate(LayoutInflater.From(parent.Context), Resource.Layout.item_journal_line, parent, true), 
                (View overflowView, int position) => 
                {
                    // A negative position means the row has no adapter position, for example
                    // NoPosition (-1) while the layout is being updated, so the click is ignored.
                    if (position < 0)
                    {
                        return;
                    }

                    JournalLine line = GetItem(position);
                    // Both checks keep a missing action or a null line from ever reaching the
                    // caller.
                    if (overflowClickedAction != null && line != null)
                    {
                        overflowClickedAction(overflowView, line);
                    }
                });
        }
    }
}
