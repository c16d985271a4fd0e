/*
 * Pairs a mask's quantity entry mode with the fixed quantity for quick scans; the parameterless
 * constructor leaves the mode at its enum default and the quantity at zero.
 */
using System.Runtime.Serialization;

namespace MelriVik.Omni.Domain.DataModel.Inventory.Masks
{
    [DataContract(Namespace = "http://omni.example/OmniService/Inv/2017")]
    public class QuantityMethod
	{
		[DataMember]
		public decimal QuickScanQty { get; set; }

		[DataMember]
		public MaskQuantityMethod MaskQuantityMethod { get; set; }

	    public QuantityMethod()
	    {}

	    public QuantityMethod(MaskQuantityMethod method, decimal quickScanQty)
	    {
            MaskQuantityMethod = method;
            QuickScanQty = quickScanQty;
	    }
	}
}
