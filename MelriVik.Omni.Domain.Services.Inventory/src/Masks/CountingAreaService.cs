using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Inventory.Masks;


namespace MelriVik.Omni.Domain.Services.Inventory.Masks
{
    /// <summary>
    /// Service for Counting Area rules
    /// </summary>
    public class CountingAreaService
    {
        /// <summary>
        /// Interface to the underlying CRUD layer. Parent of repository class must implement this interface
        /// </summary>
        private ICountingAreaRepository repository;

        /// <summary>
        /// Constructor for the service that takes the repository for this service as a parameter.
        /// </summary>
        /// <param name="repository">The inherited class must implement this interface</param>
        public CountingAreaService(ICountingAreaRepository repository)
        {
            this.repository = repository;
        }

        public List<CountingArea> CountingAreaGetListByMaskId(string maskId)
        {
            return repository.CountingAreasGetByMaskId(maskId);
        }

        public List<CountingArea> CountingAreaSearch(string maskId, string searchFor)
        {
            return repository.CountingAreasSearch(maskId, searchFor);
        }

        public async Task<List<CountingArea>> CountingAreaGetListByMaskIdAsync(string maskId)
        {
            // Runs the blocking repository query on a thread-pool thread so the calling thread is
            // not held; an exception thrown by the repository surfaces when the task is awaited.
            return await Task.Run(() => repository.CountingAreasGetByMaskId(maskId));
        }

        public async Task<List<CountingArea>> CountingAreaSearchAsync(string maskId, string searchFor)
        {
            // Same thread-pool wrapping as the list lookup; maskId and searchFor are passed to the
            // repository unchanged.
            return await Task.Run(() => repository.CountingAreasSearch(maskId, searchFor));
        }
    }
}
