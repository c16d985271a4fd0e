/*
 * Asks the service for a retail item's images. The item id, variant id, size and count are posted
 * under the name ImageGetByRetailItemId, and the JSON list is read back through PostData.
 */
using System.Collections.Generic;
using MelriVik.Omni.Domain.DataModel.Base.Retail;
using MelriVik.Omni.Infrastructure.Data.Omniservice.Base;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Shared
{
    /// <summary>
    /// Service calls shared by the apps: the images of a retail item.
    /// </summary>
    public class SharedRepository : BaseRepository
    {
        public List<ImageView> ImageGetByRetailItemId(string itemId, string variantId, ImageSize imageSize, int imageCount)
        {
            string apiName = "ImageGetByRetailItemId";
            // These property names become the JSON field names that are sent, because PostData
            // serializes the object as it is written.
            var request = new { itemId = itemId, variantId = variantId, imageSize = imageSize, imageCount = imageCount };
            List<ImageView> response = PostData<List<ImageView>>(request, apiName);
            return response;
        }
    }
}
