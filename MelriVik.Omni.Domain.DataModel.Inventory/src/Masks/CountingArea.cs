/*
 * One counting area of a mask, with who counted it and its item count and quantity held as strings
 * rather than numbers, all starting empty.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    public class CountingArea : Entity
	{
		public string MaskId { get; set; }
		public string AreaName { get; set; }
		public string CountedBy { get; set; }
		public string ItemCount { get; set; }
		public string ItemQty { get; set; }

		public CountingArea(string areaId) : base(areaId)
		{
			MaskId = string.Empty;
			AreaName = string.Empty;
			CountedBy = string.Empty;
			ItemCount = string.Empty;
            ItemQty = string.Empty;
		}
	}
}
