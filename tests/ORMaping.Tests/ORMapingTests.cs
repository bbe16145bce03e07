/*
 * Checks ORMaping<T> end to end on two entities: Goods, keyed by Id, and OrderLine, keyed by the
 * pair Code and Line as its Description attribute lists. Each test instance writes the path of a
 * new temporary file into the static DbConnectString.connectionString, creates both tables in the
 * constructor and deletes the file in Dispose, so every test starts with empty tables. Rows are
 * written through ORMaping and read back with plain SQL through Query and GoodsRows, so the
 * assertions check what was actually stored. Because the connection string is static, the assembly
 * attribute runs the tests one at a time.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using DbConnect;
using Xunit;

//DbConnectString.connectionString是静态的，测试不能并行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 测试用的实体：商品，主键为Id
/// </summary>
[Description("KeyField,Id")]
public class Goods
{
    private int _id;
    private string _name;
    private long _stock;
    private decimal _price;
    private DateTime _added;
    private bool _onsale;

    /// <summary>编号</summary>
    public int Id { get { return _id; } set { _id = value; } }
    /// <summary>名称</summary>
    public string Name { get { return _name; } set { _name = value; } }
    /// <summary>库存</summary>
    public long Stock { get { return _stock; } set { _stock = value; } }
    /// <summary>价格</summary>
    public decimal Price { get { return _price; } set { _price = value; } }
    /// <summary>上架日期</summary>
    public DateTime Added { get { return _added; } set { _added = value; } }
    /// <summary>是否在售</summary>
    public bool OnSale { get { return _onsale; } set { _onsale = value; } }
}

/// <summary>
/// 测试用的实体：订单行，主键为Code和Line两列
/// </summary>
[Description("KeyField,Code,Line")]
public class OrderLine
{
    /// <summary>
    /// Code is a string, so a key value can be null; SaveTreatsTwoNullKeyValuesAsEqual relies on
    /// this.
    /// </summary>
    private string _code;
    private int _line;
    private int _qty;

    /// <summary>订单号</summary>
    public string Code { get { return _code; } set { _code = value; } }
    /// <summary>行号</summary>
    public int Line { get { return _line; } set { _line = value; } }
    /// <summary>数量</summary>
    public int Qty { get { return _qty; } set { _qty = value; } }
}

/// <summary>
/// ORMaping的测试，每个测试使用新的SQLite数据库文件
/// </summary>
public class ORMapingTests : IDisposable
{
    /// <summary>
    /// 数据库文件
    /// </summary>
    private string _strFile;

    /// <summary>
    /// 创建数据库文件和表
    /// </summary>
    public ORMapingTests()
    {
        // The "N" format gives 32 hex digits without hyphens, so each test gets its own file name.
        _strFile = Path.Combine(Path.GetTempPath(), "ormaping-" + Guid.NewGuid().ToString("N") + ".db");
        // Pooling=False lets a closed connection release the file, so Dispose can delete it.
        DbConnectString.connectionString = "Data Source=" + _strFile + ";Pooling=False";
        DbCore dbCore = new DbCore(DbConnectString.connectionString);
        dbCore.Open();
        // Name defaults to 'none' so tests can see when an insert leaves Name out; OnSale is a
        // text column that holds the string form of the bool.
        dbCore.ExecuteNonQuery(dbCore.GetSqlStringCommand("CREATE TABLE Goods (Id NUMBER, Name VARCHAR2(50) DEFAULT 'none', Stock NUMBER, Price NUMBER, Added DATE, OnSale VARCHAR2(5))"));
        dbCore.ExecuteNonQuery(dbCore.GetSqlStringCommand("CREATE TABLE OrderLine (Code VARCHAR2(10), Line NUMBER, Qty NUMBER)"));
        dbCore.Close();
    }

    /// <summary>
    /// 删除数据库文件
    /// </summary>
    public void Dispose()
    {
        // xUnit builds a new instance for each test and disposes it afterwards, so each file is
        // removed once its test ends.
        File.Delete(_strFile);
    }

    #region 辅助方法
    /// <summary>
    /// 直接查询数据库
    /// </summary>
    /// <param name="strSql">SQL语句</param>
    /// <returns>查询结果</returns>
    private static DataTable Query(string strSql)
    {
        // Reads straight from the database on its own connection, bypassing ORMaping.
        DbCore dbCore = new DbCore(DbConnectString.connectionString);
        dbCore.Open();
        DataTable dt = dbCore.ExecuteDataTable(dbCore.GetSqlStringCommand(strSql));
        dbCore.Close();
        return dt;
    }
    /// <summary>
    /// 用键值对填充Hashtable或ListDictionary
    /// </summary>
    /// <param name="dict">被填充的对象</param>
    /// <param name="arrKeyValue">依次为键、值</param>
    /// <returns>填充后的对象</returns>
    private static T Fill<T>(T dict, params object[] arrKeyValue) where T : IDictionary
    {
        // Arguments come as key, value pairs: Fill(new Hashtable(), "Id", 1, "Name", "A") sets Id
        // to 1 and Name to A. An odd count makes arrKeyValue[i + 1] throw
        // IndexOutOfRangeException.
        for (int i = 0; i < arrKeyValue.Length; i += 2)
        {
            dict[arrKeyValue[i]] = arrKeyValue[i + 1];
        }
        return dict;
    }
    /// <summary>
    /// 创建商品
    /// </summary>
    /// <param name="iId">编号</param>
    /// <param name="strName">名称</param>
    /// <param name="lStock">库存</param>
    /// <returns>商品</returns>
    private static Goods NewGoods(int iId, string strName, long lStock)
    {
        // Price, Added and OnSale keep their default values.
        Goods goods = new Goods();
        goods.Id = iId;
        goods.Name = strName;
        goods.Stock = lStock;
        return goods;
    }
    /// <summary>
    /// 用Insert()插入商品
    /// </summary>
    /// <param name="iId">编号</param>
    /// <param name="strName">名称</param>
    /// <param name="lStock">库存</param>
    private static void InsertGoods(int iId, string strName, long lStock)
    {
        new ORMaping<Goods>(NewGoods(iId, strName, lStock)).Insert();
    }
    /// <summary>
    /// 创建订单行
    /// </summary>
    /// <param name="strCode">订单号</param>
    /// <param name="iLine">行号</param>
    /// <param name="iQty">数量</param>
    /// <returns>订单行</returns>
    private static OrderLine NewLine(string strCode, int iLine, int iQty)
    {
        OrderLine line = new OrderLine();
        line.Code = strCode;
        line.Line = iLine;
        line.Qty = iQty;
        return line;
    }
    /// <summary>
    /// 商品表的所有行，形如 "1:A:5"，按编号排序
    /// </summary>
    /// <returns>各行的文字</returns>
    private static string GoodsRows()
    {
        DataTable dt = Query("SELECT Id, Name, Stock FROM Goods ORDER BY Id");
        string strRows = string.Empty;
        foreach (DataRow row in dt.Rows)
        {
            // A NULL column concatenates as an empty string, so a row with no Stock shows as
            // "2:B:".
            strRows += (strRows.Length > 0 ? " " : string.Empty) + row["Id"] + ":" + row["Name"] + ":" + row["Stock"];
        }
        return strRows;
    }
    #endregion

    #region 各任务
    /// <summary>
    /// 按条件取得列表，不是属性的键被忽略
    /// </summary>
    [Fact]
    public void GetDataTableListsRowsMatchingCondition()
    {
        InsertGoods(1, "A", 5);
        InsertGoods(2, "B", 6);
        InsertGoods(3, "A", 7);
        // NoSuchColumn matches no Goods property and is ignored; the two rows named A have Stocks
        // 5 and 7, which sum to 12.
        DataTable dt = new ORMaping<Goods>(new Goods()).GetDataTable(Fill(new Hashtable(), "Name", "A", "NoSuchColumn", 1));
        Assert.Equal(2, dt.Rows.Count);
        Assert.Equal(12L, Convert.ToInt64(dt.Rows[0]["Stock"]) + Convert.ToInt64(dt.Rows[1]["Stock"]));
    }
    /// <summary>
    /// 按主键和按条件取得实体，各类型的值都能读回
    /// </summary>
    [Fact]
    public void GetEntityLoadsRowByKeyAndByCondition()
    {
        // 5000000000 exceeds the Int32 range, so reading it back checks that the long Stock keeps
        // its full value.
        Goods goods = NewGoods(1, "Apple", 5000000000L);
        goods.Price = 12.5m;
        goods.Added = new DateTime(2024, 2, 3, 4, 5, 6);
        goods.OnSale = true;
        new ORMaping<Goods>(goods).Insert();
        InsertGoods(2, "Pear", 3);
        Goods target = new Goods();
        // The first entity supplies the key Id 1; the second is the one that is filled and
        // returned, which Assert.Same checks.
        Goods loaded = new ORMaping<Goods>(NewGoods(1, null, 0), target).GetEntity();
        Assert.Same(target, loaded);
        Assert.Equal(1, loaded.Id);
        Assert.Equal("Apple", loaded.Name);
        Assert.Equal(5000000000L, loaded.Stock);
        Assert.Equal(12.5m, loaded.Price);
        Assert.Equal(new DateTime(2024, 2, 3, 4, 5, 6), loaded.Added);
        Assert.True(loaded.OnSale);
        // By condition: Name Pear matches only the row with Id 2.
        Assert.Equal(2, new ORMaping<Goods>(new Goods(), new Goods()).GetEntity(Fill(new Hashtable(), "Name", "Pear")).Id);
    }
    /// <summary>
    /// 插入全部属性，或只插入给出的列
    /// </summary>
    [Fact]
    public void InsertWritesEveryPropertyOrGivenColumns()
    {
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(1, "A", 5)).Insert());
        // Only Id and Name are inserted, so Stock stays NULL and the row reads "2:B:".
        Assert.Equal(1, new ORMaping<Goods>(new Goods()).Insert(Fill(new Hashtable(), "Id", 2, "Name", "B")));
        Assert.Equal("1:A:5 2:B:", GoodsRows());
    }
    /// <summary>
    /// 按主键更新全部属性
    /// </summary>
    [Fact]
    public void UpdateWritesEveryPropertyByKey()
    {
        InsertGoods(1, "A", 5);
        InsertGoods(2, "B", 6);
        // Only the row with key 1 changes; row 2 is untouched.
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(1, "A2", 50)).Update());
        Assert.Equal("1:A2:50 2:B:6", GoodsRows());
    }
    /// <summary>
    /// 按主键和按条件删除
    /// </summary>
    [Fact]
    public void DeleteRemovesByKeyAndByCondition()
    {
        InsertGoods(1, "A", 5);
        InsertGoods(2, "B", 6);
        InsertGoods(3, "C", 7);
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(1, null, 0)).Delete());
        // After key 1 and then Name B are removed, only row 3 remains.
        Assert.Equal(1, new ORMaping<Goods>(new Goods()).Delete(Fill(new Hashtable(), "Name", "B")));
        Assert.Equal("3:C:7", GoodsRows());
    }
    /// <summary>
    /// Save(Entity)：没有参照实体或主键不同则插入，主键相同则更新
    /// </summary>
    [Fact]
    public void SaveInsertsOrUpdatesByComparingKeys()
    {
        Goods old = NewGoods(1, "A", 5);
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(1, "A", 5)).Save(null));
        // This entity has the same Id as old, so Save updates row 1 to A2 and 9.
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(1, "A2", 9)).Save(old));
        // Id 2 differs from old's Id 1, so Save inserts a new row.
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(2, "B", 1)).Save(old));
        Assert.Equal("1:A2:9 2:B:1", GoodsRows());
    }
    /// <summary>
    /// 最大编号：空表为0，然后为主键列或指定列的最大值
    /// </summary>
    [Fact]
    public void MaxIdIsZeroOnEmptyTableThenTheLargestValue()
    {
        ORMaping<Goods> mapping = new ORMaping<Goods>(new Goods());
        Assert.Equal(0, mapping.GetInt32MaxID());
        // On the empty table both the key maximum and the Stock maximum are 0.
        Assert.Equal(0L, mapping.GetInt64MaxID("Stock"));
        InsertGoods(3, "A", 5000000000L);
        InsertGoods(7, "B", 1);
        Assert.Equal(7, mapping.GetInt32MaxID());
        // Without a field name, the maximum is taken over the key column Id.
        Assert.Equal(7L, mapping.GetInt64MaxID());
        Assert.Equal(7, mapping.GetInt32MaxID("Id"));
        // The Stock maximum of 5000000000 fits only in Int64.
        Assert.Equal(5000000000L, mapping.GetInt64MaxID("Stock"));
    }
    #endregion

    #region 规则和分支
    /// <summary>
    /// 两列主键：取得、更新、删除都只作用于两列都相同的行
    /// </summary>
    [Fact]
    public void TwoColumnKeyFromDescription()
    {
        new ORMaping<OrderLine>(NewLine("X", 1, 10)).Insert();
        new ORMaping<OrderLine>(NewLine("X", 2, 20)).Insert();
        new ORMaping<OrderLine>(NewLine("Y", 1, 30)).Insert();
        Assert.Equal(20, new ORMaping<OrderLine>(NewLine("X", 2, 0), new OrderLine()).GetEntity().Qty);
        // Only X/1 is updated to 11; X/2 and Y/1 each share just one key column with it and are
        // left alone.
        Assert.Equal(1, new ORMaping<OrderLine>(NewLine("X", 1, 11)).Update());
        Assert.Equal(1, new ORMaping<OrderLine>(NewLine("Y", 1, 0)).Delete());
        DataTable dt = Query("SELECT Code, Line, Qty FROM OrderLine ORDER BY Code, Line");
        Assert.Equal(2, dt.Rows.Count);
        Assert.Equal(11L, Convert.ToInt64(dt.Rows[0]["Qty"]));
        Assert.Equal(20L, Convert.ToInt64(dt.Rows[1]["Qty"]));
    }
    /// <summary>
    /// ListDictionary的条件与Hashtable的一样作用
    /// </summary>
    [Fact]
    public void ListDictionaryConditionsWorkLikeHashtable()
    {
        ORMaping<Goods> mapping = new ORMaping<Goods>(new Goods(), new Goods());
        Assert.Equal(1, mapping.Insert(Fill(new ListDictionary(), "Id", 1, "Name", "A", "Stock", 5L)));
        // No row has Id 2 yet, so Save inserts it with Name A and Stock 7.
        Assert.Equal(1, mapping.Save(Fill(new ListDictionary(), "Id", 2), Fill(new ListDictionary(), "Id", 2, "Name", "A", "Stock", 7L)));
        ListDictionary listCondition = Fill(new ListDictionary(), "Name", "A", "Stock", 7L);
        // Name A alone matches two rows; adding Stock 7 narrows the match to Id 2.
        Assert.Equal(2, mapping.GetEntity(listCondition).Id);
        Assert.Equal(1, mapping.GetDataTable(listCondition).Rows.Count);
        Assert.Equal(1, mapping.Update(listCondition, Fill(new ListDictionary(), "Name", "B")));
        // Row 1 exists, so Save updates its Stock from 5 to 6.
        Assert.Equal(1, mapping.Save(Fill(new ListDictionary(), "Id", 1), Fill(new ListDictionary(), "Stock", 6L)));
        Assert.Equal("1:A:6 2:B:7", GoodsRows());
        Assert.Equal(1, mapping.Delete(Fill(new ListDictionary(), "Name", "A")));
        Assert.Equal("2:B:7", GoodsRows());
    }
    /// <summary>
    /// Insert(Entity)、Update(Entity)和Save(Entity, Entity)只写与参照实体不同的列
    /// </summary>
    [Fact]
    public void EntityOverloadsWriteOnlyDifferingColumns()
    {
        // The reference is a default Goods: Id 1 and Stock 5 differ from it and are written, while
        // the null Name equals it and is left out, so the column default 'none' applies.
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(1, null, 5)).Insert(new Goods()));
        Assert.Equal("1:none:5", GoodsRows());
        Goods before = NewGoods(1, "Same", 5);
        // Name Same equals before's Name, so only Stock 9 is written and Name stays 'none'.
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(1, "Same", 9)).Update(before));
        Assert.Equal("1:none:9", GoodsRows());
        // Nothing differs from before, so no row changes and 0 comes back.
        Assert.Equal(0, new ORMaping<Goods>(before).Update(before));
        // The keys match, so Save updates, writing only Stock 12, which differs from before's 5.
        Assert.Equal(1, new ORMaping<Goods>(NewGoods(1, "Same", 12)).Save(before, before));
        Assert.Equal("1:none:12", GoodsRows());
    }
    /// <summary>
    /// Save(Hashtable, Hashtable)：数据库中没有该行则插入，有则更新
    /// </summary>
    [Fact]
    public void SaveByConditionInsertsThenUpdates()
    {
        ORMaping<Goods> mapping = new ORMaping<Goods>(new Goods());
        Hashtable hashCondition = Fill(new Hashtable(), "Id", 1);
        // No row with Id 1 exists, so this Save inserts Id 1 with Name A.
        Assert.Equal(1, mapping.Save(hashCondition, Fill(new Hashtable(), "Id", 1, "Name", "A")));
        // The row now exists, so the same condition updates Name to A2; Stock was never set and
        // shows as empty.
        Assert.Equal(1, mapping.Save(hashCondition, Fill(new Hashtable(), "Name", "A2")));
        Assert.Equal("1:A2:", GoodsRows());
    }
    /// <summary>
    /// Update(Hashtable, Hashtable)可以修改条件中的列
    /// </summary>
    [Fact]
    public void UpdateByConditionCanChangeTheConditionColumn()
    {
        InsertGoods(1, "A", 5);
        InsertGoods(2, "B", 6);
        // Id appears both as the condition value 1 and as the new value 10; row 1 becomes 10:Z
        // and, ordered by Id, is listed after row 2.
        Assert.Equal(1, new ORMaping<Goods>(new Goods()).Update(Fill(new Hashtable(), "Id", 1), Fill(new Hashtable(), "Id", 10, "Name", "Z")));
        Assert.Equal("2:B:6 10:Z:5", GoodsRows());
    }
    /// <summary>
    /// 没有符合条件的行时GetEntity返回null，之后的调用仍然填充原来的实体
    /// </summary>
    [Fact]
    public void GetEntityWithoutMatchingRowReturnsNullAndKeepsTheTarget()
    {
        InsertGoods(1, "A", 5);
        Goods target = new Goods();
        ORMaping<Goods> mapping = new ORMaping<Goods>(new Goods(), target);
        // Id 99 matches no row, so GetEntity returns null; the next call must still fill the same
        // target.
        Assert.Null(mapping.GetEntity(Fill(new Hashtable(), "Id", 99)));
        Assert.Same(target, mapping.GetEntity(Fill(new Hashtable(), "Id", 1)));
        Assert.Equal("A", target.Name);
    }
    /// <summary>
    /// 一个参数的构造函数：GetEntity把行读入该实体并返回它
    /// </summary>
    [Fact]
    public void GetEntityWithOneArgumentConstructorFillsThatEntity()
    {
        InsertGoods(1, "A", 5);
        Goods goods = NewGoods(1, null, 0);
        // With one constructor argument, the key comes from goods and the loaded row is written
        // back into it, giving Stock 5.
        Assert.Same(goods, new ORMaping<Goods>(goods).GetEntity());
        Assert.Equal(5L, goods.Stock);
        Goods other = new Goods();
        // The condition form also fills and returns the single entity, here giving it Id 1.
        Assert.Same(other, new ORMaping<Goods>(other).GetEntity(Fill(new ListDictionary(), "Name", "A")));
        Assert.Equal(1, other.Id);
    }
    /// <summary>
    /// Save：两边都为null的主键值视为相同，走更新的分支
    /// </summary>
    [Fact]
    public void SaveTreatsTwoNullKeyValuesAsEqual()
    {
        OrderLine line = NewLine(null, 1, 5);
        // Both Codes are null and Line is 1 on both, so the keys count as equal and Save updates;
        // in SQL an equality test against NULL matches no row, so 0 rows change and nothing is
        // inserted.
        Assert.Equal(0, new ORMaping<OrderLine>(line).Save(NewLine(null, 1, 0)));
        Assert.Equal(0, new ORMaping<OrderLine>(line).Save(line, NewLine(null, 1, 0)));
        // The table stays empty, which shows that neither Save took the insert branch.
        Assert.Equal(0, Query("SELECT * FROM OrderLine").Rows.Count);
    }
    #endregion
}
