/*
 * Carries a staff logon attempt: staff id and password, a POS-origin flag, and the terminal and
 * store involved.
 */
using MelriVik.Omni.Domain.DataModel.Base.Setup;

namespace MelriVik.Omni.Domain.Services.Inventory.Terminals
{
    public class LogonRequest
    {
        public string StaffId { get; set; }
        public string Password { get; set; }
        public bool LoginFromPos { get; set; }
        public Terminal Terminal { get; set; }
        public Store Store { get; set; }
    }
}
