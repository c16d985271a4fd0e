/*
 * A picking order line with box ids, quantities, an out-of-stock flag and a comment;
 * BoxDescription joins the box ids for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelriVik.Omni.Domain.DataModel.Inventory.CustomerOrders
{
    public class CustomerPickingOrderLine
    {
        public List<string> BoxIds { get; set; }

        public decimal EnteredQty { get; set; }
        public decimal Qty { get; set; }

        public bool OutOfStock { get; set; }

        public string Comment { get; set; }

        public CustomerPickingOrderLine()
        {
            BoxIds = new List<string>();

            OutOfStock = false;

            Comment = string.Empty;
        }

        /// <summary>
        /// Joins box ids with ", " and trims trailing commas and spaces; ["A", "B"] gives "A, B".
        /// Trailing commas or spaces inside the last id are also removed. A null or empty list
        /// gives an empty string.
        /// </summary>
        public string BoxDescription
        {
            get
            {
                if (BoxIds == null || BoxIds.Any() == false)
                    return string.Empty;

                var boxIds = string.Empty;

                foreach (var box in BoxIds)
                {
                    boxIds += box + ", ";
                }
                return boxIds.TrimEnd(new char[]{ ',', ' ' });
            }
        }
    }
}
