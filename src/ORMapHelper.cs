/*
 * Turns a table name plus index-aligned arrays of column names, C# type full names and values into
 * parameterized SQL, binds the values and runs the statement. Public methods build their text with
 * ConstructCondition and AppendWhere and add parameters through AddInParameters, which maps each
 * type name to an OracleType via AddInParameter. They then execute through private wrappers that
 * open a fresh DbCore and close it in a finally block. Each call creates its own DbCore from
 * DbConnectString.connectionString as read at that moment, so no connection or other state
 * survives between calls.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using DbConnect;

/// <summary>
/// ORMaping的辅助类：根据表名、列名、列的C#类型和列的值生成带参数的SQL并执行
/// </summary>
public static class ORMapHelper
{
    #region 公共方法
    /// <summary>
    /// 根据列名创建条件字句，如 "Col1 = :Col1 AND Col2 = :Col2"
    /// </summary>
    /// <param name="arrColumn">条件的列名</param>
    /// <returns>条件字句，没有列时为空字符串</returns>
    public static string ConstructWhereCondition(string[] arrColumn)
    {
        // For {"Id", "Name"} this gives "Id = :Id AND Name = :Name"; an empty array gives an empty
        // string, which AppendWhere takes to mean no WHERE clause.
        return ConstructCondition(arrColumn, string.Empty, " AND ");
    }
    /// <summary>
    /// 按列的C#类型向命令中添加输入参数
    /// </summary>
    /// <param name="dbHelp">数据库操作对象</param>
    /// <param name="command">SQL命令</param>
    /// <param name="para">参数名</param>
    /// <param name="value">参数的值</param>
    /// <param name="type">列的C#类型的FullName，不是实体属性时为null</param>
    public static void AddInParameter(DbCore dbHelp, OracleCommand command, string para, object value, string type)
    {
        // A null type, as passed for values that are not entity properties, matches no case in the
        // switch and keeps this default, as do string, char, bool and any unlisted type.
        OracleType oracleType = OracleType.VarChar;   //字符串、字符、布尔及其他类型
        switch (type)
        {
            case "System.Byte":
            case "System.SByte":
            case "System.Int16":
            case "System.Int32":
            case "System.Int64":
            case "System.UInt16":
            case "System.UInt32":
            case "System.UInt64":
            case "System.Single":
            case "System.Double":
            case "System.Decimal":
                // Every integer and floating-point type, signed or unsigned, binds as Number.
                oracleType = OracleType.Number;   //整数和小数
                break;
            case "System.DateTime":
                oracleType = OracleType.DateTime;   //日期
                break;
            // System.Byte[] is the full name of a byte array.
            case "System.Byte[]":
                oracleType = OracleType.Blob;   //二进制
                break;
        }
        dbHelp.AddInParameter(command, para, oracleType, value);
    }
    /// <summary>
    /// 根据条件取得列表
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="arrColumn">条件的列名</param>
    /// <param name="arrColumnCSharpType">条件列的C#类型</param>
    /// <param name="objColumnValue">条件列的值</param>
    /// <returns>返回的列表数据</returns>
    public static DataTable GetDataTable(string strTableName, string[] arrColumn, string[] arrColumnCSharpType, object[] objColumnValue)
    {
        // The connection string is read on each call, so the tests can point it at a new file for
        // each test.
        DbCore dbHelp = new DbCore(DbConnectString.connectionString);
        // For table Goods and columns {"Name"} the text is "SELECT * FROM Goods WHERE Name =
        // :Name"; with no columns every row is selected.
        OracleCommand command = dbHelp.GetSqlStringCommand(AppendWhere("SELECT * FROM " + strTableName, arrColumn));
        // The empty prefix makes the parameter names match the placeholders that AppendWhere
        // wrote.
        AddInParameters(dbHelp, command, string.Empty, arrColumn, arrColumnCSharpType, objColumnValue);
        try
        {
            // Because Open sits inside the try, the finally closes the connection even when Open
            // throws; the filled table has already been built when the close runs.
            dbHelp.Open();
            return dbHelp.ExecuteDataTable(command);   //执行查询
        }
        finally
        {
            dbHelp.Close();   //成功和失败都关闭连接
        }
    }
    /// <summary>
    /// 插入数据
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="arrColumn">插入的列名</param>
    /// <param name="arrColumnCSharpType">插入列的C#类型</param>
    /// <param name="objColumnValue">插入列的值</param>
    /// <returns>返回影响的行数</returns>
    public static int Insert(string strTableName, string[] arrColumn, string[] arrColumnCSharpType, object[] objColumnValue)
    {
        string strColumns = string.Empty;   //列名部分
        string strValues = string.Empty;    //参数部分
        for (int i = 0; i < arrColumn.Length; i++)
        {
            // For columns {"Id", " Name "} the loop builds "Id, Name" and ":Id, :Name"; names are
            // trimmed here and in AddInParameters alike, so placeholders and parameter names
            // agree.
            strColumns += (i > 0 ? ", " : string.Empty) + arrColumn[i].Trim();
            strValues += (i > 0 ? ", :" : ":") + arrColumn[i].Trim();
        }
        DbCore dbHelp = new DbCore(DbConnectString.connectionString);
        OracleCommand command = dbHelp.GetSqlStringCommand("INSERT INTO " + strTableName + " (" + strColumns + ") VALUES (" + strValues + ")");
        AddInParameters(dbHelp, command, string.Empty, arrColumn, arrColumnCSharpType, objColumnValue);
        return ExecuteNonQuery(dbHelp, command);
    }
    /// <summary>
    /// 根据条件更新数据，SET的值和条件的值使用不同的参数名
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="arrConditionColumn">条件的列名</param>
    /// <param name="arrConditionColumnCSharpType">条件列的C#类型</param>
    /// <param name="objConditionColumnValue">条件列的值</param>
    /// <param name="arrUpdateColumn">更新的列名</param>
    /// <param name="arrUpdateColumnCSharpType">更新列的C#类型</param>
    /// <param name="objUpdateColumnValue">更新列的值</param>
    /// <returns>返回影响的行数，没有更新列时为0</returns>
    public static int Update(string strTableName, string[] arrConditionColumn, string[] arrConditionColumnCSharpType, object[] objConditionColumnValue, string[] arrUpdateColumn, string[] arrUpdateColumnCSharpType, object[] objUpdateColumnValue)
    {
        // With nothing to set, the method returns 0 before opening a connection, since the SET
        // clause would otherwise be empty.
        if (arrUpdateColumn.Length == 0)    //没有需要更新的列
        {
            return 0;
        }
        // The Set_ prefix keeps SET and WHERE parameters apart: for update columns {"Id", "Name"}
        // and condition {"Id"} the text is "UPDATE Goods SET Id = :Set_Id, Name = :Set_Name WHERE
        // Id = :Id", so a row found by Id 1 can be given Id 10.
        string strSql = "UPDATE " + strTableName + " SET " + ConstructCondition(arrUpdateColumn, "Set_", ", ");   //更新部分
        DbCore dbHelp = new DbCore(DbConnectString.connectionString);
        OracleCommand command = dbHelp.GetSqlStringCommand(AppendWhere(strSql, arrConditionColumn));
        AddInParameters(dbHelp, command, "Set_", arrUpdateColumn, arrUpdateColumnCSharpType, objUpdateColumnValue);
        // Both parameter sets go on one command; their distinct names let them coexist even when a
        // column appears in both.
        AddInParameters(dbHelp, command, string.Empty, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue);
        return ExecuteNonQuery(dbHelp, command);
    }
    /// <summary>
    /// 根据条件删除数据
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="arrColumn">条件的列名</param>
    /// <param name="arrColumnCSharpType">条件列的C#类型</param>
    /// <param name="objColumnValue">条件列的值</param>
    /// <returns>返回影响的行数</returns>
    public static int Delete(string strTableName, string[] arrColumn, string[] arrColumnCSharpType, object[] objColumnValue)
    {
        DbCore dbHelp = new DbCore(DbConnectString.connectionString);
        // An empty condition array leaves out the WHERE clause, so every row of the table is
        // deleted.
        OracleCommand command = dbHelp.GetSqlStringCommand(AppendWhere("DELETE FROM " + strTableName, arrColumn));
        AddInParameters(dbHelp, command, string.Empty, arrColumn, arrColumnCSharpType, objColumnValue);
        return ExecuteNonQuery(dbHelp, command);
    }
    /// <summary>
    /// 数据库中是否存在符合条件的数据
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="arrColumn">条件的列名</param>
    /// <param name="arrColumnCSharpType">条件列的C#类型</param>
    /// <param name="objColumnValue">条件列的值</param>
    /// <returns>存在为true</returns>
    public static bool IsExist(string strTableName, string[] arrColumn, string[] arrColumnCSharpType, object[] objColumnValue)
    {
        DbCore dbHelp = new DbCore(DbConnectString.connectionString);
        OracleCommand command = dbHelp.GetSqlStringCommand(AppendWhere("SELECT COUNT(*) FROM " + strTableName, arrColumn));
        AddInParameters(dbHelp, command, string.Empty, arrColumn, arrColumnCSharpType, objColumnValue);
        // The count comes back as a provider-chosen numeric object; Convert.ToInt64 accepts
        // integer and decimal boxes alike, and any count above zero means a matching row exists.
        return Convert.ToInt64(ExecuteScalar(dbHelp, command)) > 0;
    }
    /// <summary>
    /// Int32类型的数据库中表的最大编号
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="strField">字段</param>
    /// <returns>最大编号，空表为0</returns>
    public static int GetInt32MaxID(string strTableName, string strField)
    {
        // A maximum outside the Int32 range makes Convert.ToInt32 throw OverflowException;
        // GetInt64MaxID covers such columns, for example a Stock of 5000000000.
        return Convert.ToInt32(GetMaxID(strTableName, strField));
    }
    /// <summary>
    /// Int64类型的数据库中表的最大编号
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="strField">字段</param>
    /// <returns>最大编号，空表为0</returns>
    public static long GetInt64MaxID(string strTableName, string strField)
    {
        return Convert.ToInt64(GetMaxID(strTableName, strField));
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// 创建 "列 = :前缀列" 的字句，各项用分隔符连接
    /// </summary>
    /// <param name="arrColumn">列名</param>
    /// <param name="strPrefix">参数名的前缀</param>
    /// <param name="strSeparator">分隔符</param>
    /// <returns>字句，没有列时为空字符串</returns>
    private static string ConstructCondition(string[] arrColumn, string strPrefix, string strSeparator)
    {
        string strResult = string.Empty;
        for (int i = 0; i < arrColumn.Length; i++)
        {
            // Each item is column = :prefix+column, with both parts trimmed; with prefix Set_ and
            // separator ", " the columns {"A", "B"} give "A = :Set_A, B = :Set_B".
            strResult += (i > 0 ? strSeparator : string.Empty) + arrColumn[i].Trim() + " = :" + strPrefix + arrColumn[i].Trim();
        }
        return strResult;
    }
    /// <summary>
    /// 有条件列时在SQL后加WHERE字句
    /// </summary>
    /// <param name="strSql">SQL语句</param>
    /// <param name="arrColumn">条件的列名</param>
    /// <returns>加上条件后的SQL</returns>
    private static string AppendWhere(string strSql, string[] arrColumn)
    {
        string strWherePart = ConstructWhereCondition(arrColumn);   //创建条件字句
        // WHERE is added only when the condition is non-empty; otherwise the SQL is returned
        // unchanged.
        return strSql + (strWherePart.Length > 0 ? " WHERE " + strWherePart : string.Empty);
    }
    /// <summary>
    /// 添加各列的参数，参数名为 ":" + 前缀 + 列名，null值作为DBNull.Value
    /// </summary>
    /// <param name="dbHelp">数据库操作对象</param>
    /// <param name="command">SQL命令</param>
    /// <param name="strPrefix">参数名的前缀</param>
    /// <param name="arrColumn">列名</param>
    /// <param name="arrColumnCSharpType">列的C#类型</param>
    /// <param name="objColumnValue">列的值</param>
    private static void AddInParameters(DbCore dbHelp, OracleCommand command, string strPrefix, string[] arrColumn, string[] arrColumnCSharpType, object[] objColumnValue)
    {
        // The loop runs over arrColumn, so the type and value arrays must be at least as long and
        // in the same order.
        for (int i = 0; i < arrColumn.Length; i++)
        {
            // A null value becomes DBNull.Value so the parameter binds SQL NULL; for example, a
            // Goods with no Name inserts NULL into Name.
            object value = objColumnValue[i] == null ? DBNull.Value : objColumnValue[i];
            // The name, for example ":Set_Name", carries the same colon, prefix and trimmed column
            // as the placeholder that ConstructCondition wrote.
            AddInParameter(dbHelp, command, ":" + strPrefix + arrColumn[i].Trim(), value, arrColumnCSharpType[i]);
        }
    }
    /// <summary>
    /// 取得列的最大值
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="strField">字段</param>
    /// <returns>最大值，空表为0</returns>
    private static object GetMaxID(string strTableName, string strField)
    {
        DbCore dbHelp = new DbCore(DbConnectString.connectionString);
        // No parameters are bound; the field and table names go straight into the text.
        OracleCommand command = dbHelp.GetSqlStringCommand("SELECT MAX(" + strField + ") FROM " + strTableName);
        object objMax = ExecuteScalar(dbHelp, command);
        // MAX over an empty table yields SQL NULL, read as DBNull.Value; both it and null become
        // the boxed int 0, so an empty Goods table gives 0, while Ids 3 and 7 give 7.
        return objMax == null || objMax == DBNull.Value ? 0 : objMax;
    }
    /// <summary>
    /// 打开连接执行不返回结果的SQL，成功和失败都关闭连接
    /// </summary>
    /// <param name="dbHelp">数据库操作对象</param>
    /// <param name="command">SQL命令</param>
    /// <returns>影响的行数</returns>
    private static int ExecuteNonQuery(DbCore dbHelp, OracleCommand command)
    {
        try
        {
            // The statement runs between Open and the Close in finally, so the connection is
            // closed whether the statement succeeds or throws.
            dbHelp.Open();
            return dbHelp.ExecuteNonQuery(command);
        }
        finally
        {
            dbHelp.Close();
        }
    }
    /// <summary>
    /// 打开连接执行并返回第一行第一列，成功和失败都关闭连接
    /// </summary>
    /// <param name="dbHelp">数据库操作对象</param>
    /// <param name="command">SQL命令</param>
    /// <returns>第一行第一列的值</returns>
    private static object ExecuteScalar(DbCore dbHelp, OracleCommand command)
    {
        try
        {
            dbHelp.Open();
            // The scalar value is read before the finally closes the connection.
            return dbHelp.ExecuteScalar(command);
        }
        finally
        {
            dbHelp.Close();
        }
    }
    #endregion
}
