// Stand-in for the maker's GARVEDOR.Frame framework, which no registry serves: a small working
// replacement. DaoFactory reads SqlMap.config beside the library (its connection string and the XML
// map files it names) and keeps every mapped statement by its id.
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MySql.Data.MySqlClient;

namespace GARVEDOR.Frame
{
    public class DaoFactory
    {
        public static DaoFactory Instance { get; } = new DaoFactory();

        public MySqlConnectionStringBuilder DataSource { get; }

        internal Dictionary<string, XmlElement> Statements { get; } = new Dictionary<string, XmlElement>();

        private DaoFactory()
        {
            string dir = Path.GetDirectoryName(typeof(DaoFactory).Assembly.Location);
            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine(dir, "SqlMap.config"));
            DataSource = new MySqlConnectionStringBuilder(config.SelectSingleNode("//dataSource/@connectionString").Value);
            foreach (XmlAttribute map in config.SelectNodes("//sqlMap/@resource"))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(Path.Combine(dir, map.Value));
                foreach (XmlElement statement in doc.SelectNodes("//*[@id]"))
                {
                    Statements.Add(statement.GetAttribute("id"), statement);
                }
            }
        }
    }
}
