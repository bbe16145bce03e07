/*
 * Maps an entity type to a database table by reflection and passes insert, update, delete, save
 * and query requests to ORMapHelper, or for single-row reads runs a query itself through DbCore.
 * The table name is the entity type's name, and the columns are its public property names. Each
 * column's value is read from or written to a private instance field named by an underscore plus
 * the lowercased property name. Most public methods build three index-aligned arrays (column
 * names, type full names, values) from the whole entity, from its key columns listed in a
 * DescriptionAttribute on the type, from a Hashtable or ListDictionary whose keys name properties,
 * or from the properties that differ from a second entity. Save chooses update or insert either by
 * comparing key values with a reference entity or by asking ORMapHelper whether a matching row
 * exists.
 */
using System;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using DbConnect;

///<summary>
/// 使用方法1：采用这种方法，程序中的属性必须在OR型数据中存在
/// ORMaping<Entity> entity = new ORMaping<Entity>(new Entity());
/// entity.Insert();
/// entity.Update();
/// 使用方法2：采用这种方法，程序中的属性在OR型数据中可以不存在
/// ORMaping<Entity> entity = new ORMaping<Entity>(new Entity(),new Entity());
/// 注意：此方法用于第二个Entity可以使第一个Entity其中的某些属性不存在于OR型数据中
/// entity.Insert();
/// entity.Update();
/// </summary>
public class ORMaping<Entity>
{
    /// <summary>
    /// The entity whose private fields supply every value for inserts, updates, deletes and key
    /// lookups; it is also the first side of each comparison against a second entity.
    /// </summary>
    Entity _entity;
    /// <summary>
    /// The target that GetEntity fills from the database: the second constructor argument, or
    /// with the one-argument constructor the entity itself.
    /// </summary>
    Entity _entity1;

    #region 构造函数
    /// <summary>
    /// With this constructor _entity and _entity1 are the same object, so GetEntity writes the row
    /// it reads back into the entity that supplied the key values.
    /// </summary>
    public ORMaping(Entity entity)
    {
        _entity = entity;
        _entity1 = entity;
    }
    /// <summary>
    /// The first argument supplies key and column values; the second receives the fields read by
    /// GetEntity, so the two objects may differ.
    /// </summary>
    public ORMaping(Entity entity, Entity entity1)
    {
        _entity = entity;
        _entity1 = entity1;
    }
    #endregion

    #region 取得列表的公共方法
    /// <summary>
    /// 根据条件取得列表
    /// </summary>
    /// <param name="hashCondition">条件数据</param>
    /// <returns>返回的列表数据</returns>
    public DataTable GetDataTable(Hashtable hashCondition)
    {
        // Keys of hashCondition that are not property names are dropped by GetColumnsName, so they
        // never reach the query; the three arrays stay aligned by index, entry i describing one
        // condition column.
        string strTableName = GetTableName();   //取得调用Entity的表名
        string[] arrColumn = GetColumnsName(hashCondition);   //取得条件中的列名
        string[] arrColumnCSharpType = GetColumnsTypeFullName(arrColumn);   //取得条件中的列的数据类型
        object[] objColumnValue = GetColumnsAllValue(hashCondition, arrColumn); //取得条件中的列的值
        return ORMapHelper.GetDataTable(strTableName, arrColumn, arrColumnCSharpType, objColumnValue);
    }
    /// <summary>
    /// 根据条件取得列表
    /// </summary>
    /// <param name="listCondition">条件数据</param>
    /// <returns>返回的列表数据</returns>
    public DataTable GetDataTable(ListDictionary listCondition)
    {
        // Unlike a Hashtable, a ListDictionary enumerates in insertion order, so the condition
        // columns reach ORMapHelper in the order they were added.
        string strTableName = GetTableName();    //取得调用Entity的表名
        string[] arrColumn = GetColumnsName(listCondition);     //取得条件中的列名
        string[] arrColumnCSharpType = GetColumnsTypeFullName(arrColumn);     //取得条件中的列的数据类型
        object[] objColumnValue = GetColumnsAllValue(listCondition, arrColumn);     //取得条件中的列的值
        return ORMapHelper.GetDataTable(strTableName, arrColumn, arrColumnCSharpType, objColumnValue);
    }
    #endregion

    #region 取得实体对象的公共方法
    /// <summary>
    /// 根据实体中的字段初始化实体对象
    /// </summary>
    /// <returns>返回的实体对象</returns>
    public Entity GetEntity()
    {
        // The key values come from the private fields of _entity, and every property name is
        // passed as a column to fill, so each property needs a matching column in the query
        // result.
        string strTableName = GetTableName();   //取得调用Entity的表名
        string[] arrAllColumn = GetColumnsName();   //取得实体的全部属性（列），用于实体列初始化
        string[] arrColumn = GetEntityPrimaryField(); //取得实体的主键的属性（列）
        string[] arrColumnCSharpType = GetColumnsTypeFullName(arrColumn);   //取得实体主键的列的数据类型
        object[] objColumnValue = GetEntityPrimaryFieldValue(); //取得实体主建字段的值
        return GetEntity(strTableName, arrColumn, arrColumnCSharpType, objColumnValue, arrAllColumn);
    }
    /// <summary>
    /// 根据实体中的字段初始化实体对象
    /// </summary>
    /// <param name="hash">条件数据</param>
    /// <returns>返回的实体对象</returns>
    public Entity GetEntity(Hashtable hash)
    {
        string strTableName = GetTableName();   //取得调用Entity的表名
        string[] arrAllColumn = GetColumnsName();    //取得实体的全部属性（列），用于实体列初始化
        // Only the keys that name properties become WHERE columns; the fill still covers all
        // properties of the entity.
        string[] arrColumn = GetColumnsName(hash);   //取得条件中的列名
        string[] arrColumnCSharpType = GetColumnsTypeFullName(arrColumn);    //取得条件中的列的数据类型
        object[] objColumnValue = GetColumnsAllValue(hash, arrColumn);  //取得条件中的列的值
        return GetEntity(strTableName, arrColumn, arrColumnCSharpType, objColumnValue, arrAllColumn);
    }
    /// <summary>
    /// 根据实体中的字段初始化实体对象
    /// </summary>
    /// <param name="list">条件数据</param>
    /// <returns>返回的实体对象</returns>
    public Entity GetEntity(ListDictionary list)
    {
        string strTableName = GetTableName();   //取得调用Entity的表名
        string[] arrAllColumn = GetColumnsName();   //取得实体的全部属性（列），用于实体列初始化
        // The same flow as the Hashtable overload, with the condition columns kept in the list's
        // insertion order.
        string[] arrColumn = GetColumnsName(list);  //取得条件中的列名
        string[] arrColumnCSharpType = GetColumnsTypeFullName(arrColumn);    //取得条件中的列的数据类型
        object[] objColumnValue = GetColumnsAllValue(list, arrColumn);  //取得条件中的列的值
        return GetEntity(strTableName, arrColumn, arrColumnCSharpType, objColumnValue, arrAllColumn);
    }
    #endregion

    #region 执行插入、修改、删除、保存的公共方法
    /// <summary>
    /// 根据实体的所有项向数据库中插入数据
    /// </summary>
    /// <returns>返回影响的行数</returns>
    public int Insert()
    {
        string strTableName = GetTableName();   //取得表名
        // Every public property becomes an insert column, and the value for property P is read
        // from the private field _p of _entity, so each property needs such a field or the lookup
        // in GetColumnsAllValue fails.
        string[] arrColumn = GetColumnsName();  //取得列名
        string[] arrColumnCSharpType = GetColumnsTypeFullName();    //取得列数据类型
        object[] objColumnValue = GetColumnsAllValue();  //取得实体的列的值
        return ORMapHelper.Insert(strTableName, arrColumn, arrColumnCSharpType, objColumnValue);
    }
    /// <summary>
    /// 根据参数中列名在数据库中插入数据
    /// </summary>
    /// <param name="hash">插入数值数据</param>
    /// <returns>返回影响的行数</returns>
    public int Insert(Hashtable hash)
    {
        string strTableName = GetTableName();   //取得表名
        // Keys that are not property names are left out of the insert; a property missing from the
        // table is simply not written.
        string[] arrColumn = GetColumnsName(hash);   //取得条件中的列名
        string[] arrColumnCSharpType = GetColumnsTypeFullName(arrColumn);    //取得条件中的列的数据类型
        object[] objColumnValue = GetColumnsAllValue(hash, arrColumn);  //取得条件中的列的值
        return ORMapHelper.Insert(strTableName, arrColumn, arrColumnCSharpType, objColumnValue);
    }
    /// <summary>
    /// 根据参数中列名在数据库中插入数据
    /// </summary>
    /// <param name="list">插入数值数据</param>
    /// <returns>返回影响的行数</returns>
    public int Insert(ListDictionary list)
    {
        string strTableName = GetTableName();   //取得表名
        string[] arrColumn = GetColumnsName(list);   //取得条件中的列名
        string[] arrColumnCSharpType = GetColumnsTypeFullName(arrColumn);    //取得条件中的列的数据类型
        object[] objColumnValue = GetColumnsAllValue(list, arrColumn);  //取得条件中的列的值
        return ORMapHelper.Insert(strTableName, arrColumn, arrColumnCSharpType, objColumnValue);
    }
    /// <summary>
    /// 根部实体中的列插入与第二实体（用于声明实体类的缺少元素）中不相同的值
    /// </summary>
    /// <param name="entity">第二个实体</param>
    /// <returns>返回插入数据的行数</returns>
    public int Insert(Entity entity)
    {
        string strTableName = GetTableName();   //取得表名
        // With an empty exclusion list every property is compared. For example, if the second
        // entity is freshly built with Name null and Age 0, and _entity has Name "a" and Age 0,
        // only Name differs and only Name is inserted.
        ArrayList arrayList = GetDifferentColumnsExceptSpecify(new string[0], entity); //取得与实体中相同列不同值的列
        string[] arrColumn = new string[arrayList.Count];
        for (int i = 0; i < arrayList.Count; i++)
        {
            arrColumn[i] = arrayList[i].ToString();
        }
        // The type and value arrays are built from the same differing-column array, so index i of
        // all three describes one column.
        string[] arrColumnCSharpType = GetColumnsTypeFullName(arrColumn); //取得列的数据类型
        object[] objColumnValue = GetEntityFieldValue(arrColumn);  //取得指定列中的实体列的值
        return ORMapHelper.Insert(strTableName, arrColumn, arrColumnCSharpType, objColumnValue);
    }
    /// <summary>
    /// 根据实体的所有项更新数据库信息（根据实体的主键更新）
    /// </summary>
    /// <returns>返回影响的行数</returns>
    public int Update()
    {
        string strTableName = GetTableName();   //取得表名
        // The WHERE part uses the key columns named in the entity type's DescriptionAttribute,
        // with their values taken from _entity.
        string[] arrConditionColumn = GetEntityPrimaryField(); //取得实体的主建
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);  //取得实体的主建的数据类型
        object[] objConditionColumnValue = GetEntityPrimaryFieldValue();    //取得实体主建的值
        // The SET list holds every property, the key columns included, so the key columns are
        // written with the same values used to find the row.
        string[] arrUpdateColumn = GetColumnsName();    //取得实体的列
        string[] arrUpdateColumnCSharpType = GetColumnsTypeFullName(arrUpdateColumn);   //取得实体列的数据类型
        object[] objUpdateColumnValue = GetEntityFieldValue(arrUpdateColumn);    //取得实体列的值
        return ORMapHelper.Update(strTableName, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue, arrUpdateColumn, arrUpdateColumnCSharpType, objUpdateColumnValue);
    }
    /// <summary>
    /// 根据实体中不相同的值的项更新数据库（根据实体的主键更新）
    /// </summary>
    /// <returns>返回影响的行数</returns>
    public int Update(Entity entity)
    {
        string strTableName = GetTableName();   //取得表名
        string[] arrConditionColumn = GetEntityPrimaryField(); //取得实体的主建
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);  //取得实体的主建的数据类型
        object[] objConditionColumnValue = GetEntityPrimaryFieldValue();    //取得实体主建的值
        // Only properties whose private field differs from the second entity, compared as strings,
        // are put in the SET list; the key condition still comes from _entity.
        ArrayList arrayList = GetDifferentColumns(entity);    //取得实体中不相同的项
        string[] arrUpdateColumn = new string[arrayList.Count];   //更新列
        for (int i = 0; i < arrayList.Count; i++)
        {
            arrUpdateColumn[i] = arrayList[i].ToString();   //更新列
        }
        string[] arrUpdateColumnCSharpType = GetColumnsTypeFullName(arrUpdateColumn);   //取得更新列的语言类型的全程
        object[] objUpdateColumnValue = GetEntityFieldValue(arrUpdateColumn);    //取得更新列的值
        return ORMapHelper.Update(strTableName, arrConditionColumn, arrConditionColumnCSharpType,
            objConditionColumnValue, arrUpdateColumn, arrUpdateColumnCSharpType, objUpdateColumnValue);
    }
    /// <summary>
    /// 根据条件更新数据库（如果数据库中不存在则不做任何动作）
    /// </summary>
    /// <param name="hashCondition">更新的条件</param>
    /// <param name="hashFieldValue">更新的值</param>
    /// <returns>返回影响的行数</returns>
    public int Update(Hashtable hashCondition, Hashtable hashFieldValue)
    {
        string strTableName = GetTableName();   //取得表名
        // The WHERE columns come from hashCondition and the SET columns from hashFieldValue; in
        // both, keys that are not property names are dropped before the arrays are built.
        string[] arrConditionColumn = GetColumnsName(hashCondition); //取得条件的列
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);  //取得条件列的数据类型
        object[] objConditionColumnValue = GetColumnsValues(arrConditionColumn, hashCondition);    //取得更新条件的值
        string[] arrUpdateColumn = GetColumnsName(hashFieldValue);    //取得实体的列
        string[] arrUpdateColumnCSharpType = GetColumnsTypeFullName(arrUpdateColumn);   //取得实体列的数据类型
        object[] objUpdateColumnValue = GetColumnsValues(arrUpdateColumn, hashFieldValue);    //取得更新列的值
        return ORMapHelper.Update(strTableName, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue, arrUpdateColumn, arrUpdateColumnCSharpType, objUpdateColumnValue);
    }
    /// <summary>
    /// 根据条件更新数据库（如果数据库中不存在则不做任何动作）
    /// </summary>
    /// <param name="listCondition">更新的条件</param>
    /// <param name="listFieldValue">更新的值</param>
    /// <returns>返回影响的行数</returns>
    public int Update(ListDictionary listCondition, ListDictionary listFieldValue)
    {
        string strTableName = GetTableName();   //取得表名
        string[] arrConditionColumn = GetColumnsName(listCondition); //取得条件的列
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);  //取得条件列的数据类型
        object[] objConditionColumnValue = GetColumnsValues(arrConditionColumn, listCondition);    //取得更新条件的值
        // The SET columns keep the insertion order of listFieldValue, and their values are looked
        // up in that same list.
        string[] arrUpdateColumn = GetColumnsName(listFieldValue);    //取得实体的列
        string[] arrUpdateColumnCSharpType = GetColumnsTypeFullName(arrUpdateColumn);   //取得实体列的数据类型
        object[] objUpdateColumnValue = GetColumnsValues(arrUpdateColumn, listFieldValue);    //取得更新列的值
        return ORMapHelper.Update(strTableName, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue, arrUpdateColumn, arrUpdateColumnCSharpType, objUpdateColumnValue);
    }
    /// <summary>
    /// 删除数据库信息（根据实体的主键删除数据库信息）
    /// </summary>
    /// <returns>返回影响的行数</returns>
    public int Delete()
    {
        string strTableName = GetTableName();   //取得表名
        // Deletes by the key columns from the DescriptionAttribute, with values read from
        // _entity's private fields.
        string[] arrConditionColumn = GetEntityPrimaryField(); //取得实体的主建
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);  //取得实体的主建的数据类型
        object[] objConditionColumnValue = GetEntityPrimaryFieldValue();    //取得实体主建的值
        return ORMapHelper.Delete(strTableName, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue);
    }
    /// <summary>
    /// 根据Hashtable中的参数删除数据库信息（根据条件删除数据库信息）
    /// </summary>
    /// <param name="hash">删除的条件</param>
    /// <returns>返回影响的行数</returns>
    public int Delete(Hashtable hash)
    {
        string strTableName = GetTableName();   //取得表名
        // Keys of the Hashtable that are not property names are silently left out of the delete
        // condition.
        string[] arrConditionColumn = GetColumnsName(hash);   //条件的列
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);    //取得条件列的数据类型
        object[] objConditionColumnValue = GetColumnsAllValue(hash, arrConditionColumn);  //取得条件列的值
        return ORMapHelper.Delete(strTableName, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue);
    }
    /// <summary>
    /// 根据ListDictionary中的参数删除数据库信息（根据条件删除数据库信息）
    /// </summary>
    /// <param name="list">删除的条件</param>
    /// <returns>返回影响的行数</returns>
    public int Delete(ListDictionary list)
    {
        string strTableName = GetTableName();   //取得表名
        string[] arrConditionColumn = GetColumnsName(list);  //条件的列
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);   //取得条件列的数据类型
        object[] objConditionColumnValue = GetColumnsAllValue(list, arrConditionColumn); //取得条件列的值
        return ORMapHelper.Delete(strTableName, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue);
    }
    /// <summary>
    /// 根据该实体和参照实体的主键保存数据
    /// </summary>
    /// <param name="entityOld">参考的实体对象</param>
    /// <returns>影响的行数</returns>
    public int Save(Entity entityOld)
    {
        // The key columns are compared between _entity and entityOld; when they all match the row
        // is updated, otherwise a new row is inserted.
        string[] arrColumn = GetEntityPrimaryField();   //取得主键
        object[] objNewEntityFieldValue = GetEntityFieldValue(arrColumn);   //取得实体的主键
        // True here means the key values are unchanged; the loop below clears it on the first key
        // that differs.
        bool bValueChange = true;   //实体值是否发生变化
        if (entityOld != null)  //是否存在参照的实体
        {
            objNewEntityFieldValue = GetEntityFieldValue(arrColumn);    //取得当前实体的主键列的值
            object[] objOldEntityFieldValue = GetEntityFieldValue(entityOld, arrColumn);    //取得参照实体的主键列的值
            for (int i = 0; i < objNewEntityFieldValue.Length; i++)   //比较主键的列值
            {
                // The first two tests catch a null on one side only; two nulls count as equal.
                if ((objNewEntityFieldValue[i] != null && objOldEntityFieldValue[i] == null) || (objNewEntityFieldValue[i] == null && objOldEntityFieldValue[i] != null) || (objNewEntityFieldValue[i] != null && objNewEntityFieldValue[i].ToString() != objOldEntityFieldValue[i].ToString()))
                {
                    bValueChange = false; //不相同则跳出，应该插入数据
                    break;
                }
            }
        }
        else
        {
            // With no reference entity there is nothing to match against, so the save always
            // inserts.
            bValueChange = false;
        }

        int iRow = -1;
        // For example, a new key 5 held as an int and an old key "5" held as a string have equal
        // string forms, so the row is updated.
        if (bValueChange) //如果实体前后相同则执行更新
        {
            iRow = Update();
        }
        else   //如果前后不相同则执行插入
        {
            iRow = Insert();
        }
        return iRow;
    }
    /// <summary>
    /// 根据该实体和参照实体的主键保存数据
    /// </summary>
    /// <param name="entity">实体对象</param>
    /// <param name="entityOld">对比的实体</param>
    /// <returns>影响的行数</returns>
    public int Save(Entity entity, Entity entityOld)
    {
        // The key comparison uses _entity and entityOld; the entity parameter is used only as the
        // second side of the differing-column search in Update and Insert below.
        string[] arrColumn = GetEntityPrimaryField();   //取得主键
        object[] objNewEntityFieldValue = GetEntityFieldValue(arrColumn);   //取得实体的主键
        bool bValueChange = true;   //实体值是否发生变化
        if (entityOld != null)  //是否存在参照的实体
        {
            objNewEntityFieldValue = GetEntityFieldValue(arrColumn);    //取得当前实体的主键列的值
            object[] objOldEntityFieldValue = GetEntityFieldValue(entityOld, arrColumn);    //取得参照实体的主键列的值
            for (int i = 0; i < objNewEntityFieldValue.Length; i++)   //比较主键的列值
            {
                if ((objNewEntityFieldValue[i] != null && objOldEntityFieldValue[i] == null) || (objNewEntityFieldValue[i] == null && objOldEntityFieldValue[i] != null) || (objNewEntityFieldValue[i] != null && objNewEntityFieldValue[i].ToString() != objOldEntityFieldValue[i].ToString()))
                {
                    bValueChange = false; //不相同则跳出，应该插入数据
                    break;
                }
            }
        }
        else
        {
            bValueChange = false;
        }

        int iRow = -1;
        if (bValueChange) //如果实体前后相同则执行更新
        {
            // Sets only the columns where _entity differs from entity, finding the row by
            // _entity's key values.
            iRow = Update(entity);
        }
        else   //如果前后不相同则执行插入
        {
            // Inserts only the columns where _entity differs from entity, so columns equal to
            // entity's values are left to the database.
            iRow = Insert(entity);
        }
        return iRow;
    }
    /// <summary>
    /// 根据条件和数据库查询结果保存数据
    /// </summary>
    /// <param name="hashCondition">保存的条件</param>
    /// <param name="hashFieldValue">保存的值</param>
    /// <returns>影响的行数</returns>
    public int Save(Hashtable hashCondition, Hashtable hashFieldValue)
    {
        bool bValueChange = true;   //数据库中是否存在该数据
        string strTableName = GetTableName();   //取得表名
        string[] arrConditionColumn = GetColumnsName(hashCondition); //取得条件的列
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);  //取得条件列的数据类型
        object[] objConditionColumnValue = GetColumnsValues(arrConditionColumn, hashCondition);    //取得更新条件的值
        // Asks ORMapHelper whether a row matches the condition columns; that answer alone picks
        // update or insert.
        bValueChange = ORMapHelper.IsExist(strTableName, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue);
        int iRow = -1;
        if (bValueChange) //如果存在则执行更新
        {
            iRow = Update(hashCondition, hashFieldValue);
        }
        else   //如果不存在则执行插入
        {
            // The insert uses hashFieldValue alone, so the condition columns are only written if
            // they are also keys of hashFieldValue.
            iRow = Insert(hashFieldValue);
        }
        return iRow;
    }
    /// <summary>
    /// 根据条件和数据库查询结果保存数据
    /// </summary>
    /// <param name="listCondition">保存的条件</param>
    /// <param name="listFieldValue">保存的值</param>
    /// <returns>影响的行数</returns>
    public int Save(ListDictionary listCondition, ListDictionary listFieldValue)
    {
        bool bValueChange = true;   //数据库中是否存在该数据
        string strTableName = GetTableName();   //取得表名
        string[] arrConditionColumn = GetColumnsName(listCondition); //取得条件的列
        string[] arrConditionColumnCSharpType = GetColumnsTypeFullName(arrConditionColumn);  //取得条件列的数据类型
        object[] objConditionColumnValue = GetColumnsValues(arrConditionColumn, listCondition);    //取得更新条件的值
        // The same existence check as the Hashtable overload; on insert only listFieldValue is
        // written.
        bValueChange = ORMapHelper.IsExist(strTableName, arrConditionColumn, arrConditionColumnCSharpType, objConditionColumnValue);
        int iRow = -1;
        if (bValueChange) //如果存在则执行更新
        {
            iRow = Update(listCondition, listFieldValue);
        }
        else   //如果不存在则执行插入
        {
            iRow = Insert(listFieldValue);
        }
        return iRow;
    }

    /// <summary>
    /// Reads the largest value of the first key column of the entity's table, through ORMapHelper;
    /// any exception is passed on to the caller.
    /// </summary>
    public int GetInt32MaxID()
    {
        try
        {
            string strTableName = GetTableName();
            string[] arrConditionColumn = GetEntityPrimaryField(); //取得实体的主建            
            // Only the first key column is used, so a type with several key columns gets the
            // maximum of the first one listed in its DescriptionAttribute.
            return ORMapHelper.GetInt32MaxID(strTableName, arrConditionColumn[0]);
        }
        catch (Exception e)
        {
            throw e;
        }
    }// end function

    /// <summary>
    /// The same as GetInt32MaxID but returns a long, reading the first key column.
    /// </summary>
    public long GetInt64MaxID()
    {
        try
        {
            string strTableName = GetTableName();
            string[] arrConditionColumn = GetEntityPrimaryField(); //取得实体的主建            
            return ORMapHelper.GetInt64MaxID(strTableName, arrConditionColumn[0]);
        }
        catch (Exception e)
        {
            throw e;
        }
    }// end function

    /// <summary>
    /// Int32类型的数据库中表的最大编号
    /// </summary>
    /// <param name="strField">字段</param>
    /// <returns></returns>
    public int GetInt32MaxID(string strField)
    {
        // Takes the column name from the caller instead of the key list, so any column of the
        // entity's table can be queried.
        try
        {
            string strTableName = GetTableName();
            return ORMapHelper.GetInt32MaxID(strTableName, strField);
        }
        catch (Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Int64类型的数据库中表的最大编号
    /// </summary>
    /// <param name="strField">字段</param>
    /// <returns></returns>
    public long GetInt64MaxID(string strField)
    {
        try
        {
            string strTableName = GetTableName();
            return ORMapHelper.GetInt64MaxID(strTableName, strField);
        }
        catch (Exception e)
        {
            throw e;
        }
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// 取得调用Entity的表的名称
    /// </summary>
    /// <returns>返回的表名</returns>
    private string GetTableName()
    {
        // The short type name is used as is, without namespace, so a class named Users maps to a
        // table named Users.
        return typeof(Entity).Name;
    }
    /// <summary>
    /// 得到实体的类的Private
    /// </summary>
    /// <param name="strField">字段名称</param>
    /// <returns>返回的字段名称</returns>
    private string GetFormatEntityPrivateField(string strField)
    {
        // For example, the property " UserName " becomes the field name "_username"; the lowercase
        // and trim make the lookup ignore the property's letter case.
        return "_" + strField.ToLower().Trim();
    }
    /// <summary>
    /// 取得调用实体的属性信息
    /// </summary>
    /// <returns>返回的两维数组</returns>
    private string[,] GetColumnsInfos()
    {
        // Returns one column per public property, with three rows per column.
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有属性
        int iCount = infos.Length;
        // Row 0 holds the property name, row 1 the short type name such as Int32, and row 2 the
        // full name such as System.Int32.
        string[,] arrColumnsInfo = new string[3, iCount];
        int i = 0;
        while (i < iCount)
        {
            arrColumnsInfo[0, i] = infos[i].Name;
            arrColumnsInfo[1, i] = infos[i].PropertyType.Name;
            arrColumnsInfo[2, i] = infos[i].PropertyType.FullName;
            i++;
        }
        return arrColumnsInfo;
    }
    /// <summary>
    /// 取得调用实体的属性的名称
    /// </summary>
    /// <returns>返回的列名</returns>
    private string[] GetColumnsName()
    {
        // The order of this array is the order GetProperties returns; the other all-column arrays
        // are built the same way and are matched to it by index.
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有属性
        int iCount = infos.Length;  //得到实体的所有属性的个数
        string[] arrColumn = new string[iCount];    //辨别实体的各个属性
        for (int i = 0; i < iCount; i++)    //遍历实体的所有属性
        {
            arrColumn[i] = infos[i].Name;   //添加实体的各个属性
        }
        return arrColumn;
    }
    /// <summary>
    /// 根据Hashtable中的某些项取得实体列
    /// </summary>
    /// <param name="hash">Hashtable数据</param>
    /// <returns>返回的列名</returns>
    private string[] GetColumnsName(Hashtable hash)
    {
        ArrayList arrayList = new ArrayList();
        string[] entityColumn = GetColumnsName();   //取得实体的所有列

        // A Hashtable enumerates its entries in no set order, so the order of the returned columns
        // need not match the order they were added.
        foreach (DictionaryEntry de in hash)
        {
            //遍历实体的所有列，查找是否属于Hashtable的项
            for (int i = 0; i < entityColumn.Length; i++)
            {
                // The match is exact and case-sensitive, so a key "username" does not match a
                // property UserName and is dropped.
                if (entityColumn[i] == de.Key.ToString())
                {
                    // The key object itself is stored, and CopyTo below places it in a string
                    // array, so the keys are expected to be strings.
                    arrayList.Add(de.Key);
                    break;  //找到即跳出
                }
            }
        }
        arrayList.TrimToSize();
        string[] arrColumn = new string[arrayList.Count];
        arrayList.CopyTo(arrColumn, 0);
        return arrColumn;
    }
    /// <summary>
    /// 根据ListDictionary中的某些项取得实体列
    /// </summary>
    /// <param name="list">ListDictionary数据</param>
    /// <returns>返回的列名</returns>
    private string[] GetColumnsName(ListDictionary list)
    {
        ArrayList arrayList = new ArrayList();
        string[] entityColumn = GetColumnsName();   //取得实体的所有列
        // A ListDictionary enumerates in insertion order, so the returned columns keep the
        // caller's order.
        foreach (DictionaryEntry de in list)
        {
            //遍历实体的所有列，查找是否属于ListDictionary的项
            for (int i = 0; i < entityColumn.Length; i++)
            {
                if (entityColumn[i] == de.Key.ToString())
                {
                    arrayList.Add(de.Key);
                    break;  //找到即跳出
                }
            }
        }
        arrayList.TrimToSize();
        string[] arrColumn = new string[arrayList.Count];
        arrayList.CopyTo(arrColumn, 0);
        return arrColumn;
    }
    /// <summary>
    /// 根据列名的值取得Hashtable中的值
    /// </summary>
    /// <param name="arrColumn">要取值的列名</param>
    /// <param name="hash">Hashtable数据</param>
    /// <returns>返回的值数组</returns>
    private object[] GetColumnsValues(string[] arrColumn, Hashtable hash)
    {
        // A column name with no entry in the Hashtable yields null at that index, since the
        // Hashtable indexer returns null for a missing key.
        object[] objConditionColumnValue = new object[arrColumn.Length];   //列的值
        for (int i = 0; i < arrColumn.Length; i++)    //遍历列
        {
            string strConditionKey = arrColumn[i];  //取得列的名称
            objConditionColumnValue[i] = hash[strConditionKey];  //取得列的值
        }
        return objConditionColumnValue;
    }
    /// <summary>
    /// 根据列名的值取得ListDictionary中的值
    /// </summary>
    /// <param name="arrColumn">要取值的列名</param>
    /// <param name="list">ListDictionary数据</param>
    /// <returns>返回的值数组</returns>
    private object[] GetColumnsValues(string[] arrColumn, ListDictionary list)
    {
        object[] objConditionColumnValue = new object[arrColumn.Length];   //列的值
        for (int i = 0; i < arrColumn.Length; i++)    //遍历列
        {
            string strConditionKey = arrColumn[i];  //取得列的名称
            // As with the Hashtable, a missing key gives null for that column.
            objConditionColumnValue[i] = list[strConditionKey];  //取得列的值
        }
        return objConditionColumnValue;
    }
    /// <summary>
    /// 取得指定列之外的列，用于初始化Entity
    /// </summary>
    /// <param name="arrColumn">初始化的数据</param>
    /// <returns>返回除指定项外的列名</returns>
    private string[] GetNotSpecifyColumnsName(string[] arrColumn)
    {
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有数据库列
        // The result size assumes every specified column is a distinct property name. For example,
        // with 5 properties and ["Id"] there are 4 slots; a name that matches no property would
        // leave 5 unmatched properties for 4 slots, and the fifth write would fall outside the
        // array.
        int iCount = infos.Length - arrColumn.Length;    //计算实体的所有数据库列，除去指定的列
        string[] arrUpdateColumn = new string[iCount]; //辨别实体的数据
        int iIndex = 0; //记录实体列的下表

        for (int i = 0; i < infos.Length; i++)    //遍历实体的所有数据库列
        {
            bool bCompareResult = false;    //指定的列与该属性相同则为true
            for (int j = 0; j < arrColumn.Length; j++)    //遍历指定的列
            {
                if (infos[i].Name == arrColumn[j])    //判断该属性是否与指定列相同
                {
                    bCompareResult = true;    //相同则赋值
                    break;  //跳出遍历
                }
            }
            if (!bCompareResult)    //如果不相同则为保存的列
            {
                // Unmatched properties fill the array in GetProperties order.
                arrUpdateColumn[iIndex++] = infos[i].Name; //保存声明实体的属性；
            }
        }
        return arrUpdateColumn; //返回除指定列名的数组
    }
    /// <summary>
    /// 取得与指定实体不相同的列名
    /// </summary>
    /// <param name="arrColumn">指定的列</param>
    /// <param name="entity">用于比较的实体</param>
    /// <returns>返回的列名</returns>
    private ArrayList GetDifferentColumnsExceptSpecify(string[] arrColumn, Entity entity)
    {
        // Returns the names of properties outside arrColumn whose private fields hold different
        // values in _entity and in entity.
        ArrayList arrayList = new ArrayList();
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有数据库列
        for (int i = 0; i < infos.Length; i++)    //遍历实体的所有数据库列
        {
            bool bCompareResult = false;    //指定的列与该属性相同则为true
            for (int j = 0; j < arrColumn.Length; j++)    //遍历指定的列
            {
                if (infos[i].Name == arrColumn[j])    //判断该属性是否与指定列相同
                {
                    bCompareResult = true;    //相同则赋值
                    break;  //跳出遍历
                }
            }
            if (!bCompareResult)    //该列不是指定项
            {
                Type t = typeof(Entity);    //取得实体的类型信息
                string strFieldName = GetFormatEntityPrivateField(infos[i].Name);    //正式化实体的Private字段名称，使用下划线加小写
                // One FieldInfo, looked up on the Entity type, reads the same field from both
                // objects, so each property needs a private field named by
                // GetFormatEntityPrivateField.
                FieldInfo fieldSelf = t.GetField(strFieldName, BindingFlags.NonPublic | BindingFlags.Instance);  //取得第一个实体的该字段
                object objSelf = fieldSelf.GetValue(_entity);    //取得第一个实体的该字段的值
                object objOther = fieldSelf.GetValue(entity);    //取得第二个实体的该字段的值
                // Values are compared by their string forms: null against non-null counts as
                // different, two nulls as equal, and an int 5 against a string "5" as equal.
                if ((objSelf != null && objOther == null) || (objSelf == null && objOther != null)
                    || (objSelf != null && objOther != null && objSelf.ToString() != objOther.ToString()))    //判断两个实体的该值是否相同
                {
                    arrayList.Add(infos[i].Name);   //不相同则为保存的列
                }
            }
        }
        return arrayList; //返回除指定列名的数组
    }
    /// <summary>
    /// 取得实体中与第二个实体中不相同的字段名
    /// </summary>
    /// <param name="entity">第二个实体</param>
    /// <returns>返回的列名</returns>
    private ArrayList GetDifferentColumns(Entity entity)
    {
        // The same comparison as GetDifferentColumnsExceptSpecify, over every property with
        // nothing excluded.
        ArrayList arrayList = new ArrayList();
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有数据库列
        for (int i = 0; i < infos.Length; i++)    //遍历实体的所有数据库列
        {
            Type t = typeof(Entity);    //取得实体的类型信息
            string strFieldName = GetFormatEntityPrivateField(infos[i].Name);    //正式化实体的Private字段名称，使用下划线加小写
            FieldInfo fieldSelf = t.GetField(strFieldName, BindingFlags.NonPublic | BindingFlags.Instance);  //取得第一个实体的该字段
            object objSelf = fieldSelf.GetValue(_entity);    //取得第一个实体的该字段的值
            object objOther = fieldSelf.GetValue(entity);    //取得第二个实体的该字段的值

            // Two nulls are treated as equal, so a property that is null in both entities is never
            // listed.
            if ((objSelf != null && objOther == null) || (objSelf == null && objOther != null)
                || (objSelf != null && objOther != null && objSelf.ToString() != objOther.ToString()))  //判断实体该项的值是否相同
            {
                arrayList.Add(infos[i].Name);   //不相同则为保存的列
            }
        }
        return arrayList; //返回实体中与第二个实体中不相同的字段名
    }
    /// <summary>
    /// 取得列的类型
    /// </summary>
    /// <returns>返回的列类型数组</returns>
    private string[] GetColumnsType()
    {
        // Returns short type names such as Int32, while the GetColumnsTypeFullName overloads
        // return full names such as System.Int32.
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有属性
        int iCount = infos.Length;  //取得属性的个数
        string[] arrColumn = new string[iCount];    //创建返回的列数组
        for (int i = 0; i < iCount; i++)    //遍历实体的属性
        {
            arrColumn[i] = infos[i].PropertyType.Name;  //添加返回的列
        }
        return arrColumn;   //返回数组
    }
    /// <summary>
    /// 取得列的类型
    /// </summary>
    /// <returns>返回的列类型FullName数组</returns>
    private string[] GetColumnsTypeFullName()
    {
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有属性
        int iCount = infos.Length;  //取得属性的个数
        string[] arrColumn = new string[iCount];    //创建返回的列数组
        for (int i = 0; i < iCount; i++)    //遍历实体的属性
        {
            arrColumn[i] = infos[i].PropertyType.FullName;  //添加返回的列
        }
        return arrColumn;   //返回数组
    }
    /// <summary>
    /// 取得列的类型FullName
    /// </summary>
    /// <param name="arrColumn">实体的数据库列数组</param>
    /// <returns>返回的列类型FullName数组</returns>
    private string[] GetColumnsTypeFullName(string[] arrColumn)
    {
        // Type names are looked up by property name, so the result follows the order of arrColumn.
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有属性
        int iColumnsCount = arrColumn.Length;  //取得传入数组的长度
        string[] arrColumnsType = new string[iColumnsCount];    //创建返回的列数组
        int iEntityPropertyCount = infos.Length;    //实体的属性数量
        for (int i = 0; i < iColumnsCount; i++)    //遍历传入的列
        {
            for (int j = 0; j < iEntityPropertyCount; j++)   //遍历实体的所有属性
            {
                // A name that matches no property leaves null at that index.
                if (arrColumn[i] == infos[j].Name)
                {
                    arrColumnsType[i] = infos[j].PropertyType.FullName;  //添加返回的值
                    break;
                }
            }
        }
        return arrColumnsType;   //返回数组
    }
    /// <summary>
    /// 遍历实体中的所有值
    /// </summary>
    /// <returns>返回的实体中对应列的值的数组</returns>
    private object[] GetColumnsAllValue()
    {
        // Reads every property's backing private field from _entity, in the same order as
        // GetColumnsName, so index i lines up with the name and type arrays built for Insert.
        Type t = typeof(Entity);    //取得实体的类型信息
        PropertyInfo[] infos = typeof(Entity).GetProperties();  //得到实体的所有属性
        int iCount = infos.Length;  //取得属性的个数
        string[] arrColumn = GetColumnsName();    //创建返回的列数组
        object[] arrColumnValues = new object[iCount];  //创建返回的值数组
        for (int i = 0; i < iCount; i++)    //遍历传入的列
        {
            string strFieldName = GetFormatEntityPrivateField(arrColumn[i]);    //正式化实体的Private字段名称，使用下划线加小写
            // GetField returns null when no private instance field has the formatted name, and the
            // GetValue call on the next line then throws.
            FieldInfo field = t.GetField(strFieldName, BindingFlags.NonPublic | BindingFlags.Instance);  //反射得到实体的字段
            arrColumnValues[i] = field.GetValue(_entity);    //取得实体的值
        }
        return arrColumnValues;
    }
    /// <summary>
    /// 过滤Hashtable中的列名对应的值
    /// </summary>
    /// <param name="hash">Hashtable类型的数据</param>
    /// <param name="arrColumn">指定的列</param>
    /// <returns>返回Hashtable中的列名对应的值</returns>
    private object[] GetColumnsAllValue(Hashtable hash, string[] arrColumn)
    {
        int iCount = arrColumn.Length;
        object[] objResult = new object[iCount];
        for (int i = 0; i < iCount; i++)
        {
            // The Hashtable indexer yields null for a column the table lacks; the callers pass
            // only names that came from the table's own keys.
            objResult[i] = hash[arrColumn[i]];
        }
        return objResult;
    }
    /// <summary>
    /// 过滤ListDictionary中的列名对应的值
    /// </summary>
    /// <param name="list">ListDictionary类型的数据</param>
    /// <param name="arrColumn">指定的列</param>
    /// <returns>返回ListDictionary中的列名对应的值</returns>
    private object[] GetColumnsAllValue(ListDictionary list, string[] arrColumn)
    {
        int iCount = arrColumn.Length;
        object[] objResult = new object[iCount];
        for (int i = 0; i < iCount; i++)
        {
            objResult[i] = list[arrColumn[i]];
        }
        return objResult;
    }
    /// <summary>
    /// 得到实体的中指定列的对应值
    /// </summary>
    /// <param name="arrColumn">指定列</param>
    /// <returns>返回的值</returns>
    private object[] GetEntityFieldValue(string[] arrColumn)
    {
        // Reads _entity's private fields for the given columns, keeping the order of arrColumn.
        Type t = typeof(Entity);    //取得实体的类型信息
        int iCount = arrColumn.Length;  //取得列的个数
        object[] objColumnValue = new object[iCount];  //创建返回的值数组
        for (int i = 0; i < iCount; i++)    //遍历传入的列
        {
            string strFieldName = GetFormatEntityPrivateField(arrColumn[i]);    //正式化实体的Private字段名称，使用下划线加小写
            FieldInfo field = t.GetField(strFieldName, BindingFlags.NonPublic | BindingFlags.Instance);  //反射得到实体的字段
            objColumnValue[i] = field.GetValue(_entity);    //取得实体的值
        }
        return objColumnValue;
    }
    /// <summary>
    /// 得到指定实体的中指定列的对应值
    /// </summary>
    /// <param name="entity">指定实体</param>
    /// <param name="arrColumn">指定列</param>
    /// <returns>返回的值</returns>
    private object[] GetEntityFieldValue(Entity entity, string[] arrColumn)
    {
        // The same as the one-argument overload but reads from the given entity, which lets Save
        // read the reference entity's key values.
        Type t = typeof(Entity);    //取得实体的类型信息
        int iCount = arrColumn.Length;  //取得列的个数
        object[] objColumnValue = new object[iCount];  //创建返回的值数组
        for (int i = 0; i < iCount; i++)    //遍历传入的列
        {
            string strFieldName = GetFormatEntityPrivateField(arrColumn[i]);    //正式化实体的Private字段名称，使用下划线加小写
            FieldInfo field = t.GetField(strFieldName, BindingFlags.NonPublic | BindingFlags.Instance);  //反射得到实体的字段
            objColumnValue[i] = field.GetValue(entity);    //取得实体的值
        }
        return objColumnValue;
    }
    /// <summary>
    /// 根据数据查询并初始化实体类
    /// </summary>
    /// <param name="strTableName">表名</param>
    /// <param name="arrColumn">列名</param>
    /// <param name="arrColumnCSharpType">该列C#中的类型</param>
    /// <param name="objColumnValue">相应列的值</param>
    /// <param name="arrAllColumn">需要被初始化的列名</param>
    /// <returns>初始化后的实体类对象</returns>
    private Entity GetEntity(string strTableName, string[] arrColumn, string[] arrColumnCSharpType, object[] objColumnValue, string[] arrAllColumn)
    {
        // Selects every column of the table named after the entity type, so the reader offers a
        // column for each property filled below.
        string strCond = "SELECT * FROM " + strTableName;   //定义SQL
        string strWherePart = ORMapHelper.ConstructWhereCondition(arrColumn);    //创建条件字句
        // With no condition columns the WHERE clause is omitted and the query reads the whole
        // table; only its first row is then used.
        strCond = strCond + (strWherePart.Length > 0 ? " WHERE " + strWherePart : ""); //创建SQL
        DbCore dbHelp = new DbCore(DbConnectString.connectionString);
        System.Data.OracleClient.OracleCommand command = dbHelp.GetSqlStringCommand(strCond);
        for (int i = 0; i < arrColumn.Length; i++)
        {
            // Parameter names are built from the same column array given to
            // ConstructWhereCondition, prefixed with a colon in Oracle bind style.
            string para = ":" + arrColumn[i].Trim();
            // A null condition value is sent as DBNull.Value, since a plain null cannot be bound
            // as a parameter value.
            object value = objColumnValue[i] == null ? DBNull.Value : objColumnValue[i];
            string type = arrColumnCSharpType[i];
            ORMapHelper.AddInParameter(dbHelp, command, para, value, type);
        }
        OracleDataReader reader = null;
        try
        {
            dbHelp.Open();

            reader = dbHelp.ExecuteReader(command);  //执行读取
            // Only the first row is read; further matching rows are ignored.
            if (reader.Read())  //从读取器中读取该值
            {
                for (int i = 0; i < arrAllColumn.Length; i++)   //遍历实体的所有属性
                {
                    Type t = typeof(Entity);                //取得实体的类型信息                    
                    // The field name comes from GetFormatEntityPrivateField, so property UserName
                    // is written through the field _username.
                    FieldInfo fieldInfo = t.GetField(GetFormatEntityPrivateField(arrAllColumn[i]), BindingFlags.NonPublic | BindingFlags.Instance);  //取得实体的属性
                    try
                    {
                        // A DBNull column leaves the field as it was, so the target keeps its
                        // earlier value rather than being reset.
                        if (reader[arrAllColumn[i]] != DBNull.Value)
                        {
                            // Rows are written into _entity1: the second constructor argument, or
                            // with the one-argument constructor the entity itself.
                            fieldInfo.SetValue(_entity1, reader[arrAllColumn[i]]);
                        }
                    }
                    catch (Exception ex)
                    {
                        // When the direct assignment fails, the conversion is chosen by the type
                        // name found in the second half of the exception message. For example,
                        // with a message of 80 characters the half is 40, and if "System.Int32"
                        // last occurs at index 55 the Int32 branch runs.
                        int iHalfLength = ex.Message.Length / 2;
                        try
                        {
                            // Each branch converts through the column value's string form; a
                            // value the type cannot parse throws, and the error goes on to the
                            // caller.
                            if (ex.Message.LastIndexOf("System.Int32") >= iHalfLength)
                            {
                                fieldInfo.SetValue(_entity1, Convert.ToInt32(reader[arrAllColumn[i]].ToString()));
                            }
                            else if (ex.Message.LastIndexOf("System.DateTime") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, Convert.ToDateTime(reader[arrAllColumn[i]].ToString()));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.Int16") >= iHalfLength)
                            {
                                fieldInfo.SetValue(_entity1, Convert.ToInt16(reader[arrAllColumn[i]].ToString()));
                            }
                            else if (ex.Message.LastIndexOf("System.Int64") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, Convert.ToInt64(reader[arrAllColumn[i]].ToString()));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.UInt16") >= iHalfLength)
                            {
                                fieldInfo.SetValue(_entity1, Convert.ToUInt16(reader[arrAllColumn[i]].ToString()));
                            }
                            else if (ex.Message.LastIndexOf("System.UInt32") >= iHalfLength)
                            {
                                fieldInfo.SetValue(_entity1, Convert.ToUInt32(reader[arrAllColumn[i]].ToString()));
                            }
                            else if (ex.Message.LastIndexOf("System.UInt64") >= iHalfLength)
                            {
                                fieldInfo.SetValue(_entity1, Convert.ToUInt64(reader[arrAllColumn[i]].ToString()));
                            }
                            else if (ex.Message.LastIndexOf("System.Byte[]") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    // This test comes before the System.Byte one because
                                    // "System.Byte" also occurs inside "System.Byte[]"; a byte
                                    // array message would otherwise take the single-byte branch.
                                    fieldInfo.SetValue(_entity1, reader[arrAllColumn[i]] as byte[]);
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.Single") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, Convert.ToSingle(reader[arrAllColumn[i]].ToString()));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.Double") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, Convert.ToDouble(reader[arrAllColumn[i]].ToString()));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.Boolean") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, Convert.ToBoolean(reader[arrAllColumn[i]].ToString()));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.Char") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, Convert.ToChar(reader[arrAllColumn[i]].ToString()));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.Decimal") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, Convert.ToDecimal(reader[arrAllColumn[i]].ToString()));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.Byte") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    // This branch and the SByte branch pass the column value to
                                    // Convert directly, not its string form as the other numeric
                                    // branches do.
                                    fieldInfo.SetValue(_entity1, Convert.ToByte(reader[arrAllColumn[i]]));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.SByte") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, Convert.ToSByte(reader[arrAllColumn[i]]));
                                }
                            }
                            else if (ex.Message.LastIndexOf("System.String") >= iHalfLength)
                            {
                                if (reader[arrAllColumn[i]] != null && !string.IsNullOrEmpty(reader[arrAllColumn[i]].ToString()))
                                {
                                    fieldInfo.SetValue(_entity1, reader[arrAllColumn[i]].ToString());
                                }
                            }
                            else
                            {
                                // The bare throw rethrows the exception from the failed
                                // assignment; the catch below passes it on, and the outer catch
                                // closes the reader and connection before it reaches the caller.
                                throw;  //没有对应的类型，错误交给调用者
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }
            else
            {
                // With no matching row the result is default(Entity); _entity1 stays the target.
                reader.Close();
                dbHelp.Close();
                // For a class type default(Entity) is null, so callers must check the result
                // before using it.
                return default(Entity);
            }

            reader.Close();
            dbHelp.Close();
        }
        catch (Exception e)
        {
            // The reader and connection are closed on failure as well as on success, and the
            // exception is then rethrown to the caller.
            if (reader != null)
                reader.Close();
            if (dbHelp != null)
                dbHelp.Close();
            throw e;
        }
        // Returns the same object held in _entity1, so with the one-argument constructor the
        // caller's own entity comes back filled.
        return _entity1;    //返回初始后的实体
    }
    /// <summary>
    /// 取得实体中的标记实体的属性
    /// </summary>
    /// <returns>返回的列名</returns>
    private string[] GetEntityPrimaryField()
    {
        string strInfos = string.Empty;
        // Reads the key column list from a DescriptionAttribute placed on the entity class itself,
        // not on its properties.
        Attribute[] attributes = Attribute.GetCustomAttributes(typeof(Entity));  //取得实体反射的所有属性
        int iAttributeIndex = -1;   //记录System.ComponentModel.DescriptionAttribute的下标
        for (int j = 0; j < attributes.Length; j++)   //遍历属性组
        {
            // Attribute.TypeId defaults to the attribute's Type, whose string form is the full
            // type name compared here.
            if (attributes[j].TypeId.ToString() == "System.ComponentModel.DescriptionAttribute")    //检查自定义的属性
            {
                iAttributeIndex = j;  //记录j
                break;  //跳出
            }
        }
        if (iAttributeIndex != -1)    //如果存在自定义属性
        {
            // Spaces are removed, the first eight characters are dropped and stray commas are
            // trimmed from both ends. For example, if the text after the first eight characters is
            // "Id, Code," the result is "Id,Code". The description must have at least eight
            // characters once spaces are gone, or Remove throws.
            strInfos = ((DescriptionAttribute)attributes[iAttributeIndex]).Description.Replace(" ", "").Remove(0, 8).Trim(',');    //取得传入的用来标记主键的实体，用逗号分隔
        }
        // With no DescriptionAttribute strInfos stays empty, and Split then returns an array
        // holding one empty string rather than an empty array.
        string[] arrPrimaryKey = strInfos.Split(',');   //将实体的输入信息放到数组里面
        return arrPrimaryKey;
    }
    /// <summary>
    /// 取得实体中的标记实体的变量的类型的FullName
    /// </summary>
    /// <returns>返回的列名</returns>
    private string[] GetGetEntityPrimaryFieldTypeFullName()
    {
        // Returns the key columns' type full names, in the order they are listed in the
        // description.
        string[] arrPrimaryKeys = GetEntityPrimaryField();  //取得实体的主建名称
        return GetColumnsTypeFullName(arrPrimaryKeys);  //返回实体主键的类型FullName数组
    }
    /// <summary>
    /// 取得实体的主键项的值
    /// </summary>
    /// <returns>返回实体主键项的值数组</returns>
    private object[] GetEntityPrimaryFieldValue()
    {
        // Reads each key column's value from _entity's private field, in the order of the key
        // list, so the values line up with GetEntityPrimaryField and its type names.
        Type t = typeof(Entity);    //取得实体的类型信息
        string[] arrPrimaryKeys = GetEntityPrimaryField();  //取得实体的主建名称
        int iPrimaryKeysCount = arrPrimaryKeys.Length;         //实体的主建的个数
        object[] objConditionColumnValue = new object[iPrimaryKeysCount];   //实体的主键的值
        for (int i = 0; i < iPrimaryKeysCount; i++)    //遍历主键                
        {
            string strFieldName = GetFormatEntityPrivateField(arrPrimaryKeys[i]);    //正式化实体的Private字段名称，使用下划线加小写
            FieldInfo field = t.GetField(strFieldName, BindingFlags.NonPublic | BindingFlags.Instance);  //反射得到实体的字段
            objConditionColumnValue[i] = field.GetValue(_entity);    //取得实体的值
        }
        return objConditionColumnValue; //返回的实体对象
    }
    /// <summary>
    /// 检查实体属性是否是主键项
    /// </summary>
    /// <param name="strEntityProperty">实体的属性名称</param>
    /// <returns>是否是主键项</returns>
    private bool IsPrimayKey(string strEntityProperty)
    {
        Type t = typeof(Entity);    //取得实体的类型信息
        // GetProperty returns null when there is no public property of that name, so the
        // GetCustomAttributes call on the result throws.
        object[] arrAttr = t.GetProperty(strEntityProperty).GetCustomAttributes(false);   //通过反射向获得实体的属性
        int iAttr = -1;     //存储DataObjectFieldAttribute属性的下标变量
        for (int j = 0; j < arrAttr.Length; j++)    //遍历获得实体该属性的反射的列表
        {
            if (arrAttr[j].ToString() == "System.ComponentModel.DataObjectFieldAttribute") //查找自定义属性DataObjectFieldAttribute（表示主键属性）
            {
                iAttr = j;      //记录查找到的下标
                break;  //跳出遍历
            }
        }
        bool bPrimaryKey = false;   //true即该属性是主键项，false即不是
        if (iAttr != -1)    //查找到自定义属性
        {
            // Returns the PrimaryKey flag of the first DataObjectFieldAttribute found; a property
            // without that attribute counts as not a key.
            bPrimaryKey = ((DataObjectFieldAttribute)arrAttr[iAttr]).PrimaryKey;    //该属性是否是主键                
        }
        return bPrimaryKey; //返回判断
    }
    #endregion
}
