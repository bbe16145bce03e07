using System;
using System.Configuration;

namespace DbConnect
{
    /// <summary>
    /// 数据库连接字符串
    /// </summary>
    public class DbConnectString
    {
        /// <summary>
        /// 连接字符串，取自应用程序配置appSettings中的connectionString项，调用者也可以直接设置
        /// </summary>
        public static string connectionString = ConfigurationManager.AppSettings["connectionString"];
    }
}
