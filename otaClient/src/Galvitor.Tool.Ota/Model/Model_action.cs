/*
 * Immutable request shapes. Model_action carries an id, a method name and an untyped params
 * object; one_condition names a method, table, field list and condition for a single-table query.
 */
namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 请求: {id, method, params}
    /// </summary>
    public class Model_action
    {
        public Model_action(string id, string method, object @params)
        {
            this.id = id;
            this.method = method;
            // The @ only escapes the keyword; the property itself is named params.
            this.@params = @params;
        }

        public string id { get; }
        public string method { get; }
        public object @params { get; }
    }

    /// <summary>
    /// 单表查询条件
    /// </summary>
    public class one_condition
    {
        public one_condition(string Methods_Name, string TableName, string Fields, string Condition)
        {
            this.Methods_Name = Methods_Name;
            this.TableName = TableName;
            this.Fields = Fields;
            this.Condition = Condition;
        }

        public string Methods_Name { get; }
        public string TableName { get; }
        public string Fields { get; }
        public string Condition { get; }
    }
}
