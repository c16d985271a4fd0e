/*
 * A menu header entity with a title and bitmap; the id constructor passes the id to Entity, and
 * the parameterless one sets nothing.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Menus
{
    public class MenuHeader : Entity
    {
        public string Title { get; set; }
        public string Bitmap { get; set; }

        public MenuHeader()
        {
        }

        public MenuHeader(string id) : base(id)
        {
        }
    }
}
