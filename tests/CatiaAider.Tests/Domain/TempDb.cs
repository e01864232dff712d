/*
 * Each instance names its own database file, and Open returns a new context on that file, with the
 * tables created unless asked not to.
 */
using System;
using System.IO;
using AutoMapper;
using CatiaAider.Domain.Context;
using CatiaAider.Domain.Extensions;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace CatiaAider.Tests.Domain
{
    /// <summary>A temporary SQLite file, with the schema the program creates on a new database.</summary>
    sealed class TempDb : IDisposable
    {
        /// <summary>
        /// A GUID name in the temp folder keeps each instance's file separate.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".db");

        public static readonly IMapper Mapper =
            new MapperConfiguration(c => c.AddProfile<AutoMapperProfile>()).CreateMapper();

        public CatiaAiderDataContext Open(bool createSchema = true)
        {
            var context = new CatiaAiderDataContext(new DbContextOptionsBuilder<CatiaAiderDataContext>()
                .UseSqlite("Data Source=" + Path).Options);
            if (createSchema)
            {
                // Passing createSchema false leaves a file with no tables, so writes through the
                // context fail.
                context.Database.EnsureCreated();
            }
            return context;
        }

        public void Dispose()
        {
            // The pools are cleared first so no pooled connection still holds the file when it is
            // deleted.
            SqliteConnection.ClearAllPools();
            File.Delete(Path);
        }
    }
}
