/*
 * A setting entity holding one string Value. The id constructor sets Value to an empty string,
 * while the parameterless constructor leaves it null.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.SystemSettings
{
    public class SystemSetting : Entity
    {
        public string Value { get; set; }

        public SystemSetting()
        {
        }

        public SystemSetting(string id) : base(id)
        {
            Value = string.Empty;
        }
    }
}
