/*
 * Holds the state of one picking run: the customer order headers, the boxes linked to them by
 * order number, and a label setting. GetOrderLines merges all orders' lines by item,
 * GetOrderLinesForItem gives one summary per order, and GetBoxLines lists an order line's boxes.
 * EditQuantity, SetOutOfStock, SetComment and BoxScanned write back into the pick lines'
 * EnteredQty, Picked, BoxNo, OutOfStock and Comment. A box number reaches its order through Boxes,
 * and an item's lines within an order are taken in ascending Amount order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    /// <summary>
    /// A box used for picking. CustomerOrderNumber holds the Id of the CustomerOrderPickHeader it
    /// is packed for, and every box-based method below uses it to find the order.
    /// </summary>
    public class CustomerPickingBox : Entity
    {
        public string CustomerOrderNumber { get; set; }

        public string Location { get; set; }

        public CustomerPickingBox(string id) : base(id)
        {
        }
    }

    public class CustomerPickingOrder
    {
        public List<CustomerOrderPickHeader> CustomerOrders { get; set; }
        public List<CustomerPickingBox> Boxes { get; set; }
        public LabelSetting PrintLabel;

        public CustomerPickingOrder()
        {
            CustomerOrders = new List<CustomerOrderPickHeader>();
            Boxes = new List<CustomerPickingBox>();
            PrintLabel = LabelSetting.ScanLabels;
        }

        /// <summary>
        /// Gets list of customer order lines for particular item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public List<CustomerPickingOrderLine> GetOrderLinesForItem(InventoryItem item)
        {
            // Builds one summary per order that contains the item, with quantities summed over
            // that order's matching lines.
            var ordersWithItem = CustomerOrders.Where(x => x.Lines.Any(y => y.Item.Compare(item)));
            var customerOrderLines = new List<CustomerPickingOrderLine>();

            foreach (var customerOrder in ordersWithItem)
            {
                // Lines are walked in ascending Amount order, so the summary always gets the last
                // line's Comment. When the totals differ, it also gets the last line's OutOfStock.
                var customerOrderLinesForItem = customerOrder.Lines.OrderBy(x => x.Amount).Where(x => x.Item.Compare(item));
                var orderLine = new CustomerPickingOrderLine();

                foreach (var customerOrderLine in customerOrderLinesForItem)
                {
                    orderLine.Qty += customerOrderLine.Quantity;
                    orderLine.EnteredQty += customerOrderLine.EnteredQty;
                    // Example: a line of 2 (entered 2, not out of stock) gives 2 = 2 and false. A
                    // following line of 3 (entered 1, out of stock) makes the totals 5 against 3,
                    // so the result is true.
                    if (orderLine.Qty == orderLine.EnteredQty)
                    {
                        orderLine.OutOfStock = false;
                    }
                    else
                    {
                        orderLine.OutOfStock = customerOrderLine.OutOfStock;
                    }
                    orderLine.Comment = customerOrderLine.Comment;
                }
                // Boxes are matched by order only, not by item, so every box of the order is
                // listed.
                orderLine.BoxIds.AddRange(Boxes.Where(x => x.CustomerOrderNumber == customerOrder.Id).Select(x => x.Id));
                customerOrderLines.Add(orderLine);
            }
            return customerOrderLines;
        }

        /// <summary>
        /// Saves new quantity value and sets properties accordingly
        /// </summary>
        /// <param name="item"></param>
        /// <param name="boxLines"></param>
        public void EditQuantity(InventoryItem item, List<CustomerPickingBoxLine> boxLines)
        {
            // Replaces an item's picked amounts in one order with the given per-box quantities:
            // the item's lines are cleared, then filled in Amount order. A null or empty list
            // leaves everything unchanged.
            if (boxLines == null || boxLines.Count == 0)
            {
                return;
            }
            // Only the first box line's box decides the order. First throws
            // InvalidOperationException if that box or its order is missing.
            var customerOrder = CustomerOrders.First(order => order.Id == Boxes.First(x => x.Id == boxLines[0].BoxNo).CustomerOrderNumber);
            var customerOrderLines = customerOrder.Lines.OrderBy(x => x.Amount).Where(x => x.Item.Compare(item));
            // The total is checked before anything is cleared, so a rejected edit leaves the lines
            // as they were.
            if (boxLines.Sum(x => x.Qty) > customerOrderLines.Sum(x => x.Quantity))
            {
                // can not set more quantity than ordered
                throw new LSOmniException(StatusCode.PickingItemMoreThanOrdered);
            }

            // The query is lazy but yields the same line objects each time, so these resets are
            // seen by the loop below.
            foreach (var customerOrderLine in customerOrderLines)
            {
                customerOrderLine.Picked = false;
                customerOrderLine.EnteredQty = 0;
                customerOrderLine.BoxNo = string.Empty;
            }
            // Each box line fills the first line with room completely before moving on, and the
            // caller's box line Qty is used up down to 0. Example: with lines of 2 and 3 and boxes
            // A=4 and B=1, A fills the first line and puts 2 into the second, then B adds 1,
            // leaving the second line at 3.
            foreach (var boxLine in boxLines)
            {
                while (boxLine.Qty > 0)
                {
                    // If no box quantity is negative, the total check above ensures a line with
                    // room exists.
                    var customerOrderLine = customerOrderLines.First(x => x.EnteredQty < x.Quantity);
                    var remainigQty = customerOrderLine.Quantity - customerOrderLine.EnteredQty;
                    if (boxLine.Qty >= remainigQty)
                    {
                        customerOrderLine.EnteredQty = customerOrderLine.Quantity;
                        boxLine.Qty -= remainigQty;
                    }
                    else
                    {
                        customerOrderLine.EnteredQty += boxLine.Qty;
                        boxLine.Qty = 0;
                    }
                    // A line filled from two boxes keeps only the last box number.
                    customerOrderLine.BoxNo = boxLine.BoxNo;
                    customerOrderLine.Picked = true;
                }
            }
        }

        /// <summary>
        /// Sets OutOfStock property of the customer order lines
        /// </summary>
        /// <param name="item"></param>
        /// <param name="outOfStock"></param>
        /// <param name="boxNumber"></param>
        public void SetOutOfStock(InventoryItem item, bool outOfStock, string boxNumber)
        {
            var customerOrder = CustomerOrders.FirstOrDefault(x => x.Id == Boxes.FirstOrDefault(box => box.Id == boxNumber)?.CustomerOrderNumber);
            // The flag goes on every matching line not entered beyond its quantity, which includes
            // fully picked lines.
            var customerOrderLines = customerOrder.Lines.OrderBy(x => x.Amount).Where(x => x.EnteredQty <= x.Quantity && x.Item.Compare(item));

            foreach (var customerOrderLine in customerOrderLines)
            {
                customerOrderLine.OutOfStock = outOfStock;
            }
        }

        /// <summary>
        /// Sets Comment property of the customer order lines
        /// </summary>
        /// <param name="item"></param>
        /// <param name="comment"></param>
        /// <param name="boxNumber"></param>
        public void SetComment(InventoryItem item, string comment, string boxNumber)
        {
            var customerOrder = CustomerOrders.FirstOrDefault(x => x.Id == Boxes.FirstOrDefault(box => box.Id == boxNumber)?.CustomerOrderNumber);
            // No quantity filter applies here, so every line of the item in that order takes the
            // comment.
            var customerOrderLines = customerOrder.Lines.OrderBy(x => x.Amount).Where(x => x.Item.Compare(item));

            foreach (var customerOrderLine in customerOrderLines)
            {
                customerOrderLine.Comment = comment;
            }
        }

        /// <summary>
        /// Check if item is included in the picking order
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public bool ItemInOrderLines(string itemId)
        {
            // Matches by Item.Id rather than Compare. A line counts as still to pick when its
            // EnteredQty differs from its Quantity, and the first such line returns true.
            foreach (var customerOrder in CustomerOrders)
            {
                foreach (var customerOrderLine in customerOrder.Lines)
                {
                    if (customerOrderLine.Item.Id == itemId)
                    {
                        if (customerOrderLine.EnteredQty == customerOrderLine.Quantity)
                            continue;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates list of pickings lines needed for picking
        /// </summary>
        /// <returns></returns>
        public List<CustomerPickingLine> GetOrderLines()
        {
            // Merges lines from all orders into one picking line per item, matched with Compare.
            // The first line found supplies the comment, shelf and extra fields; later lines only
            // add quantities.
            var customerOrderLines = new List<CustomerPickingLine>();

            CustomerPickingLine line;
            foreach (var order in CustomerOrders)
            {
                foreach (var customerOrderLine in order.Lines)
                {
                    line = customerOrderLines.FirstOrDefault(x => x.Item.Compare(customerOrderLine.Item));
                    if (line == null)
                    {
                        // Qty sums QuantityBase, while EnteredQty is summed as is. Example:
                        // QuantityBase 6 and 12 with EnteredQty 6 and 0 give Qty 18 and EnteredQty
                        // 6.
                        customerOrderLines.Add(new CustomerPickingLine
                        {
                            Item = customerOrderLine.Item,
                            Qty = customerOrderLine.QuantityBase,
                            EnteredQty = customerOrderLine.EnteredQty,
                            CustomerComment = customerOrderLine.CustomerComment,
                            ShelfLocation = customerOrderLine.Shelf,
                            ExtraField1 = customerOrderLine.ExtraField1,
                            ExtraField2 = customerOrderLine.ExtraField2,
                            ExtraField3 = customerOrderLine.ExtraField3
                        });
                    }
                    else
                    {
                        line.Qty += customerOrderLine.QuantityBase;
                        line.EnteredQty += customerOrderLine.EnteredQty;
                    }
                }
            }
            // False sorts before true, so lines that are not Finished come first, and each group
            // is sorted by item description.
            return customerOrderLines.OrderBy(x => x.Status == PickingStatus.Finished).ThenBy(x => x.Item.Description).ToList();
        }

        /// <summary>
        /// Creates list of picking box lines details needed for picking for a particular customer order and item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="orderLine"></param>
        /// <returns></returns>
        public List<CustomerPickingBoxLine> GetBoxLines(InventoryItem item, CustomerPickingOrderLine orderLine)
        {
            // Builds one box line per box Id of the order line, with only BoxNo set. They are
            // sorted as text, so "B10" comes before "B2".
            var boxLines = new List<CustomerPickingBoxLine>();
            foreach (var boxId in orderLine.BoxIds)
            {
                boxLines.Add(new CustomerPickingBoxLine { BoxNo = boxId });
            }
            var orderedBoxLines = boxLines.OrderBy(x => x.BoxNo).ToList();
            return orderedBoxLines;
        }

        /// <summary>
        /// Picks up the 1st matching customer order line found
        /// </summary>
        /// <param name="item"></param>
        /// <param name="boxNumber"></param>
        public void BoxScanned(InventoryItem item, string boxNumber, decimal quantity)
        {
            // Records one scan into the box's order. It finds the first unfilled line of the item
            // in Amount order, converts the quantity to that line's unit, and adds it to
            // EnteredQty.
            var customerOrder = CustomerOrders.FirstOrDefault(x => x.Id == Boxes.FirstOrDefault(box => box.Id == boxNumber)?.CustomerOrderNumber);
            if (customerOrder == null)
                throw new LSOmniException(StatusCode.PickingBoxNotFound);

            var customerOrderLine = customerOrder.Lines.OrderBy(x => x.Amount).Where(x => x.EnteredQty < x.Quantity && x.Item.Compare(item)).FirstOrDefault();
            if (customerOrderLine == null)
                throw new LSOmniException(StatusCode.PickingOrderLineNotFound);

            // Conversion runs only when the barcode's unit differs from the line's. The scanned
            // unit's QtyPerUom comes from the item's unit list, falling back to the sales unit.
            if (customerOrderLine.UnitOfMeasureCode != item.Barcode.UnitOfMeasureId)
            {
                var uom = item.ItemUOMs.Find(x => x.Id == item.Barcode.UnitOfMeasureId);
                var qtyPerScannedUom = uom?.QtyPerUom ?? item.SalesUOM.QtyPerUom;

                // Example: line unit 6 per unit, scanned unit 1 per unit, so a quantity of 6 becomes 1.
                if (customerOrderLine.Uom.QtyPerUom > qtyPerScannedUom) // bigger uom
                {
                    // A quantity of 1 or less counts as 1 here. For example, quantity 0 scanned as
                    // single pieces against a pack of 6 gives 1/6.
                    quantity = (quantity > 1 ? quantity : 1) * qtyPerScannedUom / customerOrderLine.Uom.QtyPerUom;
                }
                else //smaller uom
                {
                    // Example: with a line unit of 1 and a scanned pack of 6, quantity 0 or 1
                    // becomes 6 and quantity 2 becomes 12.
                    var qtyRatio = qtyPerScannedUom / customerOrderLine.Uom.QtyPerUom;
                    if (quantity > 1)
                        quantity *= qtyRatio;
                    else
                        quantity = qtyRatio;
                }
            }

            if (customerOrderLine.EnteredQty >= customerOrderLine.Quantity)
                throw new LSOmniException(StatusCode.PickingItemAlreadyPicked);

            // A piece of a bigger unit is a repeating decimal (1/6 of a pack of 6), so the pieces
            // that make up the line reach its quantity only after rounding.
            var enteredQty = customerOrderLine.EnteredQty + quantity;
            if (Math.Round(enteredQty, 10) == customerOrderLine.Quantity)
                enteredQty = customerOrderLine.Quantity;

            // This check runs after the snap, so a sum that exceeds the quantity by less than the
            // rounding step is taken as exactly the quantity.
            if (enteredQty > customerOrderLine.Quantity)
                throw new LSOmniException(StatusCode.PickingItemMoreThanOrdered);

            customerOrderLine.BoxNo = boxNumber;
            // A quantity of zero or less, as when the units match and no count is passed, adds one
            // unit instead.
            if (quantity > 0)
            {
                customerOrderLine.EnteredQty = enteredQty;
                customerOrderLine.Picked = true;
            }
            else
            {
                customerOrderLine.EnteredQty += 1;
                customerOrderLine.Picked = true;
            }
        }
    }
}
