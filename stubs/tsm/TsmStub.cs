// Stand-in for the unique-ID web service (TsmUniqueIDClntWs) that ServiceReference1 calls.
// Hosts TSM_GetUniqueId over SOAP (basicHttpBinding) on
// http://127.0.0.1:<port>/TsmUniqueIDClntWs.asmx. Run: mono TsmStub.exe [port] (default 8733).
using System;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using GmpSampleSim.ServiceReference1;

namespace TsmStub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TsmService : ITsmUniqueIDClntWsSoap
    {
        int counter;

        public TSM_GetUniqueIdOut TSM_GetUniqueId(TSM_GetUniqueIdIn param_in)
        {
            TSM_GetUniqueIdOut param_out = new TSM_GetUniqueIdOut();
            param_out.UniqueID = new HexString();
            param_out.TsmSign = new BinaryData();
            string branch = param_in == null ? null : param_in.BranchCode;

            if (string.IsNullOrEmpty(branch))
            {
                // No ID, but still a 256-byte sign buffer, so the client can copy it.
                param_out.UniqueID.HexStr = "";
                param_out.TsmSign.Bin = new byte[256];
                param_out.ResultMessage = "ERROR Branch code is missing";
                return param_out;
            }

            // 24-byte ID from the branch code, a counter and the time.
            int count = Interlocked.Increment(ref counter);
            byte[] id = new byte[24];
            using (SHA256 sha = SHA256.Create())
            {
                string seed = branch + "|" + count + "|" + DateTime.UtcNow.Ticks;
                Array.Copy(sha.ComputeHash(Encoding.UTF8.GetBytes(seed)), id, id.Length);

                // 256-byte sign: eight rounds of SHA-256, each over the previous round and the ID.
                byte[] sign = new byte[256];
                byte[] block = new byte[0];
                for (int i = 0; i < 8; i++)
                {
                    byte[] input = new byte[block.Length + id.Length];
                    Array.Copy(block, input, block.Length);
                    Array.Copy(id, 0, input, block.Length, id.Length);
                    block = sha.ComputeHash(input);
                    Array.Copy(block, 0, sign, i * 32, 32);
                }
                param_out.TsmSign.Bin = sign;
            }

            param_out.UniqueID.HexStr = BitConverter.ToString(id).Replace("-", "");
            param_out.ResultMessage = "OK " + branch;
            return param_out;
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8733;
            string address = "http://127.0.0.1:" + port + "/TsmUniqueIDClntWs.asmx";

            ServiceHost host = new ServiceHost(new TsmService());
            host.AddServiceEndpoint(typeof(ITsmUniqueIDClntWsSoap), new BasicHttpBinding(), address);
            host.Open();
            Console.WriteLine("TSM stand-in listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
