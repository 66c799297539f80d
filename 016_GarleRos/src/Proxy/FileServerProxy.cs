/*
 * Wraps the remote file server's WCF client in BaseProxy, builds a certificate-authenticated TCP
 * binding for it, and exposes file-system, image, condition and violation calls. Every server call
 * here except GetFileZipSize sends the token stored at construction. The synchronous methods pass
 * an async callback to UseServiceReference and return a local that the callback assigns. If the
 * callback never assigns it, they return the default set just before, which differs between
 * methods. The asynchronous methods await UseServiceReferenceAsync the same way. Both ManyAttempts
 * and the invalid-token hook call the DoReLogin action when one has been set.
 */
using Extensions.AbstractClasses;
using GarleRos.ServerReference;
using Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Authentication;
using System.ServiceModel;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using GarleRos.Properties;
using Extensions.CommonTypes;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.BackEnd;
using Extensions.Logger;

namespace GarleRos.Proxy
{
   internal sealed class FileServerProxy:BaseProxy<FileHostClient>
   {
      /// <summary>
      /// Stays null until DoReLogin is assigned; while null, both relogin hooks skip the call.
      /// </summary>
      private Action doReLogin;

      private readonly Guid token;

      /// <summary>
      /// These checks run after the base constructor, which has already received the same
      /// arguments.
      /// </summary>
      public FileServerProxy(List<string> endpoint_list,string server_name,Guid token):base(endpoint_list, server_name)
      {
         if (endpoint_list == null) throw new ArgumentNullException(nameof(endpoint_list));
         if (string.IsNullOrWhiteSpace(server_name)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(server_name));

         this.token=token;
      }

      /// <summary>
      /// Replaces the endpoint with one that keeps the same URI but carries an X509 identity built
      /// from the global certificate bytes and no address headers. The client then presents the
      /// certificate embedded in the resources.
      /// </summary>
      protected override void Create(out FileHostClient client, EndpointAddress end_point, Binding binding)
      {
         var cert=Extensions.GlobalVariables.General.CertBytes;

         end_point=new EndpointAddress
         (
            end_point.Uri,
            EndpointIdentity.CreateX509CertificateIdentity(new X509Certificate2(cert)),
            Array.Empty<AddressHeader>()
         );

         client=new FileHostClient(binding, end_point);

         // The SecureString is disposed once the client certificate has been built from it.
         using (var pass = new SecureString())
         {
            foreach (var pass_char in "<client-certificate-password>")
            {
               pass.AppendChar(pass_char);
            }

            if (client.ClientCredentials!=null)
            {
               client.ClientCredentials.ClientCertificate.Certificate=new X509Certificate2(Resources.client, pass);
               client.ClientCredentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.None;
            }
            else
            {
               // Throwing here keeps a client without credential settings from being handed back
               // to BaseProxy.
               throw new InvalidOperationException("ClientCredentials==null");
            }
         }
      }

      protected override Binding CreateBinding()
      {
         // Transport security with a client certificate, and the same 65,536,000-byte message
         // limit as the pipe binding.
         var binding = new NetTcpBinding(SecurityMode.Transport)
         {
            MaxReceivedMessageSize = 65536000,
            Security = new NetTcpSecurity
            {
               Transport = new TcpTransportSecurity
               {
                  ClientCredentialType = TcpClientCredentialType.Certificate,
                  SslProtocols = SslProtocols.None
               }
            }
         };

         return binding;
      }

      /// <summary>
      /// Restart hooks do nothing for this proxy.
      /// </summary>
      protected override Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
      {
         return Task.CompletedTask;
      }

      protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
      {
         return Task.CompletedTask;
      }

      /// <summary>
      /// Logs a warning, starts a relogin, and then throws. The exception is thrown synchronously,
      /// not inside a returned task, so the caller sees a cancellation instead of a result.
      /// </summary>
      protected override Task ManyAttempts()
      {
         Log.Instance.For(this).Warn("Множество неудачных попыток соединения с сервером. Перезагружаюсь.");

         doReLogin?.Invoke();

         throw new OperationCanceledException();
      }

      /// <summary>
      /// The relogin runs before the base class's own handling of the invalid token.
      /// </summary>
      protected override Task OnTokenNotValidExceptionAsync()
      {
         doReLogin?.Invoke();

         return base.OnTokenNotValidExceptionAsync();
      }

      /// <summary>
      /// Write-only; the session code supplies the relogin action here.
      /// </summary>
      public Action DoReLogin
      {
         set => doReLogin = value;
      }

      /// <summary>
      /// Looks up an entry by path; the overload below does the same by file id.
      /// </summary>
      public CommonFileSystemEntry GetFileSystemEntry(string path_s)
      {
         CommonFileSystemEntry result = null;

         UseServiceReference(async server_client => { result=await server_client.GetFileSystemEntryAsync(path_s, token); });

         return result;
      }

      public CommonFileSystemEntry GetFileSystemEntry(int id_file)
      {
         CommonFileSystemEntry result = null;

         UseServiceReference(async server_client => { result=await server_client.GetFileSystemEntryByIdAsync(id_file, token); });

         return result;
      }

      public CommonFileSystemEntry CreateDirectory(string full_path_s, FileAttributes file_attributes)
      {
         CommonFileSystemEntry file_system_entry = null;

         UseServiceReference
         (
            async server_client =>
            {
               file_system_entry=await server_client.CreateDirectoryAsync(full_path_s, file_attributes, token);
            }
         );

         return file_system_entry;
      }

      /// <summary>
      /// Null attributes or times are passed to the server unchanged.
      /// </summary>
      public CommonFileSystemEntry SetEntryAttributes(string full_path_s, FileAttributes? file_attributes, DateTime? creation_time, DateTime? last_access_time, DateTime? last_write_time)
      {
         CommonFileSystemEntry file_system_entry = null;

         UseServiceReference
         (
            async server_client =>
            {
               file_system_entry=await server_client.SetEntryAttributesAsync(full_path_s, file_attributes, creation_time, last_access_time, last_write_time, token);
            }
         );

         return file_system_entry;
      }

      public VFSResult CanDeleteEntry(string full_path, int? id_descriptor)
      {
         // Defaults to Success, so if the callback never assigns a value, deletion is reported as
         // allowed.
         VFSResult vfs_result = VFSResult.Success;

         UseServiceReference(async p_client => { vfs_result=await p_client.CanDeleteEntryAsync(full_path, id_descriptor, token); });

         return vfs_result;
      }

      public void DeleteEntry(string full_path, int? id_descriptor)
      {
         UseServiceReference(async server_client => { await server_client.DeleteEntryAsync(full_path, id_descriptor, token); });
      }

      public VFSResult MoveEntry(string old_path, string new_path, bool replace, int? id_descriptor)
      {
         // Defaults to Unsuccessful, the opposite of CanDeleteEntry's default.
         VFSResult vfs_result = VFSResult.Unsuccessful;

         UseServiceReference(async server_client => { vfs_result=await server_client.MoveEntryAsync(old_path, new_path, replace, id_descriptor, token); });

         return vfs_result;
      }

      /// <summary>
      /// The server call takes access before share, while this method takes share before access;
      /// keep the order when editing.
      /// </summary>
      public CommonFileSystemEntry CreateFile(string path_file_s, FileAttributes file_attributes, FileShare file_share, VFSFileAccess vfs_file_access, FileMode file_mode)
      {
         CommonFileSystemEntry common_file_system_entry = null;

         UseServiceReference
         (
            async server_client =>
            {
               common_file_system_entry=await server_client.CreateFileAsync(path_file_s, file_attributes, vfs_file_access, file_share, file_mode, token);
            }
         );

         return common_file_system_entry;
      }

      public CommonFileSystemEntry OpenFile(string path_file_s, VFSFileAccess vfs_file_access, FileShare file_share, FileMode file_mode)
      {
         CommonFileSystemEntry common_file_system_entry = null;

         UseServiceReference
         (
            async server_client =>
            {
               common_file_system_entry=await server_client.OpenFileAsync(path_file_s, vfs_file_access, file_share, file_mode, token);
            }
         );

         return common_file_system_entry;
      }

      public CommonFileSystemEntry CloseFile(string path_file_s, int id_descriptor)
      {
         CommonFileSystemEntry common_file_system_entry = null;

         UseServiceReference
         (
            async server_client =>
            {
               common_file_system_entry=await server_client.CloseFileAsync(path_file_s, id_descriptor, token);
            }
         );

         return common_file_system_entry;
      }

      /// <summary>
      /// Sends the size and MD5 the client computed, so the server can compare them with what it
      /// holds for the descriptor.
      /// </summary>
      public CommonFlushResult FlushFile(string path_file_s, long file_size, string md5, int id_descriptor)
      {
         CommonFlushResult common_flush_result = null;

         UseServiceReference
         (
            async server_client =>
            {
               common_flush_result=await server_client.FlushFileAsync(path_file_s, file_size, md5, id_descriptor, token);
            }
         );

         return common_flush_result;
      }

      /// <summary>
      /// The only call here that does not send the token; it returns 0 if the callback never
      /// assigns a value.
      /// </summary>
      public long GetFileZipSize(int id_file)
      {
         var zip_size = 0L;

         UseServiceReference
         (
            async server_client =>
            {
               zip_size=await server_client.GetFileZipSizeAsync(id_file);
            }
         );

         return zip_size;
      }

      /// <summary>
      /// Runs with CancellationToken.None, so the caller cannot cancel it.
      /// </summary>
      public async Task ReceivedFileAsync(int id_file, long file_size)
      {
         await UseServiceReferenceAsync(async p_client => { await p_client.ReceivedFileAsync(id_file, file_size, token); }, CancellationToken.None);
      }

      public async Task<byte[]> GetImagePreviewAsync(int id_file, CancellationToken local_cancel_token)
      {
         // Stays null if the callback does not run; the two image methods below behave the same
         // way.
         byte[] bytes = null;

         await UseServiceReferenceAsync(async p_client=>
         {
            bytes=await p_client.GetImagePreviewAsync(id_file, token);

         },local_cancel_token);

         return bytes;
      }

      public async Task<byte[]> GetImageAsync(int id_file, CancellationToken local_cancel_token)
      {
         byte[] bytes = null;

         await UseServiceReferenceAsync(async p_client=>
         {
            bytes=await p_client.GetImageAsync(id_file, token);

         },local_cancel_token);

         return bytes;
      }

      public async Task<byte[]> GetOriginalImageAsync(int id_file, CancellationToken local_cancel_token)
      {
         byte[] bytes = null;

         await UseServiceReferenceAsync(async p_client=>
         {
            bytes=await p_client.GetOriginalImageAsync(id_file, token);

         },local_cancel_token);

         return bytes;
      }

      /// <summary>
      /// ConfigureAwait(false) here and below lets continuations run without returning to the
      /// caller's synchronization context.
      /// </summary>
      public async Task<RemoteCondition> GetRemoteConditionAsync(CancellationToken local_cancel_token)
      {
         RemoteCondition remote_condition = null;

         await UseServiceReferenceAsync(async p_client=>
         {
            remote_condition=await p_client.GetRemoteConditionAsync(token).ConfigureAwait(false);

         },local_cancel_token).ConfigureAwait(false);

         return remote_condition;
      }

      public async Task SetUserViolationAsync(string type, string description, CancellationToken local_cancel_token)
      {
         await UseServiceReferenceAsync(async p_client =>
         {
            await p_client.SetUserViolationAsync(type, description, token).ConfigureAwait(false);

         },local_cancel_token).ConfigureAwait(false);
      }

      public async Task<PeSign[]> GetPeSignAsync(CancellationToken local_cancel_token)
      {
         PeSign[] pe_signs = null;

         await UseServiceReferenceAsync(async p_client=>
         {
            pe_signs=await p_client.GetPeSignAsync(token).ConfigureAwait(false);

         },local_cancel_token).ConfigureAwait(false);

         return pe_signs;
      }
   }
}
