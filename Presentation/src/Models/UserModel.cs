/*
 * Logs staff on through TerminalService, recording the returned staff on AppData.Terminal when the
 * logon succeeds.
 */
using Android.Content;
using System;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Inventory;
using MelriVik.Omni.Domain.Services.Inventory.Terminals;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals;
using Presentation.Dialogs;
using Presentation.Utils;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;

namespace Presentation.Models
{
    public class UserModel : BaseModel
    {
        private TerminalService terminalService;

        public UserModel(Context context) : base(context)
        {
            this.terminalService = new TerminalService(new TerminalRepository());
        }

        public async Task<bool> Login(string username, string password, bool loginFromPos)
        {
            bool success = false;
            try
            {
                // The request carries the username as StaffId, the password and the loginFromPos
                // flag.
                LogonResponse result = await this.terminalService.StaffLogOnAsync(new LogonRequest() { StaffId = username, Password = password, LoginFromPos = loginFromPos });

                // A null response, a false LogonResult or an UnknownStaff are all reported as an
                // InvalidLogin InventoryException and leave success false.
                if (result == null || !(result.LogonResult) || result.Staff is MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase.UnknownStaff)
                {
                    await HandleUIExceptionAsync(new InventoryException(InventoryErrorCode.InvalidLogin));
                }
                else
                {
                    // Requires AppData.Terminal to be set; the staff is stored there only on a
                    // valid logon.
                    AppData.Terminal.Staff = result.Staff;
                    success = true;
                }
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return success;
        }
    }
}
