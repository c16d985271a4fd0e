/*
 * Builds a Journal for a mask id and type. It loads its lines from a new JournalLineRepository, or
 * loads only their count.
 */
using MelriVik.Omni.Domain.DataModel.Base;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Masks
{
	class JournalFactory
	{
		public Journal BuildEntity(string maskId, int maskType, bool loadJournalLines)
		{
			var result = new Journal(maskId, maskType);
			var jounalRep = new JournalLineRepository();
		    // When loadJournalLines is false, only NumberOfJournalLines is assigned here and
		    // JournalLines is not, so callers must use the field that matches the flag.
		    if (loadJournalLines)
		        result.JournalLines = jounalRep.JournalLinesGetByMaskId(maskId);
		    else
		        result.NumberOfJournalLines = jounalRep.JournalLinesGetCount(maskId);

		    return result;
		}
	}
}
