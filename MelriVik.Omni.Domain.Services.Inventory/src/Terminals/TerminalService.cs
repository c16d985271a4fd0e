/*
 * Wraps a terminal repository to check staff logons, look up terminals and list stores. Each
 * public async method runs a private synchronous counterpart on the thread pool through Task.Run.
 * Logon looks the staff member up by id and then takes one of two paths. POS logins compare the
 * stored password directly. Other logins accept the stored value if it equals the SHA-512, MD5 or
 * SHA-1 hash of the trimmed password.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase;
using MelriVik.Omni.Domain.DataModel.Inventory.Menus;
using MelriVik.Omni.Domain.Services.Inventory.Menus;
using MelriVik.Omni.Licence;

namespace MelriVik.Omni.Domain.Services.Inventory.Terminals
{
    /// <summary>
    /// Service for Terminal rules
    /// </summary>
	public class TerminalService
    {
        /// <summary>
        /// Interface to the underlying CRUD layer. Parent of repository class must implement this interface
        /// </summary>
        private ITerminalRepository repository;

        /// <summary>
        /// Constructor for the service that takes the repository for this service as a parameter.
        /// </summary>
        /// <param name="repository">The inherited class must implement this interface</param>
        public TerminalService(ITerminalRepository repository)
        {
            this.repository = repository;
        }

        private LogonResponse StaffLogOn(LogonRequest request)
        {
            LogonResponse response = new LogonResponse();
            // When the repository returns null, an UnknownStaff built from the requested id takes
            // its place, so the later reads of staff need no null check.
            Staff staff = repository.StaffGetById(request.StaffId) ?? new UnknownStaff(request.StaffId); //uses StaffId and Type from request

            if (staff is UnknownStaff)
            {
                response.Staff = staff;
                response.LogonResult = false;
            }

            response.Staff = staff;

            if (request.LoginFromPos)
            {
                // Compares the stored password with the request password as given, with no
                // trimming or hashing.
                response.LogonResult = staff.Password == request.Password;
            }
            else
            {
				string passwordSha512 = string.Empty, passwordMd5 = string.Empty, passwordSha1 = string.Empty;

				// The trimmed password is written back into the request, so the caller's request
				// object holds the trimmed value after the call.
				request.Password = request.Password.Trim();
                // For a password that is empty after trimming, no hash is computed and all three
                // stay empty.
                if (!string.IsNullOrEmpty(request.Password))
                {
                    passwordSha512 = Encryption.GetSha512Hash(request.Password.Trim());
					passwordMd5 = Encryption.GetMd5Hash(request.Password.Trim());
					passwordSha1 = Encryption.GetSHA1Hash(request.Password.Trim());
                }

                // Every condition must hold: the inventory-active flag is set, the stored id
                // equals the requested id ignoring case under the current culture, and the stored
                // password equals any of the three hashes. For example, a stored MD5 hash of "abc"
                // accepts the input "  abc ", because the input is trimmed before hashing.
                if (staff.InventoryActive 
					&& staff.Id.Equals(request.StaffId,StringComparison.CurrentCultureIgnoreCase) 
					&& (staff.Password == passwordMd5 || staff.Password == passwordSha512 || staff.Password == passwordSha1))
                {
                    response.LogonResult = true;
                }
                else
                {
                    response.LogonResult = false;
                }

            }
            

			return response;
        }

        private void StaffLogOff()
        {
        }

        private Terminal TerminalGetById(string terminalId)
        {
            return repository.TerminalGetById(terminalId);
        }

        private List<Store> StoreGetList()
        {
            return repository.StoresGetAll();
        }

        public async Task<LogonResponse> StaffLogOnAsync(LogonRequest request)
        {
            return await Task.Run(() => this.StaffLogOn(request));
        }

        public async Task StaffLogOffAsync()
        {
            await Task.Run(() => this.StaffLogOff());
        }

        public async Task<Terminal> TerminalGetByIdAsync(string terminalId)
        {
            return await Task.Run(() => this.TerminalGetById(terminalId));
        }

        public async Task<List<Store>> StoreGetListAsync()
        {
            return await Task.Run(() => this.StoreGetList());
        }
    }
}
