using System.Collections.Generic;
using System.Threading.Tasks;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Shared;

namespace MelriVik.Omni.Domain.Services.Base.Loyalty
{
    /// <summary>
    /// The shared service calls the app makes through the back-office service: the images of a
    /// retail item.
    /// </summary>
    public class SharedService
    {
        private readonly SharedRepository repository;

        public SharedService(SharedRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Images are not cached on the device, so asking for cached images only gives none.
        /// </summary>
        public Task<List<ImageView>> ImageGetByRetailItemIdAsync(string itemId, string variantId, ImageSize imageSize, int imageCount, bool cachedImagesOnly = false)
        {
            if (cachedImagesOnly)
            {
                return Task.FromResult(new List<ImageView>());
            }
            return Task.Run(() => repository.ImageGetByRetailItemId(itemId, variantId, imageSize, imageCount));
        }
    }
}
