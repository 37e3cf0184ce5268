/*
 * Holds a string key/value pair as two settable properties.
 */
namespace Galvitor.Tool.Ota
{
    class dict
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
