// 替身（stand-in）：System.Data.OracleClient 在 .NET 10 中不存在，这里也没有 Oracle 服务器。
// 本文件只实现 src/ 调用到的成员，真正的工作交给 SQLite（NuGet Microsoft.Data.Sqlite）。
// 连接字符串是 SQLite 的连接字符串，例如 "Data Source=orm.db"。
using System;
using System.Collections;
using System.Data;
using Microsoft.Data.Sqlite;

namespace System.Data.OracleClient
{
    /// <summary>
    /// 参数的Oracle类型（只含调用到的项）
    /// </summary>
    public enum OracleType
    {
        Blob,
        DateTime,
        Number,
        VarChar
    }

    /// <summary>
    /// 数据库连接，交给SQLite连接
    /// </summary>
    public sealed class OracleConnection
    {
        /// <summary>
        /// 内部的SQLite连接
        /// </summary>
        internal SqliteConnection _connection;

        /// <summary>
        /// 根据连接字符串创建连接
        /// </summary>
        /// <param name="connectionString">SQLite的连接字符串</param>
        public OracleConnection(string connectionString)
        {
            _connection = new SqliteConnection(connectionString);
        }
        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            _connection.Open();
        }
        /// <summary>
        /// 关闭连接（同时关闭未关闭的读取器）
        /// </summary>
        public void Close()
        {
            _connection.Close();
        }
    }

    /// <summary>
    /// 命令参数
    /// </summary>
    public sealed class OracleParameter
    {
        private string _parameterName;
        private OracleType _oracleType;
        private object _value;

        /// <summary>
        /// 根据参数名和Oracle类型创建参数
        /// </summary>
        /// <param name="name">参数名，如 ":Id"</param>
        /// <param name="oracleType">Oracle类型</param>
        public OracleParameter(string name, OracleType oracleType)
        {
            _parameterName = name;
            _oracleType = oracleType;
        }
        /// <summary>
        /// 参数的值
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// 按Oracle类型转换后交给SQLite的值：VarChar取值的字符串形式，其余取值本身
        /// </summary>
        /// <returns>绑定的值</returns>
        internal SqliteParameter ToSqliteParameter()
        {
            object objValue = _value == null ? DBNull.Value : _value;
            if (_oracleType == OracleType.VarChar && objValue != DBNull.Value)
            {
                objValue = objValue.ToString();   //VarChar按字符串绑定
            }
            return new SqliteParameter(_parameterName, objValue);
        }
    }

    /// <summary>
    /// 命令参数的集合
    /// </summary>
    public sealed class OracleParameterCollection
    {
        /// <summary>
        /// 已添加的参数
        /// </summary>
        internal ArrayList _list = new ArrayList();

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="value">参数</param>
        /// <returns>添加的参数</returns>
        public OracleParameter Add(OracleParameter value)
        {
            _list.Add(value);
            return value;
        }
    }

    /// <summary>
    /// SQL命令，交给SQLite命令
    /// </summary>
    public sealed class OracleCommand
    {
        private SqliteCommand _command;
        private OracleParameterCollection _parameters = new OracleParameterCollection();

        /// <summary>
        /// 根据SQL和连接创建命令（":name"占位符原样交给SQLite）
        /// </summary>
        /// <param name="commandText">SQL语句</param>
        /// <param name="connection">连接</param>
        public OracleCommand(string commandText, OracleConnection connection)
        {
            _command = new SqliteCommand(commandText, connection._connection);
        }
        /// <summary>
        /// 命令的参数
        /// </summary>
        public OracleParameterCollection Parameters
        {
            get { return _parameters; }
        }
        /// <summary>
        /// 执行读取
        /// </summary>
        /// <returns>读取器</returns>
        public OracleDataReader ExecuteReader()
        {
            return new OracleDataReader(Prepare().ExecuteReader());
        }
        /// <summary>
        /// 执行不返回结果的SQL
        /// </summary>
        /// <returns>影响的行数</returns>
        public int ExecuteNonQuery()
        {
            return Prepare().ExecuteNonQuery();
        }
        /// <summary>
        /// 执行并返回第一行第一列
        /// </summary>
        /// <returns>第一行第一列的值</returns>
        public object ExecuteScalar()
        {
            return Prepare().ExecuteScalar();
        }
        /// <summary>
        /// 把参数绑定到SQLite命令上
        /// </summary>
        /// <returns>SQLite命令</returns>
        private SqliteCommand Prepare()
        {
            _command.Parameters.Clear();
            foreach (OracleParameter parameter in _parameters._list)
            {
                _command.Parameters.Add(parameter.ToSqliteParameter());
            }
            return _command;
        }
    }

    /// <summary>
    /// 只进读取器
    /// </summary>
    public sealed class OracleDataReader
    {
        /// <summary>
        /// 内部的SQLite读取器
        /// </summary>
        internal SqliteDataReader _reader;

        /// <summary>
        /// 包装SQLite读取器
        /// </summary>
        /// <param name="reader">SQLite读取器</param>
        internal OracleDataReader(SqliteDataReader reader)
        {
            _reader = reader;
        }
        /// <summary>
        /// 读取下一行
        /// </summary>
        /// <returns>是否有该行</returns>
        public bool Read()
        {
            return _reader.Read();
        }
        /// <summary>
        /// 按列名取得当前行的值（NULL为DBNull.Value）
        /// </summary>
        /// <param name="name">列名</param>
        /// <returns>列的值</returns>
        public object this[string name]
        {
            get { return _reader[name]; }
        }
        /// <summary>
        /// 关闭读取器
        /// </summary>
        public void Close()
        {
            _reader.Close();
        }
    }

    /// <summary>
    /// 数据适配器，只用于填充DataTable
    /// </summary>
    public sealed class OracleDataAdapter
    {
        private OracleCommand _selectCommand;

        /// <summary>
        /// 根据查询命令创建适配器
        /// </summary>
        /// <param name="selectCommand">查询命令</param>
        public OracleDataAdapter(OracleCommand selectCommand)
        {
            _selectCommand = selectCommand;
        }
        /// <summary>
        /// 用查询结果填充DataTable
        /// </summary>
        /// <param name="dataTable">被填充的表</param>
        /// <returns>填充的行数</returns>
        public int Fill(DataTable dataTable)
        {
            OracleDataReader reader = _selectCommand.ExecuteReader();
            int iCount = dataTable.Rows.Count;
            try
            {
                dataTable.Load(reader._reader);
            }
            finally
            {
                reader.Close();
            }
            return dataTable.Rows.Count - iCount;
        }
    }
}
