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

        public Task<List<ImageView>> ImageGetByRetailItemIdAsync(string itemId, string variantId, ImageSize imageSize, int imageCount, bool cachedImagesOnly = false)
        {
            return Task.Run(() => repository.ImageGetByRetailItemId(itemId, variantId, imageSize, imageCount));
        }
    }
}
