/*
 * Hosts a named-pipe WCF service that gives a local client one session each, through which it logs
 * in and then asks for the disk label, cache actions, images and open files. LoginAsync builds a
 * FileServerProxy and a SessionProcessing from the caller's arguments and callback channel, hands
 * that session to the shared SmartFileCache, and then starts processing. GetDiskLabel and the
 * image and open-file calls read session_processing directly, so they need LoginAsync to have run
 * first in the same session. ClearFileCache skips when it is null. PipeServer opens the host as
 * soon as it is constructed.
 */
using GarleRos.BLL;
using GarleRos.Caches;
using GarleRos.Proxy;
using Extensions.AbstractClasses;
using Extensions.Attributes;
using Extensions.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace GarleRos.PipeServer
{
   /// <summary>
   /// PerSession gives each client channel its own PipeHost, while Multiple concurrency lets calls
   /// within that session run in parallel.
   /// </summary>
   [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
   [LoggingServiceBehavior]
   internal sealed class PipeHost:SafeMultiThreadDispose,IPipeServer
   {
      /// <summary>
      /// Set by LoginAsync and cleared by SafeDispose; it holds all per-session state.
      /// </summary>
      private SessionProcessing session_processing;

      /// <summary>
      /// Returns whether processing started, together with the cache size as returned by
      /// SmartFileCache.Init rather than the size that was requested.
      /// </summary>
      public async Task<(bool, long)> LoginAsync(List<string> endpoint_list,List<string> stream_file_endpoint_list, Guid token, int process_id, string path_cache, long size_cache, string id_server,long dokan_options)
      {
         // Process.GetProcessById throws ArgumentException when no process with that id is
         // running, so login fails before anything is built.
         var taldanex_process=Process.GetProcessById(process_id);
         var file_proxy=new FileServerProxy(endpoint_list,"Файловый сервер СДП", token);
         // OperationContext.Current belongs to the current call, so the callback channel must be
         // taken here, inside the operation.
         var callback_channel = OperationContext.Current.GetCallbackChannel<IPipeCallback>();

         session_processing=new SessionProcessing(file_proxy, callback_channel, taldanex_process, stream_file_endpoint_list, path_cache, token);

         // The cache is bound to the new session before processing starts, and the size_cache
         // argument is overwritten with Init's value.
         size_cache=SmartFileCache.Instance.Init(session_processing, id_server, path_cache, size_cache);

         var start=await session_processing.StartProcessingAsync(dokan_options);

         return (start, size_cache);
      }

      public Task LogOffAsync()
      {
         return Task.CompletedTask;
      }

      /// <summary>
      /// Completes at once; a successful call only shows that the pipe channel still answers.
      /// </summary>
      public Task PingAsync()
      {
         return Task.CompletedTask;
      }

      public char GetDiskLabel()
      {
         return session_processing.MountLabel;
      }

      public void ClearCache()
      {
         // Static call that does not involve session_processing, so it works even before login.
         SmartMemoryCache.ClearCache();
      }

      public Task ClearFileCache()
      {
         if (session_processing!=null)
         {
            SmartFileCache.Instance.ClearFileCache(session_processing);
         }

         return Task.CompletedTask;
      }

      public long GetRecommendedCacheSize()
      {
         return SmartFileCache.Instance.GetRecommendedCacheSize();
      }

      public async Task<byte[]> GetImagePreviewAsync(int id_file)
      {
         return await session_processing.ImageViewerBll.GetImagePreviewAsync(id_file, CancellationToken.None);
      }

      public async Task<byte[]> GetImageAsync(int id_file)
      {
         return await session_processing.ImageViewerBll.GetImageAsync(id_file, CancellationToken.None);
      }

      public async Task<byte[]> GetOriginalImageAsync(int id_file)
      {
         return await session_processing.ImageViewerBll.GetOriginalImageAsync(id_file, CancellationToken.None);
      }

      public async Task<(string,long)[]> GetOpenFilesByIdProcessAsync(int id_process)
      {
         return await session_processing.WorkingWithFilesBll.GetOpenFilesByIdProcessAsync(id_process);
      }

      protected override void SafeDispose()
      {
         // The null-conditional makes disposing before login, or disposing twice, do nothing.
         session_processing?.Dispose();
         session_processing = null;
      }
   }

   public class PipeServer
   {
      private readonly ServiceHost host;

      public PipeServer()
      {
         // No base addresses are given, so the endpoint below has to use an absolute address.
         this.host = new ServiceHost(typeof(PipeHost),new Uri[0]);
         // MaxReceivedMessageSize of 65,536,000 bytes is 62.5 MiB, and ReceiveTimeout.MaxValue
         // keeps idle sessions from timing out.
         host.AddServiceEndpoint(typeof(IPipeServer), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { MaxReceivedMessageSize = 65536000, ReceiveTimeout = TimeSpan.MaxValue }, Extensions.GlobalVariables.ServiceAddresses.PipeServer);

         host.Open();
      }
   }
}
