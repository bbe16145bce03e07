using System;
using System.Data;
using System.Data.OracleClient;

namespace DbConnect
{
    /// <summary>
    /// 数据库操作的核心类，一个对象使用一个连接
    /// </summary>
    public class DbCore
    {
        /// <summary>
        /// 数据库连接
        /// </summary>
        private OracleConnection _connection;

        /// <summary>
        /// 根据连接字符串创建连接
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        public DbCore(string connectionString)
        {
            _connection = new OracleConnection(connectionString);
        }
        /// <summary>
        /// 取得该连接上的SQL命令
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <returns>SQL命令</returns>
        public OracleCommand GetSqlStringCommand(string strSql)
        {
            return new OracleCommand(strSql, _connection);
        }
        /// <summary>
        /// 向命令中添加输入参数
        /// </summary>
        /// <param name="command">SQL命令</param>
        /// <param name="strName">参数名</param>
        /// <param name="oracleType">参数的Oracle类型</param>
        /// <param name="objValue">参数的值</param>
        public void AddInParameter(OracleCommand command, string strName, OracleType oracleType, object objValue)
        {
            OracleParameter parameter = new OracleParameter(strName, oracleType);
            parameter.Value = objValue;
            command.Parameters.Add(parameter);
        }
        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            _connection.Open();
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            _connection.Close();
        }
        /// <summary>
        /// 执行读取
        /// </summary>
        /// <param name="command">SQL命令</param>
        /// <returns>读取器</returns>
        public OracleDataReader ExecuteReader(OracleCommand command)
        {
            return command.ExecuteReader();
        }
        /// <summary>
        /// 执行不返回结果的SQL
        /// </summary>
        /// <param name="command">SQL命令</param>
        /// <returns>影响的行数</returns>
        public int ExecuteNonQuery(OracleCommand command)
        {
            return command.ExecuteNonQuery();
        }
        /// <summary>
        /// 执行并返回第一行第一列
        /// </summary>
        /// <param name="command">SQL命令</param>
        /// <returns>第一行第一列的值</returns>
        public object ExecuteScalar(OracleCommand command)
        {
            return command.ExecuteScalar();
        }
        /// <summary>
        /// 执行查询并填充DataTable
        /// </summary>
        /// <param name="command">SQL命令</param>
        /// <returns>查询结果</returns>
        public DataTable ExecuteDataTable(OracleCommand command)
        {
            DataTable dt = new DataTable();
            OracleDataAdapter adapter = new OracleDataAdapter(command);
            adapter.Fill(dt);
            return dt;
        }
    }
}
