/*
 * Exercises helpers from the Extensions library: natural string ordering, statistics over
 * sequences, hashing, AES block encryption, a temporary file stream with a close callback and a
 * sync flag, and two async locks. Each test builds its own objects, except the AtomicAgent tests,
 * which pass a fixed id string to a static method.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Extensions;
using Extensions.Classes;
using Xunit;

namespace Client.Tests.Extensions
{
    public class NaturalStringComparerTests
    {
        [Fact]
        public void Sorts_digit_runs_by_value_and_letters_ignoring_case()
        {
            // Digit runs compare by numeric value. file002b and File2 both hold 2, so they tie on
            // the number and the one with more text goes after. 2 is below 10, so file002b comes
            // before file10.
            var sorted = new[] { "file10", "File2", "file1", "file002b" }.OrderBy(s => s, new NaturalStringComparer()).ToArray();
            Assert.Equal(new[] { "file1", "File2", "file002b", "file10" }, sorted);
            // Letters ignore case and leading zeros do not change the value, so X007 and x7
            // compare as equal.
            Assert.Equal(0, new NaturalStringComparer().Compare("X007", "x7"));
        }

        [Fact]
        public void Object_compare_puts_nulls_last_and_reads_the_named_property()
        {
            var comparer = new NaturalStringComparer();
            // A null left operand compares above a string, so nulls end a sorted list.
            Assert.True(comparer.Compare(null, (object)"a") > 0);
            // Given a property name, the comparer compares that property's values: Minor 10
            // against 9 gives a positive result.
            Assert.True(comparer.Compare(new Version(1, 10), new Version(1, 9), nameof(Version.Minor)) > 0);
            // Int32 has no Length property though String does, and this mixed pair must raise
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => comparer.Compare((object)1, (object)"1", "Length"));
        }
    }

    public class MathExtTests
    {
        [Fact]
        public void Median_of_even_odd_and_empty_sets()
        {
            // Sorted, this is 1, 2, 3, 4. The count is even, so the middle pair is averaged: (2 +
            // 3) / 2 = 2.5.
            Assert.Equal(2.5, new double[] { 4, 1, 3, 2 }.Median());
            Assert.Equal(3, new double[] { 5, 3, 1 }.Median());
            // An empty array gives 0 instead of throwing.
            Assert.Equal(0, new double[0].Median());
        }

        [Fact]
        public void TimeSpan_average_of_empty_set_is_zero_and_log_scale_tops_out_at_max_y()
        {
            Assert.Equal(TimeSpan.Zero, new TimeSpan[0].Average());
            // An empty set averages to zero rather than throwing; (1 + 3) / 2 gives 2 minutes.
            Assert.Equal(TimeSpan.FromMinutes(2), new[] { TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(3) }.Average());
            // With equal second and third arguments, the result equals the first argument to six
            // decimal places. A first argument of 0 is out of range.
            Assert.Equal(200, MathExt.LogarithmicScale(200, 99, 99), 6);
            Assert.Throws<ArgumentOutOfRangeException>(() => MathExt.LogarithmicScale(0, 1, 1));
        }

        [Fact]
        public void Mode_returns_every_most_frequent_value()
        {
            // 1 and 3 appear twice each and 2 once, so both tied values come back. Their order is
            // not fixed, hence the sort.
            Assert.Equal(new[] { 1, 3 }, new[] { 1, 3, 2, 1, 3 }.Mode().OrderBy(x => x));
        }
    }

    public class CryptographicClassTests
    {
        [Fact]
        public void Md5_is_lower_hex_and_stream_is_rewound()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", "abc".GetMD5Hash());
            using var stream = new MemoryStream(new byte[] { 0x61, 0x62, 0x63 }) { Position = 2 };
            // The stream starts at position 2 yet gives the same hash, so hashing reads from the
            // start and then leaves the position at 0.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", stream.GetMD5Hash());
            Assert.Equal(0, stream.Position);
        }

        [Fact]
        public void Stribog512_matches_the_standard_vector()
        {
            Assert.Equal("1b54d01a4af5b9d5cc3d86d68d285462b19abc2475222f35c085122be4ba1ffa00ad30f8767b3a82384c6574f024c311e2a481332b08ef7f41797891c1646f48",
                "012345678901234567890123456789012345678901234567890123456789012".GetStribog512Hash());
        }

        [Fact]
        public async Task Aes_round_trip_restores_the_block_and_same_block_encrypts_differently()
        {
            var key = "0123456789abcdef0123456789abcdef";
            var data = System.Text.Encoding.UTF8.GetBytes("settings block");
            var encrypted = await data.AESEncryptBlockAsync(key);
            var encrypted_again = await data.AESEncryptBlockAsync(key);
            // Two encryptions of the same data with the same key differ, so the output depends on
            // more than key and data, yet each one decrypts back to the original.
            Assert.NotEqual(data, encrypted);
            Assert.NotEqual(encrypted, encrypted_again);
            Assert.Equal(data, await encrypted.AESDecryptBlockAsync(key));
            Assert.Equal(data, await encrypted_again.AESDecryptBlockAsync(key));
        }
    }

    public class TempFileStreamTests
    {
        [Fact]
        public void Write_clears_sync_flag_and_dispose_runs_close_action_then_deletes_file()
        {
            var path = Path.GetTempFileName();
            string closed_with = null;
            var stream = new TempFileStream<string>(path, FileMode.Open) { UserData = "u1", CloseAction = d => closed_with = d, IsSync = true };
            // A write clears IsSync even though the initializer set it to true.
            stream.WriteByte(1);
            Assert.False(stream.IsSync);
            stream.Dispose();
            Assert.Equal("u1", closed_with);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void Close_inside_using_runs_close_action_once()
        {
            int closes = 0;
            using (var stream = new TempFileStream<string>(Path.GetTempFileName(), FileMode.Open) { UserData = "u1", CloseAction = _ => closes++ })
                stream.Close();
            // Close inside using is followed by Dispose, yet CloseAction runs just once.
            Assert.Equal(1, closes);
        }
    }

    public class AtomicAgentTests
    {
        [Fact]
        public async Task Same_id_scope_runs_one_at_a_time()
        {
            var gate = new TaskCompletionSource<bool>();
            var order = new System.Collections.Concurrent.ConcurrentQueue<string>();
            // Both calls use the ById scope with the same id, so the second waits until the first
            // finishes. The first stays blocked on gate until it is released below.
            var first = AtomicAgent.ExecuteGlobalAtomicAsync(async () => { order.Enqueue("1 start"); await gate.Task; order.Enqueue("1 end"); },
                AtomicAgent.AtomicScope.ById, "scope-test");
            var second = AtomicAgent.ExecuteGlobalAtomicAsync(() => order.Enqueue("2"), AtomicAgent.AtomicScope.ById, "scope-test");
            // The pause gives the second call time to run if the scope failed to hold it back.
            await Task.Delay(100);
            Assert.Equal(new[] { "1 start" }, order);
            gate.SetResult(true);
            await Task.WhenAll(first, second);
            Assert.Equal(new[] { "1 start", "1 end", "2" }, order);
        }

        [Fact]
        public async Task ById_without_id_throws_before_running()
        {
            var ran = false;
            // ById needs an id. Without one, the call throws ArgumentNullException before the
            // delegate runs.
            await Assert.ThrowsAsync<ArgumentNullException>(() => AtomicAgent.ExecuteGlobalAtomicAsync(() => ran = true, AtomicAgent.AtomicScope.ById));
            Assert.False(ran);
        }
    }

    public class AsyncOneManyLockTests
    {
        [Fact]
        public async Task Writer_waits_for_readers_and_later_readers_wait_for_the_writer()
        {
            var async_lock = new AsyncOneManyLock();
            await async_lock.WaitAsync(OneManyMode.Shared);
            // A reader holds the lock, so the writer queues. The later reader then queues behind
            // the writer instead of joining the current reader.
            var writer = async_lock.WaitAsync(OneManyMode.Exclusive);
            var late_reader = async_lock.WaitAsync(OneManyMode.Shared);
            Assert.False(writer.IsCompleted);
            // Releasing the only reader hands the lock to the writer, and the writer's release
            // then admits the late reader.
            async_lock.Release();
            await writer;
            Assert.False(late_reader.IsCompleted);
            async_lock.Release();
            await late_reader;
        }
    }
}
