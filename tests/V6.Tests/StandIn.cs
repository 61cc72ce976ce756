using System;
using System.IO;
using System.Linq;
using SqlServerStandIn;
using Xunit;

namespace V6.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in in-process on a free loopback port, loaded with the schema and
    /// the example's sample data.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        readonly TdsServer server;

        public StandIn()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "src", "V6.sql")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            server = new TdsServer(0, new[] { Path.Combine(root, "src", "V6.sql"), Path.Combine(root, "example", "sample.sql") });
            ConnectionString = "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=V6;User ID=v6;Password=v6";
        }

        public string ConnectionString { get; private set; }

        public V6DataContext Open()
        {
            return new V6DataContext(ConnectionString);
        }

        public static V6Quote Quote(V6DataContext context, int id, int version)
        {
            return context.V6Quotes.Single(q => q.Id == id && q.Version == version);
        }

        /// <summary>Line item 101, the window of quote 42 that carries every kind of BOM row.</summary>
        public static V6QuoteItem Window(V6DataContext context)
        {
            return context.V6QuoteItems.Single(i => i.Id == 101);
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandIn>
    {
    }
}
