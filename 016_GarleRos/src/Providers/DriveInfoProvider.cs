/*
 * Reports the free bytes on the drive holding the cache directory by taking the path's root and
 * asking DriveInfo.
 */
using System.IO;
using GarleRos.Providers.Interface;

namespace GarleRos.Providers
{
   public class DriveInfoProvider:IDriveInfoProvider
   {
      public long GetAvailableFreeSpace(string path_dir_cache)
      {
         var drive_info = new DriveInfo(Path.GetPathRoot(path_dir_cache));

         return drive_info.AvailableFreeSpace;
      }
   }
}
