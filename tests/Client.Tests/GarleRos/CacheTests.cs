/*
 * Tests the client's file caches. SmartFileCache is checked for its size limit, its eviction and
 * its recommended size from free disk space. A pipe host and a session must answer from the cache,
 * or refuse early, without reaching their file server. SmartMemoryCache is checked for lookups
 * through a cached folder listing, and a Dokan write for append mode. SmartFileCache.Instance, its
 * DriveInfoProviderInternal and MemoryCache.Default are process-wide, so the classes using them
 * share one non-parallel collection. The classes that call Init give the cache a random temporary
 * folder and delete it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Caching;
using System.Threading.Tasks;
using DokanNet;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Driver;
using GarleRos.BLL;
using GarleRos.Caches;
using GarleRos.PipeServer;
using GarleRos.Providers;
using GarleRos.Providers.Interface;
using GarleRos.Proxy;
using VFS;
using Xunit;

namespace Client.Tests.GarleRos
{
    /// <summary>The caches are process-wide, so these tests run one at a time.</summary>
    [CollectionDefinition(nameof(GarleRosCaches), DisableParallelization = true)]
    public class GarleRosCaches
    {
        private sealed class PipeCallback : IPipeCallback
        {
            public void DoReLogin() { }
            /// <summary>
            /// The pipe callback does nothing on re-login and always reports 'R' as the free drive
            /// letter.
            /// </summary>
            public char GetFreeLabelDisk() => 'R';
        }

        internal sealed class FixedFreeSpace : IDriveInfoProvider
        {
            public double FreeGiB;
            /// <summary>
            /// Converts GiB to bytes with 2^30, so 0.5 GiB gives 536870912.
            /// </summary>
            public long GetAvailableFreeSpace(string path_dir_cache) => (long)(FreeGiB * (1L << 30));
        }

        /// <summary>A session whose file server is never reached: any call to it would fail.</summary>
        internal static SessionProcessing NewSession(string path_cache) =>
            new SessionProcessing(new FileServerProxy(new List<string> { "net.tcp://localhost/FileHost" }, "Файловый сервер", Guid.NewGuid()),
                new PipeCallback(), Process.GetCurrentProcess(), new List<string>(), path_cache, Guid.NewGuid());

        internal static void Store(string id_file, int size, bool is_sync)
        {
            // Writes size zero bytes, then sets IsSync while the stream is still open, before the
            // using block disposes it.
            using (var stream = SmartFileCache.Instance.CreateFile(id_file))
            {
                stream.Write(new byte[size], 0, size);
                stream.IsSync = is_sync;
            }
        }

        internal static bool Cached(string id_file)
        {
            // GetFileOrDefault gives null for an uncached id; using accepts null, and an opened
            // stream is closed at once.
            using (FileStream stream = SmartFileCache.Instance.GetFileOrDefault(id_file))
                return stream != null;
        }
    }

    [Collection(nameof(GarleRosCaches))]
    public class SmartFileCacheTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            // DriveInfoProviderInternal is static, so the real provider is put back before the
            // next test in the collection runs.
            SmartFileCache.DriveInfoProviderInternal = new DriveInfoProvider();
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData(100, 10.0)] // above 50 GB free: a flat 10 %
        [InlineData(10, 47.03)] // below: 100 % at 1 GB falling with the log of free space
        [InlineData(0.5, 0)]    // under 1 GB of cache: none
        public void RecommendedSizeFollowsFreeSpace(double free_gib, double percent)
        {
            SmartFileCache.DriveInfoProviderInternal = new GarleRosCaches.FixedFreeSpace { FreeGiB = free_gib };
            SmartFileCache.Instance.Init(null, "srv", dir, 1 << 20);

            // For 10 GiB at 47.03 %, 10 × 0.4703 × 2^30 is about 5.05e9 bytes; the result must lie
            // within ±0.1 % of that.
            double expected = free_gib * percent / 100 * (1L << 30);
            Assert.InRange(SmartFileCache.Instance.GetRecommendedCacheSize(), expected * 0.999, expected * 1.001);
        }

        [Fact]
        public void FullCacheEvictsOldestThirdOfSyncedFilesAndKeepsUnsynced()
        {
            // A 1000-byte limit, so five 400-byte files overflow it.
            SmartFileCache.Instance.Init(null, "srv", dir, 1000);

            GarleRosCaches.Store("1", 400, is_sync: false);
            GarleRosCaches.Store("2", 400, is_sync: true);
            GarleRosCaches.Store("3", 400, is_sync: true);
            GarleRosCaches.Store("4", 400, is_sync: true);
            // 1600 bytes stored before this one: one third of the three synced files goes.
            GarleRosCaches.Store("5", 400, is_sync: true);

            // File 1 is unsynced and survives. File 2, the oldest synced file, is evicted, while 3
            // stays.
            Assert.True(GarleRosCaches.Cached("1"));
            Assert.False(GarleRosCaches.Cached("2"));
            Assert.True(GarleRosCaches.Cached("3"));
            // Ids stored as strings come back as ints in the unsynced list.
            Assert.Equal(new[] { 1 }, SmartFileCache.Instance.GetNotSyncFiles());
        }

        [Fact]
        public void ZeroSizeTakesRecommendedSize()
        {
            SmartFileCache.DriveInfoProviderInternal = new GarleRosCaches.FixedFreeSpace { FreeGiB = 100 };

            // Given size 0, Init returns the recommended size: 10 % of 100 GiB, that is 10 × 2^30
            // = 10737418240 bytes.
            Assert.Equal(10L << 30, SmartFileCache.Instance.Init(null, "srv", dir, 0));
        }
    }

    [Collection(nameof(GarleRosCaches))]
    public class PipeHostSessionTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly SessionProcessing session;
        private readonly PipeHost host = new PipeHost();

        public PipeHostSessionTests()
        {
            session = GarleRosCaches.NewSession(dir);
            SmartFileCache.Instance.Init(session, "srv", dir, 1 << 20);
            // PipeHost reads its session from this private field, so it is set by reflection to
            // route the host's calls to this session.
            typeof(PipeHost).GetField("session_processing", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(host, session);
        }

        // Disposed here, not by its finalizer: its end clears the memory cache, which another test may be using.
        public void Dispose()
        {
            session.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public async Task CachedPreviewIsServedWithoutFileServer()
        {
            // The session's file server cannot be reached, so GetImagePreviewAsync(7) can only
            // return these bytes from the entry cached under pv_7.
            using (var stream = SmartFileCache.Instance.CreateFile("pv_7"))
            {
                stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
                stream.IsSync = true;
            }

            Assert.Equal(new byte[] { 1, 2, 3 }, await host.GetImagePreviewAsync(7));
        }

        [Fact]
        public async Task ClearFileCacheDeletesCacheFolderFiles()
        {
            // Init has made the FileCache subfolder inside the cache folder, so a file can be
            // written there directly.
            string stray = Path.Combine(dir, "FileCache", "stray.tmp");
            File.WriteAllText(stray, "x");

            await host.ClearFileCache();

            Assert.False(File.Exists(stray));
        }

        [Fact]
        public void MoveIntoOwnDescendantIsRefusedBeforeServer()
        {
            string parent = Path.DirectorySeparatorChar + "a";

            // The target \a\b lies inside the source \a, so the move is refused with Unsuccessful.
            Assert.Equal(VFSResult.Unsuccessful, session.MoveEntry(parent, Path.Combine(parent, "b"), false, null));
        }

        [Fact]
        public void KompasAttributesAreAcceptedWithoutServer()
        {
            // The session reports Success for this file name and attribute value even though its
            // file server cannot be reached.
            Assert.Equal(VFSResult.Success, session.SetEntryAttributes("x.cdw", (FileAttributes)1716646));
        }
    }

    [Collection(nameof(GarleRosCaches))]
    public class SmartMemoryCacheTests
    {
        [Fact]
        public void CachedFolderAnswersForItsChildIgnoringCase()
        {
            string folder = Path.DirectorySeparatorChar + "Dir";
            var child = new CommonFileSystemEntry(Path.Combine(folder, "File.txt"), false, null, "File.txt", 5, false,
                DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, FileAttributes.Normal, null, null, 1, null);
            var listing = new CommonFileSystemEntry(folder, false, new[] { child }, "Dir", 4, true,
                DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, FileAttributes.Directory, null, null, 0, null);
            // The key is the prefix plus the upper-cased folder path, which lets lookups match a
            // path given in any case.
            MemoryCache.Default.Set("CommonFileSystemEntry path_entry: " + folder.ToUpper(), listing, DateTimeOffset.Now.AddMinutes(1));

            // No file server is given: the answer must come from the cached listing.
            Assert.Same(child, SmartMemoryCache.GetFileSystemEntryWithoutChild(Path.Combine(folder, "FILE.TXT"), null));
            // A name missing from the cached listing gives null, again with no server.
            Assert.Null(SmartMemoryCache.GetFileSystemEntryWithoutChild(Path.Combine(folder, "other.txt"), null));

            SmartMemoryCache.ClearCache();
            // After ClearCache, MemoryCache.Default holds no entries at all.
            Assert.Equal(0, MemoryCache.Default.GetCount());
        }
    }

    public class VirtualDiskTests
    {
        [Fact]
        public void WriteToEndOfFileAppendsWhateverTheOffset()
        {
            // CreateDokan is called on a null IVirtualFS; the write below goes to the stream held
            // in the file info's Context.
            var disk = (IDokanOperations)((IVirtualFS)null).CreateDokan();
            var stream = new MemoryStream();
            stream.Write(new byte[] { 1, 2 }, 0, 2);
            // VFS.DataStream is not public, so it is built by reflection around the stream, whose
            // position is already at its end, 2.
            var info = new MockDokanFileInfo { WriteToEndOfFile = true, Context = Activator.CreateInstance(typeof(DokanExtension).Assembly.GetType("VFS.DataStream"), stream, 1) };

            // With WriteToEndOfFile the offset is not used; an append write may come with -1.
            Assert.Equal(DokanResult.Success, disk.WriteFile("\\a.txt", new byte[] { 3 }, out _, -1, info));
            // The byte lands after the existing two, giving 1, 2, 3.
            Assert.Equal(new byte[] { 1, 2, 3 }, stream.ToArray());
        }
    }
}
