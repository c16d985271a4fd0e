/*
 * Loads the terminal and store setup through TerminalService over a SQLite TerminalRepository,
 * passing errors to HandleUIExceptionAsync and returning fallbacks.
 */
using Android.Content;
using System;
using MelriVik.Omni.Domain.DataModel.Base.Setup;
using MelriVik.Omni.Domain.Services.Inventory.Terminals;
using MelriVik.Omni.Infrastructure.Data.SQLite.Inventory.Terminals;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using MelriVik.Omni.Domain.DataModel.Base.Setup.SpecialCase;

namespace Presentation.Models
{
    public class TerminalModel : BaseModel
    {
        private TerminalService terminalService;

        public TerminalModel(Context context) : base(context)
        {
            this.terminalService = new TerminalService(new TerminalRepository());
        }

        /// <summary>
        /// Fetches the terminal, then the full store list, and attaches the store whose Id equals
        /// storeId; with no match FirstOrDefault leaves Store null. Any exception yields an
        /// UnknownTerminal with the requested id.
        /// </summary>
        public async Task<Terminal> GetTerminal(string terminalId, string storeId)
        {
            Terminal terminal = null;

            try
            {
                terminal = await this.terminalService.TerminalGetByIdAsync(terminalId);
                List<Store> stores = await this.terminalService.StoreGetListAsync();
                terminal.Store = stores.FirstOrDefault(x => x.Id == storeId);
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
                terminal = new UnknownTerminal(terminalId);
            }

            return terminal;
        }

        /// <summary>
        /// Starts with an empty list, so a failed fetch returns an empty list rather than null.
        /// </summary>
        public async Task<List<Store>> StoresGetAll()
        {
            List<Store> stores = new List<Store>();

            try
            {
                stores = await this.terminalService.StoreGetListAsync();
            }
            catch (Exception ex)
            {
                await HandleUIExceptionAsync(ex);
            }

            return stores;
        }
    }
}
