using System;
using System.IO;

namespace CatiaAider.Domain.Constant
{
    public static class Constants
    {
        /// <summary>
        /// The local SQLite file beside the program. A new file gets its tables from
        /// CatiaAiderDataContext.Database.EnsureCreated().
        /// </summary>
        public static readonly string DB_CONNECTION = "Data Source=" + Path.Combine(AppContext.BaseDirectory, "CatiaAider.db");
    }
}
