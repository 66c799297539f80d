// Client of the stream file server contract IStreamHost (an outside host); only the calls FileStreamServerProxy makes.
namespace GarleRos.StreamReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class StreamHostClient : System.ServiceModel.ClientBase<IStreamHost>
    {
        public StreamHostClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// The message headers, in the order svcutil lists them, and the part of the file as the body.
        /// </summary>
        public System.Threading.Tasks.Task<GarleRos.StreamReference.SendFileResponse> SendFileAsync(long CRC32C, long FileSize, int IdFile, string MD5, int MaxPartNumber, int PartNumber, System.Guid Token, uint ZipCRC, System.IO.Stream NetStream)
        {
            Extensions.CommonTypes.FileType.CommonDataStream inValue = new Extensions.CommonTypes.FileType.CommonDataStream
            {
                CRC32C = CRC32C,
                FileSize = FileSize,
                IdFile = IdFile,
                MD5 = MD5,
                MaxPartNumber = MaxPartNumber,
                PartNumber = PartNumber,
                Token = Token,
                ZipCRC = ZipCRC,
                NetStream = NetStream
            };
            return Channel.SendFileAsync(inValue);
        }

        public System.Threading.Tasks.Task<bool> SendFileFinallyAsync(int id_file, System.Guid token)
        {
            return Channel.SendFileFinallyAsync(id_file, token);
        }

        public System.Threading.Tasks.Task<System.IO.Stream> GetFileAsync(int id_file, int part_number, System.Guid token)
        {
            return Channel.GetFileAsync(id_file, part_number, token);
        }
    }
}
