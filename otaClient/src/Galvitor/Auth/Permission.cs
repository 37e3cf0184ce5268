namespace Galvitor.Auth
{
    /// <summary>
    /// 用户权限
    /// </summary>
    public class Permission
    {
        /// <summary>
        /// 角色
        /// </summary>
        public string rname { get; set; }
    }
}
