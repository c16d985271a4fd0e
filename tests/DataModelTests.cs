/*
 * Unit tests of the in-memory inventory data model, run without a database. They cover document
 * quantity totals and change tracking, blind recount validation, and which menu nodes an item
 * context menu offers. They also cover how a customer picking order spreads edited or scanned box
 * quantities over the lines of its orders. Each test builds its own objects, mostly through the
 * two private helpers, so no state is shared between tests.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Domain.DataModel.Inventory.ContextMenu;
using MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders;
using MelriVik.Omni.Domain.DataModel.Inventory.Documents;
using MelriVik.Omni.Domain.DataModel.Inventory.Items;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus.ActionItems;
using Xunit;

namespace Tests
{
    public class DataModelTests
    {
        /// <summary>
        /// All lines get the same id; tests only vary the ordered quantity Qty and the counted
        /// quantity EnteredQty.
        /// </summary>
        private static DocumentLine Line(decimal qty, decimal enteredQty)
        {
            return new DocumentLine("1") { Qty = qty, EnteredQty = enteredQty };
        }

        [Fact]
        public void AddedLineCountsItsEnteredQuantity()
        {
            var document = new Document("D1");
            document.DocumentLines.Add(Line(5, 3));
            document.DocumentLines.Add(Line(0, 2));

            // The second line was ordered with Qty 0, so it counts as an added line. The test
            // expects the total 5 + 2 = 7: the first line's ordered 5 plus the added line's
            // entered 2. NumberOfItems is expected to be 5, the Qty values alone.
            Assert.Equal(7, document.TotalQtyWithAddedLines);
            Assert.Equal(5, document.NumberOfItems);
            // Entered quantities make the document report changes until ClearDocument resets it.
            Assert.True(document.HasChanges());
            document.ClearDocument();
            Assert.False(document.HasChanges());
        }

        [Fact]
        public void BlindRecountEndsWhenEveryLineMatches()
        {
            var document = new Document("D1") { InputType = DocumentInputType.Blind, BlindTotalNumberOfRecounts = 2 };
            var line = Line(5, 4);
            document.DocumentLines.Add(line);

            // Qty 5 against EnteredQty 4 is a mismatch, so the blind document fails validation and
            // asks for a recount. Once the entered 5 equals the ordered 5, it passes.
            Assert.False(document.ValidateDocumentLineEntries());
            line.EnteredQty = 5;
            Assert.True(document.ValidateDocumentLineEntries());
        }

        [Fact]
        public void ItemContextMenuOffersOnlyMaskListLeaves()
        {
            // The root has neither an action item nor a parent. Under it sit a MaskList folder
            // holding one MaskList leaf, and a WhoAmI node; children are also added to each
            // Children list by hand.
            var root = new TreeNode(null, null);
            var folder = new TreeNode(new MaskList(1, null, "folder"), root);
            var maskList = new TreeNode(new MaskList(2, null, "count"), folder);
            var whoAmI = new TreeNode(new WhoAmI(), root);
            folder.Children.Add(maskList);
            root.Children.Add(folder);
            root.Children.Add(whoAmI);

            // GetAvailableNodes is called here with a MenuTree and below with a bare TreeNode.
            var nodes = ContextMenu.GetAvailableNodes(ContextMenu.ContextMenuType.Item, new MenuTree { Root = root });

            // Only the leaf MaskList is offered. The folder is a MaskList too but has a child, and
            // WhoAmI is not a MaskList. The Document menu type offers nothing from this tree.
            Assert.Equal(new List<TreeNode> { maskList }, nodes);
            Assert.Empty(ContextMenu.GetAvailableNodes(ContextMenu.ContextMenuType.Document, root));
        }

        /// <summary>
        /// One customer order CO1 with two lines of the same item, ordered 3 and 2 (5 in all). Box
        /// B1 is tied to that order by its order number.
        /// </summary>
        private static CustomerPickingOrder PickingOrder(InventoryItem item)
        {
            var order = new CustomerPickingOrder();
            order.CustomerOrders.Add(new CustomerOrderPickHeader
            {
                Id = "CO1",
                Lines = new List<CustomerOrderPickLine>
                {
                    new CustomerOrderPickLine { Id = "L1", Item = item, Quantity = 3, Amount = 1 },
                    new CustomerOrderPickLine { Id = "L2", Item = item, Quantity = 2, Amount = 2 }
                }
            });
            order.Boxes.Add(new CustomerPickingBox("B1") { CustomerOrderNumber = "CO1" });
            return order;
        }

        [Fact]
        public void EditQuantitySpreadsBoxesOverLinesAndRefusesMoreThanOrdered()
        {
            var item = new InventoryItem("I1");
            var order = PickingOrder(item);
            var lines = order.CustomerOrders[0].Lines;

            // 4 in box B1 fill the first line up to its 3 and put the remaining 1 on the second
            // line.
            order.EditQuantity(item, new List<CustomerPickingBoxLine> { new CustomerPickingBoxLine { BoxNo = "B1", Qty = 4 } });
            Assert.Equal(3, lines[0].EnteredQty);
            Assert.Equal(1, lines[1].EnteredQty);

            // 6 exceeds the 5 ordered over both lines, so the edit throws
            // PickingItemMoreThanOrdered. The second line still holds the 1 from the earlier edit.
            var ex = Assert.Throws<LSOmniException>(() =>
                order.EditQuantity(item, new List<CustomerPickingBoxLine> { new CustomerPickingBoxLine { BoxNo = "B1", Qty = 6 } }));
            Assert.Equal(StatusCode.PickingItemMoreThanOrdered, ex.StatusCode);
            Assert.Equal(1, lines[1].EnteredQty);
        }

        [Fact]
        public void BoxScanNeedsAKnownBox()
        {
            var item = new InventoryItem("I1");
            var order = PickingOrder(item);

            // B9 is not one of the order's boxes, so the scan throws rather than creating a box.
            var ex = Assert.Throws<LSOmniException>(() => order.BoxScanned(item, "B9", 1));
            Assert.Equal(StatusCode.PickingBoxNotFound, ex.StatusCode);
        }

        [Fact]
        public void BoxScanInPiecesCountsAPartOfALineInBoxes()
        {
            // The scanned barcode is in PCS with factor 1, while the line below is ordered in BOX
            // with 6 per unit.
            var item = new InventoryItem("I1") { Barcode = new Barcode("B") { UnitOfMeasureId = "PCS" } };
            item.ItemUOMs.Add(new UnitOfMeasure("PCS", 1m));
            var order = PickingOrder(item);
            var line = order.CustomerOrders[0].Lines[0];
            line.UnitOfMeasureCode = "BOX";
            line.Uom = new UnitOfMeasure("BOX", 6m);

            // 3 pieces of a 6-piece box count as 3 / 6 = 0.5 on the BOX line.
            order.BoxScanned(item, "B1", 3);

            Assert.Equal(0.5m, line.EnteredQty);

            // Leaves one line ordered as 1 box. Six single pieces then fill it to exactly 1, and a
            // seventh piece would exceed the ordered quantity, so it throws.
            order.CustomerOrders[0].Lines.RemoveAt(1);
            line.Quantity = 1;
            line.EnteredQty = 0;
            for (var piece = 0; piece < 6; piece++)
                order.BoxScanned(item, "B1", 1);
            Assert.Equal(1m, line.EnteredQty);
            Assert.Throws<LSOmniException>(() => order.BoxScanned(item, "B1", 1));
        }
    }
}
