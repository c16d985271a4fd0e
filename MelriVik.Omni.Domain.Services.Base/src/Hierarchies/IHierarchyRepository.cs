using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Hierarchies;

namespace MelriVik.Omni.Domain.Services.Base.Hierarchies
{
    /// <summary>
    /// Read-only access to hierarchies; a single one is looked up by string id.
    /// </summary>
    public interface IHierarchyRepository
    {
        //  IN:  nothing
        //  OUT: A list of hierarchies
        List<Hierarchy> GetHierarchies();

        //  IN:  Hierarchy Id
        //  OUT: Returns found Hierarchy
        Hierarchy GetHierarchy(string id);
    }
}
