/*
 * A picture tied to a mask and a transaction line by id, holding a file name, base64 image text
 * and a comment.
 */
using MelriVik.Omni.Domain.DataModel.Base.Base;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    public class PictureInfo : Entity
	{
		public string FileName { get; set; }
		public string Base64 { get; set; }
		public string TextComment { get; set; }

		public string MaskId { get; set; }
		public string TransactionLineId { get; set; }

		/// <summary>
		/// Passes a null code to the base entity but still sets every string to empty through the
		/// other constructor.
		/// </summary>
		public PictureInfo() : this(null) {}

		public PictureInfo(string code) : base(code)
		{
			FileName = string.Empty;
			Base64 = string.Empty;
			TextComment = string.Empty;

			MaskId = string.Empty;
			TransactionLineId = string.Empty;
		}
	}
}
