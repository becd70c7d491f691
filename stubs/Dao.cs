// Stand-in for the maker's GARVEDOR.Frame.Dao, which no registry serves: a small working replacement
// that runs the mapped statements of DaoFactory on MariaDB through MySql.Data. #name# binds a
// Hashtable key, a property of the parameter, or a simple parameter as #value# (a missing name binds
// NULL); <iterate property="X" conjunction=","> repeats its text for each element of list X, whose
// members are #X[].name#. Outside Trans() each call runs on its own connection; after Trans() every
// call joins one transaction until Commit() or RollBack().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using MySql.Data.MySqlClient;

namespace GARVEDOR.Frame
{
    public class Dao
    {
        private static readonly Regex ParamName = new Regex("#([^#]+)#");
        private MySqlConnection conn;
        private MySqlTransaction tran;

        /// <summary>
        /// Maps each row to T by column name; for a simple T, the first column.
        /// </summary>
        public IList<T> Get<T>(string id, object param)
        {
            return Run(id, param, (cmd, statement) =>
            {
                List<T> list = new List<T>();
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (IsSimple(typeof(T)))
                        {
                            list.Add((T)To(reader.GetValue(0), typeof(T)));
                            continue;
                        }
                        T row = Activator.CreateInstance<T>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            Set(row, reader.GetName(i), reader.GetValue(i));
                        }
                        list.Add(row);
                    }
                }
                return list;
            });
        }

        /// <summary>
        /// Sets the statement's keyProperty of param from the new auto-increment id.
        /// </summary>
        public void Insert(string id, object param)
        {
            Run(id, param, (cmd, statement) =>
            {
                int rows = cmd.ExecuteNonQuery();
                if (statement.HasAttribute("keyProperty"))
                {
                    Set(param, statement.GetAttribute("keyProperty"), cmd.LastInsertedId);
                }
                return rows;
            });
        }

        /// <summary>
        /// Returns the rows affected (matched, for an update).
        /// </summary>
        public int Save(string id, object param)
        {
            return Run(id, param, (cmd, statement) => cmd.ExecuteNonQuery());
        }

        public void Trans()
        {
            conn = Open();
            tran = conn.BeginTransaction();
        }

        public void Commit()
        {
            tran.Commit();
            Close();
        }

        public void RollBack()
        {
            tran?.Rollback();
            Close();
        }

        private void Close()
        {
            conn?.Dispose();
            conn = null;
            tran = null;
        }

        private static MySqlConnection Open()
        {
            MySqlConnection c = new MySqlConnection(DaoFactory.Instance.DataSource.ConnectionString);
            c.Open();
            return c;
        }

        private TResult Run<TResult>(string id, object param, Func<MySqlCommand, XmlElement, TResult> execute)
        {
            XmlElement statement = DaoFactory.Instance.Statements[id];
            MySqlConnection c = conn ?? Open();
            try
            {
                using (MySqlCommand cmd = new MySqlCommand("", c, tran))
                {
                    StringBuilder sql = new StringBuilder();
                    foreach (XmlNode node in statement.ChildNodes)
                    {
                        if (node is XmlElement iterate && iterate.Name == "iterate")
                        {
                            string property = iterate.GetAttribute("property");
                            string prefix = property + "[].";
                            IEnumerable<object> items = ((IEnumerable)Value(param, property)).Cast<object>();
                            sql.Append(string.Join(iterate.GetAttribute("conjunction"), items.Select(item =>
                                Bind(iterate.InnerText, cmd, name => name.StartsWith(prefix) ? Value(item, name.Substring(prefix.Length)) : Value(param, name)))));
                        }
                        else
                        {
                            sql.Append(Bind(node.InnerText, cmd, name => Value(param, name)));
                        }
                    }
                    cmd.CommandText = sql.ToString();
                    return execute(cmd, statement);
                }
            }
            finally
            {
                if (c != conn)
                {
                    c.Dispose();
                }
            }
        }

        private static string Bind(string text, MySqlCommand cmd, Func<string, object> value)
        {
            return ParamName.Replace(text, m =>
            {
                string name = "@p" + cmd.Parameters.Count;
                cmd.Parameters.AddWithValue(name, value(m.Groups[1].Value) ?? DBNull.Value);
                return name;
            });
        }

        private static object Value(object param, string name)
        {
            if (param is IDictionary map)
            {
                return map[name];
            }
            if (param == null || IsSimple(param.GetType()))
            {
                return name == "value" ? param : null;
            }
            return param.GetType().GetProperty(name)?.GetValue(param);
        }

        private static void Set(object target, string name, object value)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property != null && value != DBNull.Value)
            {
                property.SetValue(target, To(value, property.PropertyType));
            }
        }

        private static object To(object value, Type type)
        {
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
    }
}
