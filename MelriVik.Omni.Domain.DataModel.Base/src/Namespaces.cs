/*
 * Holds one constant string naming the data contract namespace.
 */
namespace MelriVik.Omni.Domain.DataModel.Base
{
    public static class Namespaces
    {
        public const string DataContractNamespace = "http://retailservice.example/OmniService/Inv/2017";
    }
}
