/*
 * Moves file parts to and from a stream server through BaseProxy, using a custom binding with
 * binary encoding over streamed TCP. Callers pass the token to each method instead of the proxy
 * storing it. Both restart hooks throw OperationCanceledException, so a restart request ends the
 * pending operation.
 */
using GarleRos.StreamReference;
using Extensions.AbstractClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace GarleRos.Proxy
{
   internal class FileStreamServerProxy:BaseProxy<StreamHostClient>
   {
      public FileStreamServerProxy(List<string> endpoint_list,string server_name):base(endpoint_list, server_name)
      {
         if (endpoint_list == null) throw new ArgumentNullException(nameof(endpoint_list));
         if (string.IsNullOrWhiteSpace(server_name)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(server_name));
      }

      protected override Binding CreateBinding()
      {
         // A 4,294,967,296-byte (4 GiB) message limit with streamed transfer lets large parts pass
         // without being buffered whole.
         var btb=new TcpTransportBindingElement
         {
            MaxReceivedMessageSize = 4294967296,
            ConnectionBufferSize = 256192,
            MaxOutputDelay = TimeSpan.FromSeconds(30),
            TransferMode = TransferMode.Streamed
         };

         // MaxBytesPerRead caps each read at 65,536 bytes.
         var bb = new BinaryMessageEncodingBindingElement()
         {
            ReaderQuotas = new XmlDictionaryReaderQuotas()
            {
               MaxBytesPerRead = 65536
            }
         };

         // WCF requires the transport element to come last in a custom binding, so the encoder is
         // listed first.
         var bindingElements = new List<BindingElement>()
         {
            bb, btb
         };

         // A ten-minute send timeout leaves time for large uploads.
         var binding = new CustomBinding(bindingElements)
         {
            SendTimeout = TimeSpan.FromMinutes(10)
         };

         return binding;
      }

      protected override void Create(out StreamHostClient client, EndpointAddress end_point, Binding binding)
      {
         client = new StreamHostClient(binding, end_point);
      }

      protected override Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
      {
         // Cancels with the caller's token instead of restarting.
         throw new OperationCanceledException(local_cancel_token);
      }

      protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
      {
         throw new OperationCanceledException(local_cancel_token);
      }

      /// <summary>
      /// Uploads part part_number of max_part_number along with its checksums and MD5. The service
      /// call takes these arguments in a different order from this method's parameters.
      /// </summary>
      public void SendFile(MemoryStream file_stream, int id_file, int part_number, int max_part_number, uint zip_crc, Guid token, long crc32_c, long file_size, string md5)
      {
         UseServiceReference
         (
            async host_client =>
            {
               await host_client.SendFileAsync(crc32_c, file_size, id_file, md5, max_part_number, part_number, token, zip_crc, file_stream);
            }
         );
      }

      public Stream GetFile(int id_file, int part_number, Guid token)
      {
         // Stays null if the callback never assigns it; the caller owns the returned stream.
         Stream stream = null;

         UseServiceReference
         (
            async host_client =>
            {
               stream=await host_client.GetFileAsync(id_file, part_number, token);
            }
         );

         return stream;
      }

      public bool SendFileFinally(int id_file, Guid token)
      {
         // Defaults to false, so an unassigned result reads as not sent.
         var is_send = false;

         UseServiceReference(async p_client=> { is_send=await p_client.SendFileFinallyAsync(id_file, token); });

         return is_send;
      }
   }
}
