/*
 * Talks to the update server through BaseProxy: it fetches condition bytes, checks for a newer
 * version, and downloads an update pack. Both restart hooks do nothing. Unlike the file proxies,
 * none of these calls send a session token.
 */
using GarleRos.UpdateReference;
using Extensions.AbstractClasses;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.BackEnd;

namespace GarleRos.Proxy
{
   internal class UpdateProxy:BaseProxy<UpdateHostClient>
   {
      /// <summary>
      /// The endpoints go straight to the base class, with no argument checks here.
      /// </summary>
      public UpdateProxy(IEnumerable<string> endpoint_list, string server_name) : base(endpoint_list, server_name)
      {
      }

      protected override void Create(out UpdateHostClient client, EndpointAddress end_point, Binding binding)
      {
         client = new UpdateHostClient(binding: binding, remoteAddress: end_point);
      }

      protected override Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
      {
         return Task.CompletedTask;
      }

      protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
      {
         return Task.CompletedTask;
      }

      public async Task<byte[]> GetConditionAsync()
      {
         // Starts as an empty array, so callers get an empty array rather than null if nothing is
         // assigned.
         var bytes = Array.Empty<byte>();

         await UseServiceReferenceAsync(async p_client =>
         {
            bytes = await p_client.GetConditionAsync().ConfigureAwait(false);
         }, CancellationToken.None);

         return bytes;
      }

      public async Task<CommonVersionInfo> CheckUpdatesAsync(System.Version client_version,UpdateState update_state)
      {
         CommonVersionInfo common_version_info = null;

         // Calls the V4 check; null means no value was assigned.
         await UseServiceReferenceAsync(async p_client=>{common_version_info=await p_client.CheckUpdatesV4Async(client_version, update_state);},
                                        CancellationToken.None);

         return common_version_info;
      }

      /// <summary>
      /// Synchronous, and it uses the V3 update call, so it returns null if the callback never
      /// assigns a pack.
      /// </summary>
      public CommonUpdatePack GetUpdate(System.Version client_version)
      {
         CommonUpdatePack update_pack = null;

         UseServiceReference(async p_client => { update_pack=await p_client.GetUpdateV3Async(client_version); });

         return update_pack;
      }
   }
}
