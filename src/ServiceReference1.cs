// The program's own WCF client proxy for the unique-ID web service, written in the style of
// a generated service reference (only the members the program uses).
using System.Runtime.Serialization;
using System.ServiceModel;

namespace GmpSampleSim.ServiceReference1
{
    /// <summary>
    /// Sent as Header_Info in each request; every data type here uses the same XML namespace, which
    /// has to match the service's for the members to be read on either side.
    /// </summary>
    [DataContract(Namespace = "http://tempuri.org/")]
    public class Header
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string FirmCode { get; set; }
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class TSM_GetUniqueIdIn
    {
        [DataMember]
        public Header Header_Info { get; set; }

        [DataMember]
        public string BranchCode { get; set; }
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class HexString
    {
        [DataMember]
        public string HexStr { get; set; }
    }

    [DataContract(Namespace = "http://tempuri.org/")]
    public class BinaryData
    {
        [DataMember]
        public byte[] Bin { get; set; }
    }

    /// <summary>
    /// Reply of the one operation; on success UniqueID holds the ID as hex text and TsmSign the raw
    /// sign bytes, with ResultMessage carrying the service's status text.
    /// </summary>
    [DataContract(Namespace = "http://tempuri.org/")]
    public class TSM_GetUniqueIdOut
    {
        [DataMember]
        public HexString UniqueID { get; set; }

        [DataMember]
        public BinaryData TsmSign { get; set; }

        [DataMember]
        public string ResultMessage { get; set; }
    }

    /// <summary>
    /// ConfigurationName is the contract name that the client endpoint in the configuration file
    /// must give for the parameterless constructor to find it.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "ServiceReference1.ITsmUniqueIDClntWsSoap")]
    public interface ITsmUniqueIDClntWsSoap
    {
        /// <summary>
        /// A ReplyAction of "*" accepts the reply whatever its action header says.
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/TSM_GetUniqueId", ReplyAction = "*")]
        TSM_GetUniqueIdOut TSM_GetUniqueId(TSM_GetUniqueIdIn param_in);
    }

    public class TsmUniqueIDClntWsSoapClient : ClientBase<ITsmUniqueIDClntWsSoap>, ITsmUniqueIDClntWsSoap
    {
        // Uses the single client endpoint for this contract in App.config.
        public TsmUniqueIDClntWsSoapClient()
        {
        }

        /// <summary>
        /// Takes the binding and address in code, so no endpoint in the configuration file is
        /// needed.
        /// </summary>
        public TsmUniqueIDClntWsSoapClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public TSM_GetUniqueIdOut TSM_GetUniqueId(TSM_GetUniqueIdIn param_in)
        {
            // Each call goes over ClientBase's channel; a SOAP fault or transport error comes back
            // as an exception, not as a result object.
            return base.Channel.TSM_GetUniqueId(param_in);
        }
    }
}
