/*
 * Stores two small models in SQLite tables, using reflection so that each table is named after its
 * type and each column after one of its properties. Every public call opens and closes its own
 * connection. The getters create the table first, so reading before anything is saved gives an
 * empty list, or null for a window size. Window sizes keep one row per name, while part rows are
 * only ever appended.
 */
using CatiaAider.Domain.Constant;
using CatiaAider.Shared.XMLModel;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CatiaAider.Shared.XMLModel
{
    /// <summary>A part number and the property template applied to it, with the template's colour.</summary>
    public class PartsPropertiesXMLModel
    {
        public string PartNumber { get; set; }

        public string PropertyTemplateName { get; set; }

        public string Color { get; set; }
    }

    /// <summary>The last size of a view, by the name of its view model.</summary>
    public class WindowSizeModel
    {
        public string Name { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }
    }
}

namespace CatiaAider.Modules.ToExcelModule.Services
{
    /// <summary>
    /// Small tables in the program's SQLite file, one per model type, named after it, one column per property.
    /// </summary>
    public static class MySqliteHelper
    {
        public static string ConnectionString { get; set; } = Constants.DB_CONNECTION;

        /// <summary>
        /// Columns get no declared type, so SQLite keeps each value as it was bound. IF NOT EXISTS
        /// makes repeat calls harmless, but it adds no columns for properties that a table made
        /// earlier lacks.
        /// </summary>
        public static void CreateDataSetable<T>() =>
            Execute($"CREATE TABLE IF NOT EXISTS {typeof(T).Name} ({string.Join(", ", typeof(T).GetProperties().Select(p => p.Name))})");

        public static void DeleteDataSetable<T>() => Execute($"DELETE FROM {typeof(T).Name}");

        public static void InsertPartsPropertiesXMLModels(IEnumerable<PartsPropertiesXMLModel> models)
        {
            // Each model is its own INSERT with no transaction, and rows already holding the same
            // part number are kept.
            foreach (var model in models) Insert(model);
        }

        public static List<PartsPropertiesXMLModel> GetPartsPropertiesXMLModels()
        {
            CreateDataSetable<PartsPropertiesXMLModel>();
            return Read<PartsPropertiesXMLModel>();
        }

        /// <summary>The size stored for the name, or null.</summary>
        public static WindowSizeModel GetWindowSizeModel(string name)
        {
            CreateDataSetable<WindowSizeModel>();
            // The whole table is read and filtered in memory, so when rows share a name, the first
            // one returned wins.
            return Read<WindowSizeModel>().FirstOrDefault(w => w.Name == name);
        }

        public static void SaveWindowSizeModel(WindowSizeModel model)
        {
            CreateDataSetable<WindowSizeModel>();
            // Deleting before inserting keeps at most one row per name.
            Execute("DELETE FROM WindowSizeModel WHERE Name = @Name", ("@Name", model.Name));
            Insert(model);
        }

        private static void Insert<T>(T model)
        {
            var properties = typeof(T).GetProperties();
            // Only values travel as parameters: WindowSizeModel yields INSERT INTO WindowSizeModel
            // (Name, Height, Width) VALUES (@Name, @Height, @Width).
            Execute($"INSERT INTO {typeof(T).Name} ({string.Join(", ", properties.Select(p => p.Name))}) " +
                    $"VALUES ({string.Join(", ", properties.Select(p => "@" + p.Name))})",
                properties.Select(p => ("@" + p.Name, p.GetValue(model))).ToArray());
        }

        private static List<T> Read<T>() where T : new()
        {
            using var connection = new SqliteConnection(ConnectionString);
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = $"SELECT * FROM {typeof(T).Name}";
            using var reader = command.ExecuteReader();
            var list = new List<T>();
            while (reader.Read())
            {
                var item = new T();
                // A NULL column leaves the property at its default. Other values go through
                // Convert.ChangeType, so a stored REAL height becomes a double.
                foreach (var property in typeof(T).GetProperties())
                    if (reader[property.Name] is { } value and not DBNull)
                        property.SetValue(item, Convert.ChangeType(value, property.PropertyType));
                list.Add(item);
            }
            return list;
        }

        private static void Execute(string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = new SqliteConnection(ConnectionString);
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            // A null property value is bound as SQL NULL.
            foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            command.ExecuteNonQuery();
        }
    }
}
