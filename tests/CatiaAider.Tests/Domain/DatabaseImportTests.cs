/*
 * Fills an old and a new SQLite file from TempDb, runs DatabaseImportService.ImportFromOldDatabase
 * from the old path into the new one, and reopens the new file to check what was written. User
 * tables are expected to replace the new file's rows. Settings are expected to overwrite only the
 * names the new file already has. The second test drops tables from the old file to check which
 * missing tables are reported and that the remaining tables still import.
 */
using System.Linq;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Service;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace CatiaAider.Tests.Domain
{
    public class DatabaseImportTests
    {
        [Fact]
        public void Import_ReplacesUserTables_AndOverwritesOnlyExistingSettings()
        {
            using var oldDb = new TempDb();
            using var newDb = new TempDb();
            using (var ctx = oldDb.Open())
            {
                ctx.MatchInfoModels.Add(new MatchInfoModel { SN = 1, Designation = "M8" });
                ctx.HoleColorModels.Add(new HoleColorModel { SN = 7, PinColorHex = "#00FF00" });
                ctx.MyConfigModels.AddRange(new MyConfigModel { PropName = "Lang", PropValue = "en" },
                    new MyConfigModel { PropName = "Retired", PropValue = "x" });
                ctx.SaveChanges();
            }
            using (var ctx = newDb.Open())
            {
                ctx.MatchInfoModels.Add(new MatchInfoModel { SN = 1, Designation = "M6" });
                ctx.MyConfigModels.AddRange(new MyConfigModel { PropName = "Lang", PropValue = "zh" },
                    new MyConfigModel { PropName = "NewSetting", PropValue = "1" });
                ctx.SaveChanges();
            }

            var result = new DatabaseImportService().ImportFromOldDatabase(oldDb.Path, newDb.Path);

            Assert.True(result.IsSuccess, result.Message);
            using var check = newDb.Open();
            // The new file's M6 row with the same SN is gone, so the table is replaced rather than
            // merged.
            Assert.Equal("M8", check.MatchInfoModels.Single().Designation);
            Assert.Equal(7, check.HoleColorModels.Single().SN);
            // Lang takes the old value, Retired is dropped and NewSetting is kept.
            Assert.Equal(new[] { "Lang=en", "NewSetting=1" },
                check.MyConfigModels.OrderBy(c => c.PropName).Select(c => c.PropName + "=" + c.PropValue));
        }

        /// <summary>An old file without the template table is skipped silently; any other unreadable table is reported and skipped.</summary>
        [Fact]
        public void Import_SkipsMissingTables_AndImportsTheRest()
        {
            using var oldDb = new TempDb();
            using var newDb = new TempDb();
            using (var ctx = oldDb.Open())
            {
                // Raw SQL removes just these two tables and leaves the rest of the schema in
                // place.
                ctx.Database.ExecuteSqlRaw("DROP TABLE HoleDimensionTemplateModels");
                ctx.Database.ExecuteSqlRaw("DROP TABLE BomItemModels");
                ctx.MatchInfoModels.Add(new MatchInfoModel { Designation = "M8" });
                ctx.SaveChanges();
            }
            using (var ctx = newDb.Open())
            {
                // These rows in the new file show that a table missing from the old file leaves
                // its rows in the new file untouched.
                ctx.HoleDimensionTemplateModels.Add(new HoleDimensionTemplateModel { Designation = "T1" });
                ctx.BomItemModels.Add(new BomItemModel { ExtractItemName = "数量" });
                ctx.SaveChanges();
            }

            var result = new DatabaseImportService().ImportFromOldDatabase(oldDb.Path, newDb.Path);

            // The result is a failure because of the reported table, even though the other tables
            // were imported.
            Assert.False(result.IsSuccess);
            Assert.Contains("BomItemModel", result.Message);
            Assert.DoesNotContain("HoleDimensionTemplate", result.Message);
            using var check = newDb.Open();
            Assert.Equal("M8", check.MatchInfoModels.Single().Designation);
            Assert.Equal("T1", check.HoleDimensionTemplateModels.Single().Designation);
            Assert.Equal("数量", check.BomItemModels.Single().ExtractItemName);
        }
    }
}
