/*
 * Hosts the screen's handler in an in-process ASP.NET application for tests. The constructor walks
 * up from the test binaries to find db/schema.sql, then builds a temporary site holding
 * Web.config, the binaries and an App_Data SQLite file. It then creates the application domain
 * that holds a Worker. Requests and direct model or StreamContext work go through that Worker so
 * they see the site's settings, while Exec and Rows open the same database file from the test
 * domain. Dispose removes the whole temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Dot.StreamObject;
using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Mono.Data.Sqlite;
using Xunit;

namespace Ixlelin.UserPanel.Tests
{
    /// <summary>
    /// Serves UID02148A.ashx through the ASP.NET runtime in process, over a temporary copy of web/
    /// whose App_Data database is made from db/schema.sql.
    /// </summary>
    public class ScreenHost : IDisposable
    {
        /// <summary>
        /// Deriving from MarshalByRefObject makes the reference handed back a proxy, so every call
        /// runs inside the ASP.NET domain with that site's configuration.
        /// </summary>
        public class Worker : MarshalByRefObject
        {
            public string Get(string query)
            {
                StringWriter output = new StringWriter();
                // The handler's response is written into output, so the returned text is whatever
                // it rendered for this query string.
                HttpRuntime.ProcessRequest(new SimpleWorkerRequest("UID02148A.ashx", query, output));
                return output.ToString();
            }

            /// <summary>UID02148AM.Search as admin with one (T1, V1) clause and a row limit: each row's values, then its PK_DATA.</summary>
            public List<string> Search(string t1, string v1, int top)
            {
                UID02148AM model = new UID02148AM();
                model.Trans = Context();
                model.ZZLiveBlock = "DEMO";
                model.ZZLOGON_ID = "admin";
                model.Initialize();
                XEventArgs args = new XEventArgs();
                args.Data["T1"] = t1;
                args.Data["V1"] = v1;
                args.Top = top;
                List<string> rows = new List<string>();
                try
                {
                    foreach (VContexts row in model.Search(args, new UID02148AE()).Wxf.Rows)
                    {
                        // Each entry reads like A1|u1 followed by the PK_DATA text, so a test gets
                        // the keys and the primary key from one string.
                        rows.Add(row.getValue("ZNUSRAPM.APPV_CODE") + "|" + row.getValue("ZNUSRAPM.LOGON_ID") + "|" + row.getValue("PK_DATA"));
                    }
                }
                finally
                {
                    // Closed in finally so a throwing search still closes the context.
                    model.Trans.Close();
                }
                return rows;
            }

            /// <summary>ZNUSRAPM keys where APPV_CODE equals appv and (LOGON_ID or APPV_CODE contains text, or an empty child).</summary>
            public List<string> Find(string appv, string text)
            {
                CriteriaRetrieve criteria = new CriteriaRetrieve(typeof(ZNUSRAPMEntity));
                Condition root = criteria.NewCondition();
                root.Equals("APPV_CODE", appv);
                root.NewCondition().Expression("ZNUSRAPM.LOGON_ID", text);
                root.NewCondition().Expression("APPV_CODE", text);
                // The third child has an empty column name; Find("A1", "u1") returning only A1|u1
                // shows it admits no extra rows.
                root.NewCondition().Expression("", text);
                StreamContext trans = Context();
                try
                {
                    return trans.RetrieveEntitys<ZNUSRAPMEntity>(criteria).ConvertAll(e => e.APPV_CODE + "|" + e.LOGON_ID);
                }
                finally
                {
                    trans.Close();
                }
            }

            /// <summary>Saves (A3, logon) in a writeable context, commits when asked, then closes it.</summary>
            public void Store(string logon, bool commit)
            {
                StreamContext trans = Context();
                ZNUSRAPMEntity row = new ZNUSRAPMEntity();
                row.APPV_CODE = "A3";
                row.LOGON_ID = logon;
                try
                {
                    // Without commit the context is closed with the save pending, and the row is
                    // absent afterwards, as ClosingWithoutCommitLeavesNoRow checks.
                    trans.SaveChanges(row);
                    if (commit)
                    {
                        trans.Commit();
                    }
                }
                finally
                {
                    trans.Close();
                }
            }

            private StreamContext Context()
            {
                StreamContext trans = new StreamContext(ZZGeneral.DbName());
                // Every worker context is writeable, reads included, so Store can save through the
                // same helper.
                trans.Writeable = true;
                return trans;
            }

            public override object InitializeLifetimeService()
            {
                // Null gives the proxy an infinite lease, so the Worker stays reachable between
                // test calls however long they sit idle.
                return null;
            }
        }

        private string _Root = "";
        private string _Schema = "";
        private Worker _Worker;

        public ScreenHost()
        {
            string bin = Path.GetDirectoryName(typeof(ScreenHost).Assembly.Location);
            string repo = bin;
            // The first ancestor of the test binaries' folder that holds db/schema.sql is taken as
            // the repository root.
            while (!File.Exists(Path.Combine(repo, "db", "schema.sql")))
            {
                repo = Path.GetDirectoryName(repo);
            }
            _Schema = File.ReadAllText(Path.Combine(repo, "db", "schema.sql"));
            // A new GUID per host keeps separate runs from sharing a folder.
            _Root = Path.Combine(Path.GetTempPath(), "uid02148a-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_Root, "bin"));
            Directory.CreateDirectory(Path.Combine(_Root, "App_Data"));
            File.Copy(Path.Combine(repo, "web", "Web.config"), Path.Combine(_Root, "Web.config"));
            // The ASP.NET runtime loads Worker from the site's bin folder, so every DLL beside the
            // tests, this one included, is copied there.
            foreach (string dll in Directory.GetFiles(bin, "*.dll"))
            {
                File.Copy(dll, Path.Combine(_Root, "bin", Path.GetFileName(dll)));
            }
            // Reset runs before the host is created so the database exists when the site starts.
            Reset();
            _Worker = (Worker)ApplicationHost.CreateApplicationHost(typeof(Worker), "/", _Root);
        }

        /// <summary>Makes a fresh database from db/schema.sql.</summary>
        public void Reset()
        {
            // Deleting a missing file is no error, so this also serves the first build; opening
            // the connection then creates an empty file for the schema.
            File.Delete(Path.Combine(_Root, "App_Data", "uid02148a.db"));
            Exec(_Schema);
        }

        /// <summary>
        /// One request with these name=value fields; the seeded live block DEMO and the parent's
        /// approval code A1 are sent unless a field names them.
        /// </summary>
        public string Post(params string[] fields)
        {
            List<string> query = new List<string>();
            // The leading & makes Contains match a name only at the start of a field. For example,
            // fields {"ZZLiveBlock=X"} give "&ZZLiveBlock=X", so DEMO is not added, while a field
            // XZZLiveBlock=X does not count.
            string given = "&" + string.Join("&", fields);
            if (!given.Contains("&ZZLiveBlock=")) query.Add("ZZLiveBlock=DEMO");
            if (!given.Contains("&ZZPanels:UID02147A:XAPPV_CODE=")) query.Add("ZZPanels:UID02147A:XAPPV_CODE=A1");
            foreach (string field in fields)
            {
                int at = field.IndexOf('=');
                // Only the value after the first = is URL-encoded; the name is sent as written, so
                // each field needs an =.
                query.Add(field.Substring(0, at) + "=" + HttpUtility.UrlEncode(field.Substring(at + 1)));
            }
            return _Worker.Get(string.Join("&", query));
        }

        /// <summary>The worker in the ASP.NET application domain, for calls that need its settings.</summary>
        public Worker App()
        {
            return _Worker;
        }

        public void Exec(string sql)
        {
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of a query, each value as text.</summary>
        public List<string> Rows(string sql)
        {
            List<string> rows = new List<string>();
            using (SqliteConnection connection = Open())
            using (SqliteCommand command = new SqliteCommand(sql, connection))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string[] values = new string[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Convert.ToString turns a database NULL into an empty string, so a null
                        // column shows as nothing between the separators.
                        values[i] = Convert.ToString(reader.GetValue(i));
                    }
                    rows.Add(string.Join("|", values));
                }
            }
            return rows;
        }

        private SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(_Root, "App_Data", "uid02148a.db"));
            connection.Open();
            return connection;
        }

        public void Dispose()
        {
            Directory.Delete(_Root, true);
        }
    }

    /// <summary>
    /// xUnit makes one ScreenHost for all classes in the screen collection and disposes it after
    /// the last, so they share one site and database and do not run in parallel.
    /// </summary>
    [CollectionDefinition("screen")]
    public class ScreenCollection : ICollectionFixture<ScreenHost>
    {
    }
}
