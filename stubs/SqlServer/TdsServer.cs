// Stand-in for SQL Server, for tests and the example only: it is not SQL Server. It serves the TDS
// protocol as System.Data.SqlClient speaks it on 127.0.0.1 and runs each statement on an in-memory
// SQLite database, sending the rows back typed by the declared types of the table's columns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class TdsServer : IDisposable
    {
        const byte SqlBatch = 1, Rpc = 3, TabularResult = 4, Attention = 6, Login7 = 16, PreLogin = 18;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        readonly TcpListener listener;
        readonly SqliteConnection db;
        readonly object dbLock = new object();

        /// <summary>Loads the given .sql files in order, then listens on 127.0.0.1 (port 0 picks a free one).</summary>
        public TdsServer(int port, IEnumerable<string> sqlFiles)
        {
            db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            foreach (var file in sqlFiles)
                using (var cmd = new SqliteCommand(File.ReadAllText(file), db))
                    cmd.ExecuteNonQuery();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public void Dispose()
        {
            listener.Stop();
            lock (dbLock) db.Dispose();
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            int packetSize = 4096;
            try
            {
                using (client)
                using (var stream = client.GetStream())
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        var reply = new Tokens();
                        switch (type)
                        {
                            case PreLogin:
                                // VERSION and ENCRYPTION options; 0x02 says encryption is not supported.
                                reply.Bytes(0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 10, 0, 0x06, 0x40, 0, 0, 0x02);
                                break;
                            case Login7:
                                packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(message, 8)));
                                // Only the packet size is read from the login. The user name,
                                // password and requested database are not checked, and the reply
                                // always reports database V6, whereas SQL Server authenticates the
                                // login and uses the database it asks for.
                                LoginReply(reply, packetSize);
                                break;
                            case SqlBatch:
                                int headers = BitConverter.ToInt32(message, 0);
                                Run(reply, Encoding.Unicode.GetString(message, headers, message.Length - headers), null, false);
                                break;
                            case Rpc:
                                RunRpc(reply, message);
                                break;
                            case Attention:
                                // Attention is only acknowledged. Each statement has already run
                                // to completion on this thread before the next message is read, so
                                // nothing is cancelled, whereas SQL Server stops the running
                                // batch.
                                reply.Done(0xFD, DoneAttn, 0, 0);
                                break;
                            default:
                                continue;
                        }
                        WriteMessage(stream, reply.ToArray(), packetSize);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        static byte[] ReadMessage(Stream stream, out byte type)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadExactly(stream, header, 8)) return null;
                type = header[0];
                var data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(stream, data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        static bool ReadExactly(Stream stream, byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) == 0) return false;
            return true;
        }

        static void WriteMessage(Stream stream, byte[] body, int packetSize)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(packetSize - 8, body.Length - offset);
                bool last = offset + size == body.Length;
                var packet = new byte[size + 8];
                packet[0] = TabularResult;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Buffer.BlockCopy(body, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
            } while (offset < body.Length);
            stream.Flush();
        }

        static void LoginReply(Tokens reply, int packetSize)
        {
            reply.EnvChange(1, Tokens.BVarChar("V6"), Tokens.BVarChar("master"));
            reply.EnvChange(7, Tokens.BVarByte(Collation), Tokens.BVarByte(new byte[0]));
            reply.EnvChange(4, Tokens.BVarChar(packetSize.ToString(CultureInfo.InvariantCulture)), Tokens.BVarChar("4096"));
            var ack = new Tokens();
            ack.Bytes(1, 0x74, 0x00, 0x00, 0x04); // interface, TDS 7.4
            ack.Bytes(Tokens.BVarChar("Microsoft SQL Server"));
            ack.Bytes(10, 0, 0x06, 0x40); // server version 10.00.1600
            reply.Bytes(0xAD);
            reply.UShort(ack.Length);
            reply.Bytes(ack.ToArray());
            reply.Done(0xFD, 0, 0, 0);
        }

        void RunRpc(Tokens reply, byte[] message)
        {
            var reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            reader.ReadBytes(reader.ReadInt32() - 4);
            int nameLength = reader.ReadUInt16();
            string proc = nameLength == 0xFFFF ? (reader.ReadUInt16() == 10 ? "sp_executesql" : "?")
                : new string(reader.ReadChars(nameLength));
            reader.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = new string(reader.ReadChars(reader.ReadByte()));
                reader.ReadByte();
                values.Add(new KeyValuePair<string, object>(name, ReadValue(reader)));
            }
            // Only sp_executesql runs here. Any other procedure name gets error 2812, even where
            // SQL Server would run a stored procedure of that name.
            if (!string.Equals(proc, "sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0)
            {
                reply.Error("Could not find stored procedure '" + proc + "'.", 2812);
                reply.Done(0xFE, DoneError, 0xE0, 0);
                return;
            }
            var sql = (string)values[0].Value;
            // The declared parameter list is dropped and values are bound by name alone, so the
            // declared parameter types are never checked as SQL Server would check them.
            values.RemoveRange(0, Math.Min(2, values.Count)); // the statement and its parameter list
            Run(reply, sql, values, true);
        }

        /// <summary>Reads one TYPE_INFO and the value after it, as an RPC parameter carries them.</summary>
        static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                case 0x6F: // DATETIMEN
                    reader.ReadByte();
                    int length = reader.ReadByte();
                    if (length == 0) return null;
                    var data = reader.ReadBytes(length);
                    if (type == 0x6F)
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, 0))
                            .AddMilliseconds(Math.Round(BitConverter.ToUInt32(data, 4) * 10 / 3.0));
                    if (type == 0x6D) return length == 4 ? BitConverter.ToSingle(data, 0) : BitConverter.ToDouble(data, 0);
                    if (type == 0x68) return data[0] != 0;
                    return length == 1 ? data[0] : length == 2 ? BitConverter.ToInt16(data, 0)
                        : length == 4 ? BitConverter.ToInt32(data, 0) : (object)BitConverter.ToInt64(data, 0);
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    reader.ReadBytes(2);
                    byte scale = reader.ReadByte();
                    int size = reader.ReadByte();
                    if (size == 0) return null;
                    bool positive = reader.ReadByte() == 1;
                    var bits = new int[4];
                    for (int i = 0; i < (size - 1) / 4; i++) bits[i] = reader.ReadInt32();
                    return new decimal(bits[0], bits[1], bits[2], !positive, scale);
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA7: // VARCHAR
                case 0xAF: // CHAR
                    bool plp = reader.ReadUInt16() == 0xFFFF;
                    reader.ReadBytes(5);
                    var text = new MemoryStream();
                    if (plp)
                    {
                        if (reader.ReadUInt64() == ulong.MaxValue) return null;
                        for (int chunk; (chunk = reader.ReadInt32()) != 0;) text.Write(reader.ReadBytes(chunk), 0, chunk);
                    }
                    else
                    {
                        int chars = reader.ReadUInt16();
                        if (chars == 0xFFFF) return null;
                        text.Write(reader.ReadBytes(chars), 0, chars);
                    }
                    return (type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.GetEncoding(28591)).GetString(text.ToArray());
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        /// <summary>Runs the SQL on SQLite and writes its result sets, or an ERROR token, to the reply.</summary>
        void Run(Tokens reply, string sql, List<KeyValuePair<string, object>> parameters, bool inProc)
        {
            byte done = inProc ? (byte)0xFF : (byte)0xFD;
            var results = new List<ResultSet>();
            int affected = 0;
            try
            {
                // One lock and one in-memory SQLite connection serve all clients. Statements from
                // different connections run one at a time on shared data, without SQL Server's
                // concurrent sessions or isolation.
                lock (dbLock)
                    using (var cmd = new SqliteCommand(ToSqlite(sql), db))
                    {
                        if (parameters != null)
                            foreach (var p in parameters)
                                cmd.Parameters.AddWithValue(p.Key, p.Value is decimal ? (double)(decimal)p.Value : p.Value);
                        using (var reader = cmd.ExecuteReader())
                        {
                            do
                                if (reader.FieldCount > 0) results.Add(ResultSet.Read(reader));
                            while (reader.NextResult());
                            affected = reader.RecordsAffected;
                        }
                    }
            }
            catch (Exception e)
            {
                // Every failure becomes error 50000 with class 16 and SQLite's message text, not
                // the error number and message SQL Server would give.
                reply.Error(e.Message, 50000);
                reply.Done(done, DoneError, 0, 0);
                if (inProc) EndProc(reply, DoneError);
                return;
            }
            foreach (var result in results)
            {
                result.Write(reply);
                reply.Done(done, (ushort)(DoneCount | (inProc || result != results[results.Count - 1] ? DoneMore : 0)), 0xC1, result.Rows.Count);
            }
            if (results.Count == 0) reply.Done(done, (ushort)(DoneCount | (inProc ? DoneMore : 0)), 0xC3, Math.Max(0, affected));
            if (inProc) EndProc(reply, 0);
        }

        static void EndProc(Tokens reply, ushort status)
        {
            reply.Bytes(0x79);
            reply.Int(0);
            reply.Done(0xFE, status, 0xE0, 0);
        }

        /// <summary>Rewrites the T-SQL that SQLite does not read as it is: a leading SELECT TOP (n).</summary>
        static string ToSqlite(string sql)
        {
            // Only a leading SELECT TOP with a parenthesised number becomes LIMIT. Any other T-SQL
            // reaches SQLite unchanged.
            var top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
            if (!top.Success) return sql;
            return "SELECT" + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
        }

        /// <summary>The rows of one result set, with the TDS type chosen for each column.</summary>
        sealed class ResultSet
        {
            readonly List<string> names = new List<string>();
            readonly List<Column> columns = new List<Column>();
            public readonly List<object[]> Rows = new List<object[]>();

            public static ResultSet Read(SqliteDataReader reader)
            {
                var result = new ResultSet();
                var declared = new List<string>();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    result.names.Add(reader.GetName(i));
                    declared.Add(reader.GetDataTypeName(i).ToUpperInvariant());
                }
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                        row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    result.Rows.Add(row);
                }
                // A computed column has no declared type: it takes the type of its first value.
                for (int i = 0; i < declared.Count; i++)
                {
                    if (declared[i] == "")
                    {
                        var value = result.Rows.Find(r => r[i] != null);
                        object first = value == null ? null : value[i];
                        declared[i] = first is string ? "NVARCHAR" : first is double || first is float ? "FLOAT"
                            : first is decimal ? "DECIMAL(38,10)" : first is DateTime ? "DATETIME"
                            : first is long && ((long)first > int.MaxValue || (long)first < int.MinValue) ? "BIGINT" : "INT";
                    }
                    result.columns.Add(new Column(declared[i]));
                }
                return result;
            }

            public void Write(Tokens reply)
            {
                reply.Bytes(0x81);
                reply.UShort(names.Count);
                for (int i = 0; i < names.Count; i++)
                {
                    reply.Int(0);
                    // Every column is announced as nullable and updatable, whatever the table
                    // declares.
                    reply.UShort(0x0009); // nullable, updatable
                    columns[i].WriteTypeInfo(reply);
                    reply.Bytes(Tokens.BVarChar(names[i]));
                }
                foreach (var row in Rows)
                {
                    reply.Bytes(0xD1);
                    for (int i = 0; i < row.Length; i++) columns[i].WriteValue(reply, row[i]);
                }
            }
        }

        /// <summary>The TDS type of a column, taken once from its declared SQL type.</summary>
        sealed class Column
        {
            readonly byte token, size, precision, scale;
            readonly int maxLength = 8000;

            public Column(string type)
            {
                if (type.Contains("SMALLINT")) { token = 0x26; size = 2; }
                else if (type.Contains("BIGINT")) { token = 0x26; size = 8; }
                else if (type.Contains("INT")) { token = 0x26; size = 4; }
                else if (type.Contains("DEC") || type.Contains("NUMERIC"))
                {
                    var m = Regex.Match(type, @"\((\d+)\s*(?:,\s*(\d+))?\)");
                    token = 0x6A;
                    size = 17;
                    precision = m.Success ? byte.Parse(m.Groups[1].Value) : (byte)18;
                    scale = m.Success && m.Groups[2].Success ? byte.Parse(m.Groups[2].Value) : (byte)0;
                }
                else if (type.Contains("DATE") || type.Contains("TIME")) { token = 0x6F; size = 8; }
                else if (type.Contains("BIT") || type.Contains("BOOL")) { token = 0x68; size = 1; }
                else if (type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB")) { token = 0x6D; size = 8; }
                else
                {
                    var m = Regex.Match(type, @"^N?CHAR\s*\((\d+)\)");
                    token = m.Success ? (byte)0xEF : (byte)0xE7;
                    if (m.Success) maxLength = 2 * int.Parse(m.Groups[1].Value);
                }
            }

            public void WriteTypeInfo(Tokens reply)
            {
                if (token == 0x6A) reply.Bytes(token, size, precision, scale);
                else if (token == 0xEF || token == 0xE7)
                {
                    reply.Bytes(token);
                    reply.UShort(maxLength);
                    reply.Bytes(Collation);
                }
                else reply.Bytes(token, size);
            }

            public void WriteValue(Tokens reply, object value)
            {
                var c = CultureInfo.InvariantCulture;
                if (token == 0xEF || token == 0xE7)
                {
                    if (value == null) { reply.UShort(0xFFFF); return; }
                    var bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, c));
                    reply.UShort(bytes.Length);
                    reply.Bytes(bytes);
                    return;
                }
                if (value == null) { reply.Bytes(0); return; }
                reply.Bytes(size);
                if (token == 0x26)
                    reply.Bytes(size == 2 ? BitConverter.GetBytes(Convert.ToInt16(value, c))
                        : size == 4 ? BitConverter.GetBytes(Convert.ToInt32(value, c)) : BitConverter.GetBytes(Convert.ToInt64(value, c)));
                else if (token == 0x6A)
                {
                    decimal d = Math.Round(Convert.ToDecimal(value, c), scale);
                    for (int s = 0; s < scale; s++) d *= 10;
                    var bits = decimal.GetBits(decimal.Truncate(d));
                    reply.Bytes(d >= 0 ? (byte)1 : (byte)0);
                    reply.Int(bits[0]); reply.Int(bits[1]); reply.Int(bits[2]); reply.Int(0);
                }
                else if (token == 0x6F)
                {
                    var t = value is DateTime ? (DateTime)value : DateTime.Parse(Convert.ToString(value, c), c);
                    var since = t - new DateTime(1900, 1, 1);
                    reply.Int((int)Math.Floor(since.TotalDays));
                    reply.Int((int)Math.Round((since - TimeSpan.FromDays(Math.Floor(since.TotalDays))).TotalMilliseconds * 0.3));
                }
                else if (token == 0x68) reply.Bytes(Convert.ToBoolean(value, c) ? (byte)1 : (byte)0);
                else reply.Bytes(BitConverter.GetBytes(Convert.ToDouble(value, c)));
            }
        }

        /// <summary>A growing TDS token stream, little-endian as TDS writes its numbers.</summary>
        sealed class Tokens
        {
            readonly MemoryStream buffer = new MemoryStream();

            public int Length { get { return (int)buffer.Length; } }
            public byte[] ToArray() { return buffer.ToArray(); }
            public void Bytes(params byte[] bytes) { buffer.Write(bytes, 0, bytes.Length); }
            public void UShort(int value) { Bytes((byte)value, (byte)(value >> 8)); }
            public void Int(int value) { Bytes(BitConverter.GetBytes(value)); }

            public static byte[] BVarChar(string text)
            {
                var bytes = new byte[1 + 2 * text.Length];
                bytes[0] = (byte)text.Length;
                Encoding.Unicode.GetBytes(text, 0, text.Length, bytes, 1);
                return bytes;
            }

            public static byte[] BVarByte(byte[] data)
            {
                var bytes = new byte[1 + data.Length];
                bytes[0] = (byte)data.Length;
                data.CopyTo(bytes, 1);
                return bytes;
            }

            public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
            {
                Bytes(0xE3);
                UShort(1 + newValue.Length + oldValue.Length);
                Bytes(type);
                Bytes(newValue);
                Bytes(oldValue);
            }

            public void Done(byte token, ushort status, ushort command, long rows)
            {
                Bytes(token);
                UShort(status);
                UShort(command);
                Bytes(BitConverter.GetBytes(rows));
            }

            public void Error(string text, int number)
            {
                var body = new Tokens();
                body.Int(number);
                body.Bytes(1, 16); // state, class
                body.UShort(text.Length);
                body.Bytes(Encoding.Unicode.GetBytes(text));
                body.Bytes(Tokens.BVarChar("V6"));
                body.Bytes(0);
                body.Int(1);
                Bytes(0xAA);
                UShort(body.Length);
                Bytes(body.ToArray());
            }
        }
    }
}
