/*
 * Starts from a fresh database file, creates an Employee table, then calls each ORMaping<Employee>
 * operation once and prints the rows affected or the values read. Every mapping is built around an
 * Employee made by NewEmployee, and key-based calls use only its Id, which the Description
 * attribute names as the key field. The calls depend on their order: the two inserts supply the
 * rows that GetEntity, Update, GetDataTable and Delete act on, and the first Save adds Id 3.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using DbConnect;

/// <summary>
/// 示例实体：员工，表名Employee，主键为Id
/// </summary>
[Description("KeyField,Id")]
public class Employee
{
    private int _id;
    private string _name;
    private decimal _salary;

    /// <summary>编号</summary>
    public int Id { get { return _id; } set { _id = value; } }
    /// <summary>姓名</summary>
    public string Name { get { return _name; } set { _name = value; } }
    /// <summary>工资</summary>
    public decimal Salary { get { return _salary; } set { _salary = value; } }
}

/// <summary>
/// 调用ORMaping的示例程序：每个任务执行一次并打印结果
/// </summary>
public class Program
{
    /// <summary>
    /// 创建员工
    /// </summary>
    /// <param name="iId">编号</param>
    /// <param name="strName">姓名</param>
    /// <param name="dSalary">工资</param>
    /// <returns>员工</returns>
    private static Employee NewEmployee(int iId, string strName, decimal dSalary)
    {
        Employee employee = new Employee();
        employee.Id = iId;
        employee.Name = strName;
        employee.Salary = dSalary;
        return employee;
    }

    /// <summary>
    /// 程序入口
    /// </summary>
    public static void Main()
    {
        // The builder parses the configured connection string so its Data Source entry, the
        // database file path, can be read below; the string must contain that entry.
        DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
        builder.ConnectionString = DbConnectString.connectionString;   //取自App.config
        // File.Delete does nothing when the file is absent, so the first run also works.
        File.Delete(builder["Data Source"].ToString());   //从新的数据库文件开始
        DbCore dbCore = new DbCore(DbConnectString.connectionString);
        dbCore.Open();
        dbCore.ExecuteNonQuery(dbCore.GetSqlStringCommand("CREATE TABLE Employee (Id NUMBER, Name VARCHAR2(50), Salary NUMBER)"));   //建表
        dbCore.Close();

        Console.WriteLine("Insert: " + new ORMaping<Employee>(NewEmployee(1, "Zhang San", 5000m)).Insert() + " row");
        Console.WriteLine("Insert: " + new ORMaping<Employee>(NewEmployee(2, "Li Si", 6000m)).Insert() + " row");
        // Only the Id is used to find the row, so the null name and zero salary are placeholders
        // that the loaded values replace (Zhang San, 5000).
        Employee employee = new ORMaping<Employee>(NewEmployee(1, null, 0m)).GetEntity();
        Console.WriteLine("GetEntity(Id 1): " + employee.Name + ", " + employee.Salary);
        Console.WriteLine("Update(Id 2, Salary 6500): " + new ORMaping<Employee>(NewEmployee(2, "Li Si", 6500m)).Update() + " row");
        // With no reference entity Save inserts; the next line passes an entity with the same Id,
        // which makes Save update instead.
        Console.WriteLine("Save (insert Id 3): " + new ORMaping<Employee>(NewEmployee(3, "Wang Wu", 4000m)).Save(null) + " row");
        Console.WriteLine("Save (update Id 3, Salary 4500): " + new ORMaping<Employee>(NewEmployee(3, "Wang Wu", 4500m)).Save(NewEmployee(3, "Wang Wu", 4000m)) + " row");
        Hashtable hashCondition = new Hashtable();
        hashCondition["Name"] = "Li Si";
        DataTable dt = new ORMaping<Employee>(new Employee()).GetDataTable(hashCondition);
        // Rows[0] needs at least one match; here it is the row with Id 2, whose salary is now 6500
        // after the update above.
        Console.WriteLine("GetDataTable(Name = Li Si): " + dt.Rows.Count + " row, Id " + dt.Rows[0]["Id"] + ", Salary " + dt.Rows[0]["Salary"]);
        // Prints 3, the largest Id after the two inserts and the Save.
        Console.WriteLine("GetInt32MaxID: " + new ORMaping<Employee>(new Employee()).GetInt32MaxID());
        Console.WriteLine("Delete(Id 1): " + new ORMaping<Employee>(NewEmployee(1, null, 0m)).Delete() + " row");
        // After Id 1 is deleted, this lists the rows with Id 2 and 3.
        foreach (DataRow row in new ORMaping<Employee>(new Employee()).GetDataTable(new Hashtable()).Rows)
        {
            Console.WriteLine("  " + row["Id"] + " " + row["Name"] + " " + row["Salary"]);   //剩下的行
        }
    }
}
