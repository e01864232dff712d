/*
 * Loads the gear lookup tables from a read-only SQLite database once per instance and answers
 * lookups from memory. Instance and EnsureLoaded both use double-checked locking. Every data
 * property and query calls EnsureLoaded first, so the first access reads all tables and later
 * accesses reuse the in-memory lists. Plain tables become lists of rows keyed by column name,
 * ignoring case. The tolerance tables also record which columns are lookup keys and which are
 * numeric grade columns. The queries scan these rows and convert cells with the numeric helpers at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace CatiaAider.Domain.Services
{
    public class GearDataService
    {
        private static GearDataService _instance;
        private static readonly object InstanceLock = new object();
        /// <summary>
        /// Guards the one-time load. _loaded is set only after every table has been read, so a load
        /// that throws (missing file, missing table) leaves it false, and the next access tries
        /// again.
        /// </summary>
        private readonly object _loadLock = new object();
        private bool _loaded;

        /// <summary>
        /// Each collection starts empty, so none is null before loading. EnsureLoaded replaces the
        /// lists and fills the two dictionaries in place.
        /// </summary>
        private List<Dictionary<string, object>> _materials = new List<Dictionary<string, object>>();
        private List<Dictionary<string, object>> _modificationTable = new List<Dictionary<string, object>>();
        /// <summary>
        /// Keyed by table name. Each entry holds the rows, the key column names and the grade
        /// column names found by ReadMatrixTable.
        /// </summary>
        private Dictionary<string, (List<Dictionary<string, object>> Records, List<string> KeyCols, List<string> GradeCols)> _toleranceTables = new Dictionary<string, (List<Dictionary<string, object>>, List<string>, List<string>)>();
        private List<Dictionary<string, object>> _jnminTable = new List<Dictionary<string, object>>();
        /// <summary>
        /// Keyed by key type, holding the three tables named in EnsureLoaded.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, object>>> _keywayTables = new Dictionary<string, List<Dictionary<string, object>>>();
        private List<Dictionary<string, object>> _indexTPreset = new List<Dictionary<string, object>>();
        private List<Dictionary<string, object>> _j0EssTable = new List<Dictionary<string, object>>();

        /// <summary>
        /// Created on first read. The second null check inside the lock stops two threads that both
        /// saw null from creating two instances.
        /// </summary>
        public static GearDataService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (InstanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new GearDataService();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so a caller that edits it changes what later queries
        /// see. The same holds for the properties below.
        /// </summary>
        public List<Dictionary<string, object>> Materials
        {
            get
            {
                EnsureLoaded();
                return _materials;
            }
            private set { _materials = value; }
        }

        public List<Dictionary<string, object>> ModificationTable
        {
            get
            {
                EnsureLoaded();
                return _modificationTable;
            }
        }

        public Dictionary<string, (List<Dictionary<string, object>> Records, List<string> KeyCols, List<string> GradeCols)> ToleranceTables
        {
            get
            {
                EnsureLoaded();
                return _toleranceTables;
            }
            private set { _toleranceTables = value; }
        }

        public List<Dictionary<string, object>> JnminTable
        {
            get
            {
                EnsureLoaded();
                return _jnminTable;
            }
            private set { _jnminTable = value; }
        }

        public Dictionary<string, List<Dictionary<string, object>>> KeywayTables
        {
            get
            {
                EnsureLoaded();
                return _keywayTables;
            }
            private set { _keywayTables = value; }
        }

        public List<Dictionary<string, object>> IndexTPreset
        {
            get
            {
                EnsureLoaded();
                return _indexTPreset;
            }
            private set { _indexTPreset = value; }
        }

        public List<Dictionary<string, object>> J0EssTable
        {
            get
            {
                EnsureLoaded();
                return _j0EssTable;
            }
            private set { _j0EssTable = value; }
        }

        /// <summary>
        /// The unlocked check keeps later calls cheap. The check inside the lock stops a thread
        /// that waited on the lock from reading the database again after another thread finished.
        /// </summary>
        public void EnsureLoaded()
        {
            if (_loaded)
            {
                return;
            }

            lock (_loadLock)
            {
                if (_loaded)
                {
                    return;
                }

                // The database is looked up beside the application binaries in EX/GearLib, not in
                // the working directory.
                string dbPath = Path.Combine(AppContext.BaseDirectory, "EX", "GearLib", "gear.db");
                if (!File.Exists(dbPath))
                {
                    throw new FileNotFoundException("齿轮查表数据库缺失（EX\\GearLib\\gear.db）：" + dbPath, dbPath);
                }

                // Opened read-only. The connection is disposed when the lock block ends, since all
                // rows are copied into memory by then.
                using var con = new SqliteConnection("Data Source=" + dbPath + ";Mode=ReadOnly");
                con.Open();

                // A table that does not exist makes the query throw, which stops the load before
                // _loaded is set.
                _materials = ReadTable(con, "Material");
                _modificationTable = ReadTable(con, "T");
                _jnminTable = ReadTable(con, "Wx_jnmin");
                _indexTPreset = ReadTable(con, "indexT");
                _j0EssTable = ReadTable(con, "J_0_Ess");

                _keywayTables["平键"] = ReadTable(con, "平键");
                _keywayTables["薄型平键"] = ReadTable(con, "薄型平键");
                _keywayTables["半圆键"] = ReadTable(con, "半圆键");

                // Cleared so that after a retried load only the names listed below remain.
                _toleranceTables.Clear();
                string[] toleranceTableNames = new string[]
                {
                    "J_0_Ess_i", "J_0_Ts",
                    "J_1_Fp", "J_1_Fr",
                    "J_2_fc", "J_2_fpt", "J_2_fzk_M_big", "J_2_fzk_M_small",
                    "JF_1_Fic", "JF_1_Fvj",
                    "JF_2_fam20", "JF_2_fam45", "JF_2_fam999", "JF_2_fzzc", "JF_2_iEc",
                    "JF_3_fa",
                    "W1_F2i", "W1_Fp", "W1_Fr",
                    "W2_Ts1", "W2_Ts2", "W2_ff1", "W2_fh", "W2_fhL", "W2_fpt", "W2_fpx", "W2_fpxL", "W2_fr",
                    "W3_fE", "W3_fa", "W3_ff2", "W3_fx",
                    "Wx_Ess1_deta"
                };
                foreach (string name in toleranceTableNames)
                {
                    _toleranceTables[name] = ReadMatrixTable(con, name);
                }

                _loaded = true;
            }
        }

        /// <summary>
        /// Compares the 材料名称 column with the trimmed name, ignoring case, and returns a new,
        /// possibly empty list. A null name becomes empty and then matches only rows whose name
        /// trims to empty; rows whose name cell is null or not text never match.
        /// </summary>
        public List<Dictionary<string, object>> GetMaterials(string name)
        {
            EnsureLoaded();
            name = name?.Trim() ?? string.Empty;
            return Materials.FindAll(m =>
            {
                if (!m.TryGetValue("材料名称", out object n))
                {
                    return false;
                }
                return string.Equals((n as string)?.Trim(), name, StringComparison.OrdinalIgnoreCase);
            });
        }

        /// <summary>
        /// Returns the first row, in database order, whose Z1, Z2 and Tag cells all equal the
        /// arguments, or null. The row itself is returned, not a copy.
        /// </summary>
        public Dictionary<string, object> GetModification(int z1, int z2, int tag = 1)
        {
            EnsureLoaded();
            foreach (Dictionary<string, object> m in ModificationTable)
            {
                if (MatchLong(m, "Z1", z1) && MatchLong(m, "Z2", z2) && MatchLong(m, "Tag", tag))
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>
        /// Works in two passes. First it snaps each requested key to a value that exists in its
        /// column. Then it returns the grade cell of the first row whose key columns equal all the
        /// snapped values. It returns null for an unknown table, a missing grade column, a
        /// combination no row holds, or an empty cell. With an empty keys dictionary, the first
        /// row's cell is returned.
        /// </summary>
        public double? QueryTolerance(string tableName, Dictionary<string, double> keys, int grade)
        {
            EnsureLoaded();
            if (!ToleranceTables.TryGetValue(tableName, out (List<Dictionary<string, object>> Records, List<string> KeyCols, List<string> GradeCols) table))
            {
                return null;
            }

            // Grade columns are those whose names parse as integers, so grade 6 looks for a column
            // named "6".
            string gradeCol = grade.ToString(CultureInfo.InvariantCulture);
            if (!table.GradeCols.Contains(gradeCol, StringComparer.OrdinalIgnoreCase))
            {
                return null;
            }

            Dictionary<string, double> coord = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, double> kv in keys)
            {
                double? best = null;
                double maxVal = double.NegativeInfinity;
                foreach (Dictionary<string, object> rec in table.Records)
                {
                    if (!rec.TryGetValue(kv.Key, out object v) || v == null)
                    {
                        continue;
                    }
                    if (!TryToDouble(v, out double d))
                    {
                        continue;
                    }
                    if (d > maxVal)
                    {
                        maxVal = d;
                    }
                    // Keeps the smallest column value that is at least the request. With column
                    // values 20, 50 and 125, a request of 30 picks 50, and a request of 10 picks
                    // 20.
                    if (d >= kv.Value && (!best.HasValue || d < best.Value))
                    {
                        best = d;
                    }
                }
                // A request above every value falls back to the largest value, so 200 picks 125. A
                // column with no numeric cells leaves -Infinity, which no row equals, so the query
                // returns null.
                coord[kv.Key] = best ?? maxVal;
            }

            foreach (Dictionary<string, object> rec in table.Records)
            {
                bool match = true;
                foreach (KeyValuePair<string, double> kv in coord)
                {
                    if (!rec.TryGetValue(kv.Key, out object v) || v == null)
                    {
                        match = false;
                        break;
                    }
                    // Exact double equality works because each snapped value was converted from
                    // these same cells by the same conversion.
                    if (!TryToDouble(v, out double d) || d != kv.Value)
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    // A missing, empty or "-" grade cell gives null.
                    return ToDoubleOrNull(rec.TryGetValue(gradeCol, out object gv) ? gv : null);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the code column of the row with the largest W not above centerDistance, skipping
        /// rows whose code cell holds no number. With W values 50, 100 and 200 and a centerDistance
        /// of 150, the row with W 100 wins. It returns null when every W is larger or the column is
        /// absent. When two rows have the same W, the first one is kept.
        /// </summary>
        public double? QueryJnmin(double centerDistance, string code)
        {
            EnsureLoaded();
            double? result = null;
            double maxW = double.NegativeInfinity;
            foreach (Dictionary<string, object> rec in JnminTable)
            {
                if (!rec.TryGetValue("W", out object wv) || !TryToDouble(wv, out double w))
                {
                    continue;
                }
                if (w > centerDistance)
                {
                    continue;
                }
                double? c = ToDoubleOrNull(rec.TryGetValue(code, out object cv) ? cv : null);
                if (!c.HasValue)
                {
                    continue;
                }
                if (w > maxW)
                {
                    maxW = w;
                    result = c;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies every row into a dictionary keyed by column name, ignoring case, with DBNull
        /// turned into null so that callers test only for null. Table names come from the fixed
        /// names in EnsureLoaded and are quoted as SQL identifiers.
        /// </summary>
        private static List<Dictionary<string, object>> ReadTable(SqliteConnection con, string tableName)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM \"" + tableName + "\"";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object v = reader.GetValue(i);
                            row[reader.GetName(i)] = v is DBNull ? null : v;
                        }
                        list.Add(row);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sorts the columns before reading rows. ID and 编号 are skipped, names that parse as
        /// integers become grade columns, and the rest become key columns. Columns ID, d, m, 5, 6
        /// give keys d and m and grades 5 and 6. Rows still keep every column, ID included.
        /// </summary>
        private static (List<Dictionary<string, object>> Records, List<string> KeyCols, List<string> GradeCols) ReadMatrixTable(SqliteConnection con, string tableName)
        {
            var keyCols = new List<string>();
            var gradeCols = new List<string>();
            var records = new List<Dictionary<string, object>>();
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM \"" + tableName + "\"";
                using (var reader = cmd.ExecuteReader())
                {
                    var names = new List<string>();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string n = reader.GetName(i);
                        names.Add(n);
                        if (n == "ID" || n == "编号")
                        {
                            continue;
                        }
                        if (int.TryParse(n, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                        {
                            gradeCols.Add(n);
                        }
                        else
                        {
                            keyCols.Add(n);
                        }
                    }
                    while (reader.Read())
                    {
                        var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object v = reader.GetValue(i);
                            row[names[i]] = v is DBNull ? null : v;
                        }
                        records.Add(row);
                    }
                }
            }
            return (records, keyCols, gradeCols);
        }

        /// <summary>
        /// SQLite cells arrive as long, double or string. Text is trimmed, and empty text or "-"
        /// counts as no number. Parsing uses the invariant culture, so "1.5" reads the same under
        /// any system locale. Any other type gives false.
        /// </summary>
        private static bool TryToDouble(object value, out double result)
        {
            result = 0;
            if (value is double d)
            {
                result = d;
                return true;
            }
            if (value is long l)
            {
                result = l;
                return true;
            }
            if (value is int i)
            {
                result = i;
                return true;
            }
            if (value is string s)
            {
                s = s.Trim();
                if (s.Length == 0 || s == "-")
                {
                    return false;
                }
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
            }
            return false;
        }

        /// <summary>
        /// Follows the same rules as TryToDouble, but returns null where TryToDouble would return
        /// false, for result cells where no value means no answer.
        /// </summary>
        private static double? ToDoubleOrNull(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is double d)
            {
                return d;
            }
            if (value is long l)
            {
                return l;
            }
            if (value is int i)
            {
                return i;
            }
            if (value is string s)
            {
                s = s.Trim();
                if (s.Length == 0 || s == "-")
                {
                    return null;
                }
                if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double r))
                {
                    return null;
                }
                return r;
            }
            return null;
        }

        /// <summary>
        /// Compares a cell with an integer whatever its stored type. A double matches only when
        /// exactly equal, so 20.0 matches 20. Text must parse as a whole integer, so "20.0" fails.
        /// Null or missing cells never match.
        /// </summary>
        private static bool MatchLong(Dictionary<string, object> row, string col, long expected)
        {
            if (!row.TryGetValue(col, out object v) || v == null)
            {
                return false;
            }
            if (v is long l)
            {
                return l == expected;
            }
            if (v is double dbl)
            {
                return dbl == expected;
            }
            if (v is string s && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long parsed))
            {
                return parsed == expected;
            }
            return false;
        }
    }
}
