/*
 * Tests UpdateManager installing items from an XML index, NumericVersion parsing and comparison,
 * and Package.merge. The install test republishes the index with higher versions and checks the
 * installed file after each DoUpdate, ending with a wrong hash.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Updates;
using VisorCartas.Sources.Aena;
using Xunit;

namespace VisorCartas.Tests
{
    public class UpdatesTests
    {
        private static string md5(string text)
        {
            // Lowercase hex of the UTF-8 bytes, two digits per byte, as written into the index's
            // hash attribute.
            return string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        private static void publish(TestLayout layout, string version, string content, string hash)
        {
            layout.File(content, "web", version + ".dat");
            // The index goes into the source folder; the item url climbs one level to web/, and
            // path names the installed file inside the source folder.
            layout.File("<package key='Aena' version='" + version + "' description='d'>"
                + "<item key='indice' version='" + version + "' url='../web/" + version + ".dat' path='indexAena.dat' hash='" + hash + "' hashType='MD5'/>"
                + "</package>", "Aena", "updateAena.xml");
        }

        [Fact]
        public void DoUpdateInstallsFromAFileIndexAndReplacesOnANewerVersion()
        {
            using (TestLayout layout = new TestLayout())
            {
                AenaSource source = new AenaSource();
                source.SourcePath = layout.Dir("Aena");
                string installed = Path.Combine(source.SourcePath, "indexAena.dat");
                UpdateManager manager = new UpdateManager(source);

                publish(layout, "1.0.0", "uno", md5("uno"));
                Assert.Equal(UpdateManager.UpdateResult.UPDATED, manager.DoUpdate());
                Assert.Equal("uno", File.ReadAllText(installed));
                // With the installed file open for reading only, rewriting it would fail, so NONE
                // shows that the unchanged 1.0.0 triggers no write.
                using (new FileStream(installed, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Assert.Equal(UpdateManager.UpdateResult.NONE, manager.DoUpdate());
                }

                publish(layout, "1.1.0", "dos", md5("dos"));
                Assert.Equal(UpdateManager.UpdateResult.UPDATED, manager.DoUpdate());
                Assert.Equal("dos", File.ReadAllText(installed));

                // The hash belongs to other text, so the download is refused with ERROR and the
                // 1.1.0 content stays.
                publish(layout, "1.2.0", "tres", md5("otro"));
                Assert.Equal(UpdateManager.UpdateResult.ERROR, manager.DoUpdate());
                Assert.Equal("dos", File.ReadAllText(installed));
            }
        }

        [Fact]
        public void NumericVersionComparesFieldByField()
        {
            Assert.True(new NumericVersion("1.3.0").isNewerThan(new NumericVersion("1.2.9")));
            // A leading letter and a trailing suffix are accepted: 'v2.0-beta' is newer than
            // 1.9.9, and '1.2' compares equal to 1.2.0, not newer.
            Assert.True(new NumericVersion("v2.0-beta").isNewerThan(new NumericVersion(1, 9, 9)));
            Assert.False(new NumericVersion("1.2").isNewerThan(new NumericVersion("1.2.0")));
            Assert.True(new NumericVersion("1.2").isEqual(new NumericVersion(1, 2, 0)));
            // Comparing with null gives false; text with no number, or empty text, throws.
            Assert.False(new NumericVersion(1, 2, 1).isNewerThan(null));
            Assert.ThrowsAny<Exception>(() => new NumericVersion("uno"));
            Assert.ThrowsAny<Exception>(() => new NumericVersion(""));
        }

        [Fact]
        public void MergeUpdatesMatchingItemsAndKeepsTheRest()
        {
            Package installed = new Package { Key = "A", Version = new NumericVersion(1, 0) };
            installed.addItem(new Item { Key = "a", Version = new NumericVersion(1, 0), Path = "a.dat" });
            installed.addItem(new Item { Key = "b", Version = new NumericVersion(1, 0) });
            Package index = new Package { Key = "A", Version = new NumericVersion(1, 1) };
            index.addItem(new Item { Key = "a", Version = new NumericVersion(1, 1), Path = "a2.dat" });
            index.addItem(new Item { Key = "c", Version = new NumericVersion(1, 1) });

            // The merge takes the index's version, replaces item a with the index's path, keeps b
            // which the index lacks, and appends c at the end.
            installed.merge(index);

            Assert.True(installed.Version.isEqual(new NumericVersion(1, 1)));
            Assert.Equal(new[] { "a", "b", "c" }, installed.Items.Select(i => i.Key));
            Assert.Equal("a2.dat", installed.searchItemByKey("a").Path);
            // Item c is added as a separate object, not the index's own instance.
            Assert.NotSame(index.Items[1], installed.searchItemByKey("c"));
        }
    }
}
