/*
 * Journal holds a mask's lines and answers count and quantity questions per area. When the line
 * list is null or empty, the count members fall back to a stored number set through
 * NumberOfJournalLines, so a journal whose lines are not loaded can still report a count. The
 * quantity sums have no such fallback and return zero instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    public class Journal : Entity, IAggregateRoot
	{
		/// <summary>
		/// Fallback count, read only when JournalLines is null or empty; a loaded list always wins.
		/// </summary>
		private int tempJournalLineCount;

		[DataMember]
		public int JournalType { get; set; }

		[DataMember]
		public List<JournalLine> JournalLines { get; set; }

		public int NumberOfJournalLines
		{
			get
			{
				if (JournalLines == null || JournalLines.Count == 0)
					return tempJournalLineCount;
				else
					return JournalLines.Count;
		    }
            set
            {
                tempJournalLineCount = value;
            }
        }

		/// <summary>
		/// Leaves JournalLines null, so callers must not assume a list exists.
		/// </summary>
		public Journal()
		{}

		public Journal(string id, int journalType) : base(id)
		{
			JournalLines = new List<JournalLine>();
			JournalType = journalType;
		    tempJournalLineCount = 0;
		}

		/// <summary>
		/// With no loaded lines this returns the stored total, not a per-area figure: a stored 12
		/// with null lines gives 12 for any areaId.
		/// </summary>
		public int NumberOfJournalLinesWithArea(string areaId)
		{
		    if (JournalLines != null && JournalLines.Count > 0)
		        return JournalLines.Count(line => line.AreaId == areaId);
		    return tempJournalLineCount;
		}

		/// <summary>
		/// Needs both a matching AreaId and Counted set; Counted is not serialized, so it reads
		/// false on deserialized lines.
		/// </summary>
		public int NumberOfJournalLinesCountedWithArea(string areaId)
		{
			if (JournalLines != null && JournalLines.Count > 0)
				return JournalLines.Count(line => line.AreaId == areaId && line.Counted);
			return tempJournalLineCount;
		}

		/// <summary>
		/// Sums Qty over lines with a matching AreaId, voided lines included; quantities 2 and 3.5
		/// in area A give 5.5, and null lines give 0.
		/// </summary>
		public decimal NumberOfItemsInJournalLinesWithArea (string areaId)
		{
			decimal numberOfItems =  0;

			if (JournalLines != null)
			{
				foreach (var line in JournalLines)
				{
					if (line.AreaId == areaId)
					{
						numberOfItems += line.Qty;
					}
				}
			}

			return numberOfItems;
		}

		/// <summary>
		/// Same walk as above but over ExpectedQty; null lines or no match give 0.
		/// </summary>
		public decimal ExpectedNumberOfItemsInJournalLinesWithArea( string areaId )
		{
			decimal numberOfItems = 0;
			if( JournalLines != null )
			{
				foreach( var line in JournalLines )
				{
					if (line.AreaId == areaId)
					{
						numberOfItems += line.ExpectedQty;
					}
				}
			}
			return numberOfItems;
		}
	}
}
