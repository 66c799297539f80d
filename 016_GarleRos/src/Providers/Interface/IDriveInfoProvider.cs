/*
 * Exposes a single query for the free space available at a cache directory path.
 */
namespace GarleRos.Providers.Interface {
    
    public interface IDriveInfoProvider {
        
        long GetAvailableFreeSpace(string path_dir_cache);
    }
}
