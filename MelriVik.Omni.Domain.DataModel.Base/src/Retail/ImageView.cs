/*
 * Entity subclass that adds a single Image string to the inherited Id.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Base.Retail
{
    public class ImageView : Entity
    {
        public string Image { get; set; }
    }
}
