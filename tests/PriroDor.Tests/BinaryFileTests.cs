using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Cybelor.EvraRen.BinaryFile;
using Xunit;

namespace PriroDor.Tests
{
    public class BinaryFileTests : IDisposable
    {
        [DataClass(IsManaged = true)]
        public class TestDC : DataClass
        {
            [DataField]
            public Guid ID { get; set; }

            [DataField("Stall", Length = 12)]
            [EncodingType(EncodingTypeAttribute.SupportedTypes.None)]
            public string Stall { get; set; }

            [DataField]
            public int Count { get; set; }

            [DataField]
            public DateTime When { get; set; }

            [DataField]
            public decimal Amount { get; set; }

            [DataField("Plate", Length = 20), EncodingType(EncodingTypeAttribute.SupportedTypes.ASCII)]
            public string Plate { get; set; }

            [DataField]
            public bool Flag { get; set; }
        }

        public class TestHeaderDC : DataClass
        {
            [DataField]
            public int State { get; set; }

            [DataField]
            public DateTime OpenTime { get; set; }
        }

        [EncodingType(EncodingTypeAttribute.SupportedTypes.UTF8)]
        [BinaryFile(7, IsDelimited = false)]
        public class TestFile : BinaryFile
        {
            [BinaryFileMeta("Safe", IsPersistent = true, IsSafe = true)]
            public TestHeaderDC Header = new TestHeaderDC();

            public TestFile(string fileName, Type dataClassType) : base(fileName, dataClassType)
            {
            }
        }

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bf-" + Path.GetRandomFileName());

        private TestFile OpenFile()
        {
            var file = new TestFile(Path.Combine(_dir, "sub", "test({0}).bin"), typeof(TestDC));
            file.Open();
            return file;
        }

        private static TestDC Make(string stall, string plate, int count)
        {
            return new TestDC { ID = Guid.NewGuid(), Stall = stall, Plate = plate, Count = count };
        }

        public void Dispose()
        {
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        [Fact]
        public void RecordsAndHeaderRoundTripAfterReopen()
        {
            var when = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Local);
            var rec = new TestDC { ID = Guid.NewGuid(), Stall = "A-12", Count = -5, When = when, Amount = 12.34m, Plate = null, Flag = true };
            var file = OpenFile();
            Assert.EndsWith("test(7).bin", file.PathName);
            int n = file.AppendRecord(rec);
            Assert.Equal(n, rec.RecordNumber);
            file.AppendRecord(Make("2", "LONGER-THAN-TWENTY-CHARS", 2));
            file.Header.State = 3;
            file.Header.OpenTime = when;
            file.Close();

            file = OpenFile();
            var all = file.Cast<TestDC>().ToList();
            Assert.Equal(2, all.Count);
            Assert.Equal(rec.ID, all[0].ID);
            Assert.Equal("A-12", all[0].Stall);
            Assert.Equal(-5, all[0].Count);
            Assert.Equal(when, all[0].When);
            Assert.Equal(12.34m, all[0].Amount);
            Assert.Null(all[0].Plate);
            Assert.True(all[0].Flag);
            Assert.Equal("LONGER-THAN-TWENTY-C", all[1].Plate);
            Assert.Equal(3, file.Header.State);
            Assert.Equal(when, file.Header.OpenTime);
            file.Close();
        }

        [Fact]
        public void FieldsAreLaidOutInDeclarationOrder()
        {
            var file = OpenFile();
            var id = Guid.NewGuid();
            file.AppendRecord(new TestDC { ID = id, Stall = "7" });
            file.Close();

            byte[] bytes = File.ReadAllBytes(Path.Combine(_dir, "sub", "test(7).bin"));
            int slot = bytes.Length - (1 + 16 + 2 + 36 + 4 + 8 + 16 + 2 + 20 + 1);
            Assert.Equal(id.ToByteArray(), bytes.Skip(slot + 1).Take(16).ToArray());
            Assert.Equal(1, BitConverter.ToUInt16(bytes, slot + 17));
            Assert.Equal((byte)'7', bytes[slot + 19]);
        }

        [Fact]
        public void DirtyMarksSurviveReopen()
        {
            var file = OpenFile();
            file.AppendRecord(Make("1", "AAA", 1));
            var clean = Make("2", "BBB", 2);
            clean.RecordInfo.MarkAsClean();
            file.AppendRecord(clean, false);
            int third = file.AppendRecord(Make("3", "CCC", 3));
            file.MarkRecordAsClean(third);
            file.Close();

            file = OpenFile();
            var dirty = file.Cast<TestDC>().Where(r => r.RecordInfo.IsDirty()).Select(r => r.Stall).ToList();
            Assert.Equal(new[] { "1" }, dirty);
            Assert.True(file.IsFileDirty());
            Assert.True(file.Header.RecordInfo.IsDirty());

            foreach (TestDC r in file)
                file.MarkRecordAsClean(r.RecordNumber);
            file.MarkAsClean();
            file.Close();

            file = OpenFile();
            Assert.False(file.IsFileDirty());
            Assert.False(file.FileHeader.Dirty);
            file.Close();
        }

        [Fact]
        public void DeletingAndWritingDuringForeach()
        {
            var file = OpenFile();
            for (int i = 0; i < 5; i++)
                file.AppendRecord(Make(i.ToString(), "P" + i, i));

            var seen = new List<int>();
            foreach (TestDC r in file)
            {
                seen.Add(r.Count);
                if (r.Count % 2 == 0)
                    file.DeleteRecord(r.RecordNumber);
                else
                {
                    r.Count += 100;
                    file.WriteRecord(r.RecordNumber, r);
                }
            }

            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, seen);
            Assert.Equal(2, file.RecordCount);
            Assert.Equal(new[] { 101, 103 }, file.Cast<TestDC>().Select(r => r.Count).ToArray());

            foreach (TestDC r in file)
                file.DeleteRecord(r.RecordNumber);
            Assert.Equal(0, file.RecordCount);
            file.Close();
        }

        [Fact]
        public void RollbackRestoresWhatTheTransactionChanged()
        {
            var file = OpenFile();
            for (int i = 0; i < 3; i++)
                file.AppendRecord(Make(i.ToString(), "P" + i, i));

            file.TransactionBegin();
            foreach (TestDC r in file)
            {
                file.MarkRecordAsClean(r.RecordNumber);
                file.DeleteRecord(r.RecordNumber);
            }
            file.AppendRecord(Make("9", "P9", 9));
            Assert.Equal(1, file.RecordCount);

            // Another thread's write during the transaction is its own, and stays.
            var t = new Thread(() => file.AppendRecord(Make("X", "PX", 42)));
            t.Start();
            t.Join();

            file.TransactionRollback();

            var all = file.Cast<TestDC>().ToList();
            Assert.Equal(new[] { 0, 1, 2, 42 }, all.Select(r => r.Count).OrderBy(c => c).ToArray());
            Assert.True(all.Where(r => r.Count < 3).All(r => r.RecordInfo.IsDirty()));

            file.TransactionBegin();
            foreach (TestDC r in file)
                file.DeleteRecord(r.RecordNumber);
            file.TransactionCommit();
            Assert.Equal(0, file.RecordCount);
            file.Close();
        }

        [Fact]
        public void TransactionLeftOpenByACrashIsRolledBackOnOpen()
        {
            var file = OpenFile();
            file.AppendRecord(Make("1", "AAA", 1));
            file.TransactionBegin();
            foreach (TestDC r in file)
                file.DeleteRecord(r.RecordNumber);

            // Simulate a crash: copy the data file and its journal while the transaction is open.
            string path = file.PathName;
            string crashDir = Path.Combine(_dir, "crash");
            Directory.CreateDirectory(crashDir);
            File.Copy(path, Path.Combine(crashDir, "test(7).bin"));
            using (var s = new FileStream(path + ".journal", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var d = File.Create(Path.Combine(crashDir, "test(7).bin.journal")))
                s.CopyTo(d);
            file.TransactionCommit();
            file.Close();

            var reopened = new TestFile(Path.Combine(crashDir, "test({0}).bin"), typeof(TestDC));
            reopened.Open();
            Assert.Equal(new[] { "AAA" }, reopened.Cast<TestDC>().Select(r => r.Plate).ToArray());
            reopened.Close();
        }

        [Fact]
        public void IndexFollowsLaterWrites()
        {
            var file = OpenFile();
            var area = Guid.NewGuid();
            var byPlate = new BinaryFileIndex(file, "Plate");
            var byStall = new BinaryFileIndex(file, "Stall", "ID");

            var a = Make("5", "ABC123", 1);
            a.ID = area;
            file.AppendRecord(a);
            Assert.Equal(1, ((TestDC)byPlate.LoadRecord("abc123")).Count);
            Assert.NotNull(byStall.LoadRecord("5", area));

            // rewrite with another plate, then a newer record for the same stall
            a.Plate = "XYZ";
            file.WriteRecord(a.RecordNumber, a);
            Assert.Null(byPlate.LoadRecord("ABC123"));
            Assert.Equal(a.RecordNumber, byPlate.LoadRecord("XYZ").RecordNumber);

            var b = Make("5", "XYZ", 2);
            b.ID = area;
            file.AppendRecord(b);
            Assert.Equal(2, ((TestDC)byStall.LoadRecord("5", area)).Count);
            Assert.Equal(2, byPlate.LoadRecords("XYZ").Length);

            file.DeleteRecord(b.RecordNumber);
            Assert.Equal(1, ((TestDC)byStall.LoadRecord("5", area)).Count);
            Assert.Empty(byPlate.LoadRecords("NOPE"));

            // write through the index: replaces the record with that key, or appends
            byPlate.WriteRecord("XYZ", Make("6", "XYZ", 3), true);
            byPlate.WriteRecord("NEW", Make("7", "NEW", 4), true);
            Assert.Equal(2, file.RecordCount);
            Assert.Equal(3, ((TestDC)byPlate.LoadRecord("XYZ")).Count);
            file.Close();
        }

        [Fact]
        public void DirtyEventsAndCloneAndXml()
        {
            var file = OpenFile();
            var signal = new AutoResetEvent(false);
            int raised = 0;
            file.EventFileDirty = signal;
            file.EventHandlerFileDirty += (s, e) => raised++;

            var quiet = Make("1", "Q", 1);
            file.AppendRecord(quiet, false);
            Assert.False(signal.WaitOne(0));
            file.AppendRecord(Make("2", "R", 2));
            Assert.True(signal.WaitOne(0));
            Assert.Equal(1, raised);
            file.Close();

            var rec = new TestDC { ID = Guid.Empty, Stall = "<1>", Amount = 1.5m };
            var copy = (TestDC)rec.Clone();
            copy.RecordInfo.MarkAsDirty();
            Assert.False(rec.RecordInfo.IsDirty());
            Assert.Equal("<1>", copy.Stall);
            string xml = rec.ToXml();
            Assert.StartsWith("<ID>00000000-0000-0000-0000-000000000000</ID><Stall>&lt;1&gt;</Stall><Count>0</Count>", xml);
            Assert.Contains("<Amount>1.5</Amount>", xml);
        }
    }
}
