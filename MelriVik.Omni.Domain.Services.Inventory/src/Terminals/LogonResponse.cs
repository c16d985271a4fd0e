/*
 * Holds a logon outcome flag and the staff record returned.
 */
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.Services.Inventory.Terminals
{
    public class LogonResponse
    {
        public bool LogonResult;
        public Staff Staff { get; set; }
    }
}
