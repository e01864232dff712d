/*
 * Runs the domain services on a new SQLite file from TempDb, with the mapper that TempDb shares.
 * Every call returns a response with IsSuccess, Message and Body, and failures come back as
 * responses rather than exceptions. The tests trace add, update, read and remove round trips,
 * lookups by name, how update merges dto members, and errors that are also reported through
 * DomainLog.OnError.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Dtos;
using CatiaAider.Domain.Service;
using CatiaAider.Shared;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace CatiaAider.Tests.Domain
{
    public class DataServiceTests
    {
        [Fact]
        public async Task PropertyService_AddUpdateReadRemove_OnNewDatabase()
        {
            using var db = new TempDb();
            var service = new PropertyModelService(db.Open(), TempDb.Mapper);
            var dto = new PropertyModelDto { Name = "螺栓" };
            dto.Properties["材料"] = "45";

            Assert.True((await service.AddAsync(dto)).IsSuccess);
            // AddAsync writes the new key back into the dto, so the calls after it find the row by
            // dto.SN.
            Assert.True(dto.SN > 0);

            dto.Properties["材料"] = "Q235";
            dto.Series = "标准件";
            Assert.True((await service.UpdateAsync(dto)).IsSuccess);

            var read = (PropertyModelDto)(await service.GetSingleAsync(dto.SN)).Body;
            Assert.Equal("Q235", read.Properties["材料"]);
            Assert.Equal("标准件", read.Series);
            var byName = (PropertyModel)(await service.GetSingleAsync("螺栓")).Body;
            Assert.Equal(dto.SN, byName.SN);

            Assert.True((await service.RemoveAsync(dto.SN)).IsSuccess);
            // Once the last row is removed, GetAllAsync returns an empty list as its Body.
            Assert.Empty((List<PropertyModelDto>)(await service.GetAllAsync()).Body);
        }

        [Fact]
        public async Task MyConfigService_FindsSettingByPropName()
        {
            using var db = new TempDb();
            var service = new MyConfigModelService(db.Open(), TempDb.Mapper);
            await service.AddMultiAsync(new[]
            {
                new MyConfigModelDto { PropName = "Lang", PropValue = "zh" },
                new MyConfigModelDto { PropName = "Theme", PropValue = "dark" },
            });

            Assert.Equal("dark", ((MyConfigModelDto)(await service.GetSingleAsync("Theme")).Body).PropValue);
            var missing = await service.GetSingleAsync("None");
            Assert.False(missing.IsSuccess);
            // A name with no row gives IsSuccess false and this message.
            Assert.Equal("未找到数据", missing.Message);
        }

        /// <summary>Update copies dto members by name: bools become "True"/"False" text, unchanged rows still succeed.</summary>
        [Fact]
        public async Task Update_MergesByName_BoolsStoredAsText()
        {
            using var db = new TempDb();
            var ctx = db.Open();
            var service = new BomItemModelService(ctx, TempDb.Mapper);
            var dto = new BomItemModelDto { ExtractItemName = "数量", IsSelected = true };
            await service.AddAsync(dto);

            dto.IsSelected = false;
            // A null member is copied too, so the stored name is cleared rather than left as
            // before.
            dto.ExtractItemName = null;
            Assert.True((await service.UpdateAsync(dto)).IsSuccess);
            // The same update sent again changes nothing, and it is still reported as a success.
            Assert.True((await service.UpdateAsync(dto)).IsSuccess);

            var row = ctx.BomItemModels.AsNoTracking().Single();
            Assert.Equal("False", row.IsSelected);
            Assert.Null(row.ExtractItemName);
            // Reading through the service turns the stored "False" text back into a bool.
            Assert.False(((BomItemModelDto)(await service.GetSingleAsync(dto.SN)).Body).IsSelected);
        }

        [Fact]
        public async Task Failures_ReturnResponses_AndLogThroughDomainLog()
        {
            using var db = new TempDb();
            var service = new BomItemModelService(db.Open(), TempDb.Mapper);
            Assert.Equal("未找到数据", (await service.RemoveAsync(99)).Message);
            Assert.Contains("SN=99", (await service.UpdateAsync(new BomItemModelDto { SN = 99 })).Message);
            // An empty batch writes no rows, and that is reported as a failure with this message.
            Assert.Equal("添加数据时，更新条数为0", (await service.AddMultiAsync(new BomItemModelDto[0])).Message);

            // Adding the same row twice fails on its SN, and the failed insert is not tried again by the next save.
            var dto = new BomItemModelDto { ExtractItemName = "数量" };
            await service.AddAsync(dto);
            // The dto already holds the SN from the first add, so inserting it again fails.
            Assert.False((await service.AddAsync(dto)).IsSuccess);
            // The next add succeeds, so the failed insert does not stay pending in the context.
            Assert.True((await service.AddAsync(new BomItemModelDto { ExtractItemName = "名称" })).IsSuccess);

            using var empty = new TempDb();
            var sources = new List<string>();
            // OnError is static, so it is set back to null in finally to keep later tests from
            // writing into this list.
            DomainLog.OnError = (source, ex) => { lock (sources) sources.Add(source); };
            try
            {
                // With no schema the file has no tables, and the insert fails.
                var failed = await new BomItemModelService(empty.Open(createSchema: false), TempDb.Mapper)
                    .AddAsync(new BomItemModelDto());
                Assert.False(failed.IsSuccess);
                Assert.NotNull(failed.StackTrace);
                // The logged source names both the method and the entity type.
                Assert.Contains("BaseService.AddAsync<BomItemModel>", sources);
            }
            finally
            {
                DomainLog.OnError = null;
            }
        }
    }
}
