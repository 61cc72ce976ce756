// Starts the SQL Server stand-in (see TdsServer.cs) as its own process.
using System;
using System.Linq;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn.exe PORT [FILE.sql ...]");
                return 2;
            }
            var server = new TdsServer(int.Parse(args[0]), args.Skip(1));
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1,{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
