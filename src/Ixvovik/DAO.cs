/*
 * Generic static readers that run SQL through DBManager.execute and turn each row dictionary into
 * a new T by calling InitWithAttributes. Condition helpers take alternating column name and value
 * arguments. They put the names into the SQL text and bind the values as parameters. Methods
 * differ in what an empty result returns: a single-row reader or the condition and plain-SQL list
 * readers give null, while GetInfosWithSqlPrepare gives an empty list.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using Ixvovik;

namespace Ixvovik
{
    /// <summary>
    /// Data Access Object 
    /// 数据库连接接口，即代码中的数据库操作都应该使用这几个函数
    /// </summary>
    /// <typeparam name="T">Table class, which must be inherited from SqlDataBase</typeparam>
    public class DAO<T> where T : SqlDataBase, new()
    {
        public DAO()
        {
        }

        /// <summary>
        /// 通过ID获得一行
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static T GetById(int id)
        {
            // Uses the class name of T as the table name, so T must be named exactly like its
            // table.
            return GetInfoWithCondition(typeof(T).Name, new object[] { "id", id });
        }

        /// <summary>
        /// Goes through GetInfosWithSql, so an empty table yields null rather than an empty list.
        /// </summary>
        public static List<T> GetAllInfos(string tableName)
        {
            string sql = string.Format("select * from {0}", tableName);
            List<T> infos = GetInfosWithSql(sql);
            return infos;
        }

        /// <summary>
        /// 通过指定条件获得数据库中的行 [多条件]
        /// 格式像这种 "id", id , "name" ,name
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static T GetInfoWithCondition(string tableName, params object[] options)
        {
            // Example: ("id", 3, "lv", 2) builds select * from T where id=? and lv=? with values
            // [3, 2]; only the first row is mapped.
            Assert.Be(options.Length % 2 == 0, "[DAO GetInfoFromTable] options error.");
            string condition = string.Empty;
            List<object> values = new List<object>();
            for (int i = 0; i < options.Length; i += 2)
            {
                if (i != 0)
                {
                    condition += " and ";
                }
                condition = condition + options[i] + "=?";
                values.Add(options[i + 1]);
            }
            string sql = string.Format("select * from {0} where {1}", tableName, condition);
            var info = GetInfoWithSqlPrepare(sql, values.ToArray());
            return info;
        }

        /// <summary>
        /// 通过指定条件获得数据库中的多条数据
        /// 格式像这种 "id", id , "name" ,name
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static List<T> GetInfosWithCondition(string tableName, params object[] options)
        {
            // Same condition building as GetInfoWithCondition, but every row is mapped.
            Assert.Be(options.Length % 2 == 0, "[DAO GetInfoFromTable] options error.");
            string condition = string.Empty;
            List<object> values = new List<object>();
            for (int i = 0; i < options.Length; i += 2)
            {
                if (i != 0)
                {
                    condition += " and ";
                }
                condition = condition + options[i] + "=?";
                values.Add(options[i + 1]);
            }
            string sql = string.Format("select * from {0} where {1}", tableName, condition);
            var infos = GetInfosWithSqlPrepare(sql, values.ToArray());
            // Converts the empty list from GetInfosWithSqlPrepare into null.
            if (infos.Count == 0)
            {
                return null;
            }
            return infos;
        }

        /// <summary>
        /// 直接使用sql语句查询
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static T GetInfoWithSql(string sql)
        {
            Assert.Be(!string.IsNullOrEmpty(sql), "[DAO GetInfoWithSql] sql cant be null or empty");

            // No parameters are bound, so all values must already be written into sql.
            var result = DBManager.Instance.execute(sql);
            if (result.Count == 0)
            {
                return null;
            }
            // Only the first row is used; any further rows are ignored.
            T info = new T();
            info.InitWithAttributes(result[0]);
            return info;
        }

        /// <summary>
        /// 直接使用sql语句查询
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static List<T> GetInfosWithSql(string sql)
        {
            Assert.Be(!string.IsNullOrEmpty(sql), "[DAO GetInfoWithSql] sql cant be null or empty");
            var result = DBManager.Instance.execute(sql);
            if (result.Count == 0)
            {
                return null;
            }

            List<T> infos = new List<T>();
            for (int i = 0; i < result.Count; i++)
            {
                T info = new T();
                info.InitWithAttributes(result[i]);
                infos.Add(info);
            }
            return infos;
        }

        /// <summary>
        /// 直接使用sql语句查询
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static T GetInfoWithSqlPrepare(string sql, params object[] options)
        {
            Assert.Be(!string.IsNullOrEmpty(sql), "[DAO GetInfoWithSql] sql cant be null or empty");

            var result = DBManager.Instance.execute(sql, options);
            if (result.Count == 0)
            {
                return null;
            }
            T info = new T();
            info.InitWithAttributes(result[0]);
            return info;
        }

        /// <summary>
        /// 直接使用sql语句查询
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static List<T> GetInfosWithSqlPrepare(string sql, params object[] options)
        {
            Assert.Be(!string.IsNullOrEmpty(sql), "[DAO GetInfoWithSql] sql cant be null or empty");
            var result = DBManager.Instance.execute(sql, options);

            // Unlike the other list readers, no rows gives an empty list instead of null.
            List<T> infos = new List<T>();
            for (int i = 0; i < result.Count; i++)
            {
                T info = new T();
                info.InitWithAttributes(result[i]);
                infos.Add(info);
            }
            return infos;
        }
    }
}
