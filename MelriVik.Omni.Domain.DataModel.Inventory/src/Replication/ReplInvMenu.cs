/*
 * A replicated menu with a code, text and bitmap plus its lines; the constructor starts Lines
 * empty, so lines can be appended directly.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Replication
{
    public class ReplInvMenu
    {
        public string Code { get; set; }
        public string Text { get; set; }
        public string Bitmap { get; set; }
        public List<ReplInvMenuLine> Lines { get; set; }

        public ReplInvMenu()
        {
            Lines = new List<ReplInvMenuLine>();
        }
    }
}
