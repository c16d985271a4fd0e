/*
 * Kinds of store opening hours, exchanged through data contract serialization.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Base.Setup
{
    [DataContract(Namespace = "http://melrivik.com/LSOmniService/Base/2017")]
    public enum StoreHourType
    {
        /// <summary>
        /// Members serialize by name, so renaming one changes the wire value.
        /// </summary>
        [EnumMember]
        MainStore = 0,
        [EnumMember]
        DriveThruWindow = 1
    }
}
