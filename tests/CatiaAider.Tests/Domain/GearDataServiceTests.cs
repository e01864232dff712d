/*
 * Builds a small gear database at the fixed path GearDataService reads, then checks the service's
 * lookups against known rows. It also checks loading: a missing file throws FileNotFoundException,
 * a missing table throws SqliteException, and a later call tries the load again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CatiaAider.Domain.Services;
using Microsoft.Data.Sqlite;
using Xunit;

namespace CatiaAider.Tests.Domain
{
    /// <summary>Both tests write EX/GearLib/gear.db under the test folder, so they stay in this one class.</summary>
    public class GearDataServiceTests
    {
        /// <summary>
        /// Each name gets an empty one-column table. The second test leaves out W3_fx, and loading
        /// then throws.
        /// </summary>
        static readonly string[] MatrixTables =
        {
            "J_0_Ess_i", "J_0_Ts", "J_1_Fp", "J_1_Fr", "J_2_fc", "J_2_fzk_M_big", "J_2_fzk_M_small",
            "JF_1_Fic", "JF_1_Fvj", "JF_2_fam20", "JF_2_fam45", "JF_2_fam999", "JF_2_fzzc", "JF_2_iEc", "JF_3_fa",
            "W1_F2i", "W1_Fp", "W1_Fr", "W2_Ts1", "W2_Ts2", "W2_ff1", "W2_fh", "W2_fhL", "W2_fpt", "W2_fpx",
            "W2_fpxL", "W2_fr", "W3_fE", "W3_fa", "W3_ff2", "W3_fx", "Wx_Ess1_deta", "indexT", "J_0_Ess", "平键", "薄型平键", "半圆键",
        };

        static readonly string DbFile = Path.Combine(AppContext.BaseDirectory, "EX", "GearLib", "gear.db");

        static void WriteGearDb(string leaveOut = null)
        {
            // Pooled connections can keep the file open, so the pools are cleared before the file
            // is deleted.
            SqliteConnection.ClearAllPools();
            Directory.CreateDirectory(Path.GetDirectoryName(DbFile));
            File.Delete(DbFile);
            using var con = new SqliteConnection("Data Source=" + DbFile);
            con.Open();
            Exec(con, "CREATE TABLE Material (材料名称 TEXT, 硬度 TEXT)");
            // The material name is stored padded and in lower case, and the lookup with "Q235 "
            // still finds it.
            Exec(con, "INSERT INTO Material VALUES (@p0, @p1), (@p2, @p3)", " q235 ", "HB120", "45", "HB229");
            Exec(con, "CREATE TABLE T (Z1 REAL, Z2 INTEGER, Tag INTEGER, x1 REAL)");
            Exec(con, "INSERT INTO T VALUES (@p0, @p1, @p2, @p3)", 20.0, 40, 1, 0.3);
            Exec(con, "CREATE TABLE Wx_jnmin (W INTEGER, a TEXT)");
            // The cell for W 200 is empty, so lookups above 200 fall back to the row for W 100.
            Exec(con, "INSERT INTO Wx_jnmin VALUES (@p0, @p1), (@p2, @p3), (@p4, @p5)", 50, "0.1", 100, "0.2", 200, "");
            Exec(con, "CREATE TABLE J_2_fpt (ID INTEGER, mn REAL, d REAL, \"5\" TEXT, \"6\" TEXT)");
            // Three rows share mn 2 at d 50, 125 and 280. Column "6" holds "-" in the d 125 row,
            // and the values list binds @p0 to mn in all three rows.
            Exec(con, "INSERT INTO J_2_fpt VALUES (1, @p0, @p1, @p2, @p3), (2, @p0, @p4, @p5, @p6), (3, @p0, @p7, @p8, @p9)",
                2, 50, "4", "6", 125, "5", "-", 280, "7", "9");
            foreach (var name in MatrixTables)
            {
                if (name != leaveOut)
                {
                    Exec(con, $"CREATE TABLE \"{name}\" (ID INTEGER)");
                }
            }
        }

        static void Exec(SqliteConnection con, string sql, params object[] values)
        {
            using var cmd = con.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                // Parameters are named by position, @p0, @p1 and so on, to match the placeholders
                // in the SQL.
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            cmd.ExecuteNonQuery();
        }

        [Fact]
        public void Lookups_ReadTheGearTables()
        {
            WriteGearDb();
            var gear = GearDataService.Instance;

            Assert.Equal("HB120", gear.GetMaterials("Q235 ")[0]["硬度"]);
            Assert.Equal(0.3, gear.GetModification(20, 40)["x1"]);
            // The row found for (20, 40) has Tag 1, so asking for tag 2 returns null.
            Assert.Null(gear.GetModification(20, 40, tag: 2));
            Assert.Equal(3, gear.KeywayTables.Count);

            // d is snapped to the smallest table value at or above it, else to the largest.
            Assert.Equal(5, gear.QueryTolerance("J_2_fpt", new Dictionary<string, double> { ["mn"] = 2, ["d"] = 100 }, 5));
            // A d of 100 snaps up to the 125 row, which gives 5 in column "5". A d of 300 is above
            // every row, so it takes the 280 row, which gives 7.
            Assert.Equal(7, gear.QueryTolerance("J_2_fpt", new Dictionary<string, double> { ["mn"] = 2, ["d"] = 300 }, 5));
            // Three cases return null: column "6" at d 100 reaches the "-" cell, column 8 does not
            // exist in the table, and the table "None" does not exist.
            Assert.Null(gear.QueryTolerance("J_2_fpt", new Dictionary<string, double> { ["d"] = 100 }, 6));
            Assert.Null(gear.QueryTolerance("J_2_fpt", new Dictionary<string, double> { ["d"] = 100 }, 8));
            Assert.Null(gear.QueryTolerance("None", new Dictionary<string, double>(), 5));

            // Largest W not above the distance whose cell holds a number.
            Assert.Equal(0.2, gear.QueryJnmin(150, "a"));
            Assert.Equal(0.2, gear.QueryJnmin(250, "a"));
            Assert.Null(gear.QueryJnmin(40, "a"));
        }

        [Fact]
        public void Load_FailsOnMissingFileOrTable_AndRetriesNextCall()
        {
            // A new instance rather than Instance, so no earlier load affects this test.
            var gear = new GearDataService();
            SqliteConnection.ClearAllPools();
            File.Delete(DbFile);
            Assert.Throws<FileNotFoundException>(() => gear.EnsureLoaded());

            WriteGearDb(leaveOut: "W3_fx");
            // Reading Materials starts the load, which fails here on the missing table.
            Assert.Throws<SqliteException>(() => gear.Materials);

            WriteGearDb();
            // After two failed loads the third one succeeds, so a failure is not kept.
            Assert.Equal(2, gear.Materials.Count);
        }
    }
}
