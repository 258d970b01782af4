using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace RaldeZo.Tests
{
    public class Person
    {
        public string Name { get; set; }
        public int Age { get; set; }
        public string City { get; set; }
    }

    public class HelperTests
    {
        [Fact]
        public async Task RunAsyncReturnsTheResult()
        {
            Assert.Equal(42, await AsyncHelper.RunAsync(() => 6 * 7));
        }

        [Fact]
        public void ReadToEndReadsFromTheStartAndKeepsThePosition()
        {
            byte[] data = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
            using var stream = new MemoryStream(data) { Position = 5 };

            Assert.Equal(data, IOHelper.ReadToEnd(stream));
            Assert.Equal(5, stream.Position);
        }

        [Fact]
        public void FileSizeText()
        {
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, new byte[1536]);
            Assert.Equal("1.5 KB", new FileInfo(file).FileSize());
            File.Delete(file);
            Assert.Equal("0 Byte", ((FileInfo)null).FileSize());
            Assert.Equal("0 Byte", new MemoryStream().FileSize());
            Assert.Equal("500 Bytes", 500L.ToFileSizeText());
            Assert.Equal("1 MB", 1048576L.ToFileSizeText());
            Assert.Equal("1.4 MB", 1500000L.ToFileSizeText(SizePrefix.Binary_Prefix, 1));
        }

        [Fact]
        public void ListItemsShowTheirDisplay()
        {
            var list = new StringList();
            list.Add("One", "1");

            Assert.Equal(("One", "1"), (list[0].ToString(), list[0].ValueMember));
            Assert.Equal("Two", new IntegerItem("Two", 2).ToString());
        }

        private static readonly Person Ann = new Person { Name = "Ann", Age = 30, City = "Bangkok" };
        private static readonly Person Other = new Person { Name = "Ann", Age = 31, City = "Chiang Mai" };

        [Fact]
        public void CompareToListsEachProperty()
        {
            List<ObjectComparison> all = Ann.CompareTo(Other);

            Assert.Equal(new[] { "Name:True", "Age:False", "City:False" }, all.Select(c => c.Name + ":" + c.IsEqual));
            Assert.Equal(new object[] { 30, 31 }, new[] { all[1].SourceValue, all[1].TargetValue });
        }

        [Fact]
        public void CompareToSelectsOrIgnoresProperties()
        {
            Assert.Equal(new[] { "City" }, Ann.CompareTo(Other, p => p.City).Select(c => c.Name));
            Assert.Equal(new[] { "Age" }, Ann.CompareTo(Other, p => p.Age).Select(c => c.Name));
            Assert.Equal(new[] { "Name", "City" }, Ann.CompareToIgnore(Other, p => p.Age).Select(c => c.Name));
            Assert.Equal(new[] { "Name", "City" }, Ann.CompareTo(Other, p => new { p.Name, p.City }).Select(c => c.Name));
            Assert.Equal(new[] { "Name", "Age" }, Ann.CompareToIgnore(Other, p => new { p.City }).Select(c => c.Name));
            Assert.Throws<InvalidOperationException>(() => Ann.CompareTo(Other, p => new { Town = p.City }));
            Assert.Throws<InvalidOperationException>(() => Ann.CompareToIgnore(Other, p => new { Town = p.City }));
            Assert.Throws<ArgumentNullException>(() => Ann.CompareTo(null));
        }

        public class Badge
        {
            public string Name { get; set; }
            public string Code => "B-" + Name;
        }

        [Fact]
        public void TrimAllStringTrimsStringProperties()
        {
            var person = new Person { Name = "  Ann ", Age = 30 };
            var badge = new Badge { Name = " Bo " };

            person.TrimAllString();
            badge.TrimAllString();

            Assert.Equal(("Ann", 30, null), (person.Name, person.Age, person.City));
            Assert.Equal("Bo", badge.Name);
        }

        [Fact]
        public void PredicatesCompose()
        {
            var either = PredicateBuilder.False<int>().Or(x => x > 5).Or(x => x == 1);
            var both = PredicateBuilder.True<int>().And(x => x > 2).And(x => x < 5);
            IQueryable<int> numbers = Enumerable.Range(0, 8).AsQueryable();

            Assert.Equal(new[] { 1, 6, 7 }, numbers.Where(either));
            Assert.Equal(new[] { 3, 4 }, numbers.Where(both));
        }

        [Fact]
        public void RijndaelRoundTrips()
        {
            string cipher = RijndaelEncryption.Encrypt("สวัสดี secret", "password");

            Assert.NotEqual("สวัสดี secret", cipher);
            Assert.Equal("สวัสดี secret", RijndaelEncryption.Decrypt(cipher, "password"));
            byte[] key = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
            byte[] iv = new byte[16];
            byte[] data = Encoding.UTF8.GetBytes("bytes");
            Assert.Equal(data, RijndaelEncryption.Decrypt(RijndaelEncryption.Encrypt(data, key, iv), key, iv));
        }

        [Fact]
        public void SerializeSavesAndLoadsZipcodes()
        {
            var zipcodes = new List<ZipcodeInfo> { new ZipcodeInfo(10200, "Phra Nakhon", "Phra Nakhon", "Bangkok"), new ZipcodeInfo(50000, "Chiang Mai", "Mueang", "Chiang Mai") };
            string file = Path.GetTempFileName();

            SerializeHelper.Serialize(zipcodes, file);
            List<ZipcodeInfo> fromFile = SerializeHelper.Deserialize<List<ZipcodeInfo>>(file);
            List<ZipcodeInfo> fromBytes = SerializeHelper.Deserialize<List<ZipcodeInfo>>(File.ReadAllBytes(file));
            File.Delete(file);

            Assert.Equal(new[] { "10200 Phra Nakhon Bangkok", "50000 Chiang Mai Chiang Mai" }, fromFile.Select(z => z.Zipcode + " " + z.PostStationName + " " + z.City));
            Assert.Equal(fromFile.Select(z => z.Amphur), fromBytes.Select(z => z.Amphur));
        }
    }
}
