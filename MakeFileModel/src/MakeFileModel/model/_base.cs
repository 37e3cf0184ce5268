/*
 * Holds a request's id, version, method and params; each new instance gets its id from
 * Generate.NumID.
 */
using Galvitor.Model;
using Galvitor.Utils;

namespace MakeFileModel
{
    internal class _base : ModelBase
    {
        public string id { get; set; } = Generate.NumID();
        public string versions { get; set; } = "1.0";
        public string method { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword params serve as the property name.
        /// </summary>
        public object @params { get;set; }

    }
}
