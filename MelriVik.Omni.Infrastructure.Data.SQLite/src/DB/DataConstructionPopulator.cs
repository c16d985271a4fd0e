using System.Data;

namespace MelriVik.Omni.Infrastructure.Data.SQLite.DB
{
    /// <summary>
    /// Builds one object from the current row of a reader.
    /// </summary>
    public delegate T DataConstructionPopulator<T>(IDataReader reader);
}
