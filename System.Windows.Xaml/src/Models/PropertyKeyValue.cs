/*
 * Mutable pair of key and value strings; the parameterless constructor leaves both null for
 * callers that assign them later.
 */
namespace System.Windows.Xaml.Models
{
    public class PropertyKeyValue
    {
        public PropertyKeyValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
        public PropertyKeyValue() { }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
