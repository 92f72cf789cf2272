// Stand-in for SQL Server (no SQL Server can be had on these machines): it listens on 127.0.0.1,
// speaks TDS 7.4 to System.Data.SqlClient (pre-login, login, SQL batches and sp_executesql calls)
// and runs each statement on a SQLite file through Microsoft.Data.Sqlite, creating the file from
// the schema when it is new. It is not SQL Server: it knows only what whatslink sends.
// Usage: SqlServerStub <port> <database file> <schema.sql>
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    public static class Program
    {
        const int PacketSize = 4096;
        const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        const byte IntN = 0x26, BitN = 0x68, NVarChar = 0xE7;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly object Gate = new();
        static SqliteConnection database;

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0], CultureInfo.InvariantCulture);
            bool fresh = !File.Exists(args[1]);
            database = new SqliteConnection("Data Source=" + args[1]);
            database.Open();
            if (fresh)
                foreach (var statement in TSql.Translate(File.ReadAllText(args[2])))
                    Execute(statement.Sql, new List<(string, object)>());
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, database {args[1]}");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                try
                {
                    for (var (type, data) = Receive(stream); data != null; (type, data) = Receive(stream))
                    {
                        var answer = new Tokens();
                        switch (type)
                        {
                            case 0x12: PreLogin(answer); break;
                            case 0x10: Login(answer); break;
                            case 0x01:
                                int headers = BitConverter.ToInt32(data, 0);
                                Run(answer, Encoding.Unicode.GetString(data, headers, data.Length - headers), new List<(string, object)>(), false);
                                break;
                            case 0x03: Rpc(answer, data); break;
                            case 0x06: answer.Done(Done, 0x20, 0, 0); break;
                            default:
                                answer.Error($"message type 0x{type:X2} is not supported");
                                answer.Done(Done, 0x02, 0, 0);
                                break;
                        }
                        Send(stream, answer.ToArray());
                    }
                }
                catch (IOException) { }
            }
        }

        static (byte, byte[]) Receive(Stream stream)
        {
            var message = new MemoryStream();
            byte type = 0;
            while (true)
            {
                byte[] header = ReadExactly(stream, 8);
                if (header == null) return (0, null);
                type = header[0];
                message.Write(ReadExactly(stream, ((header[2] << 8) | header[3]) - 8));
                if ((header[1] & 0x01) != 0) return (type, message.ToArray());
            }
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) return null;
                read += n;
            }
            return buffer;
        }

        static void Send(Stream stream, byte[] body)
        {
            byte id = 1;
            int offset = 0;
            do
            {
                int length = Math.Min(PacketSize - 8, body.Length - offset);
                bool last = offset + length == body.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0 });
                stream.Write(body, offset, length);
                offset += length;
            } while (offset < body.Length);
        }

        static void PreLogin(Tokens answer)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
            var options = new (byte, byte[])[] { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[0]), (4, new byte[] { 0 }) };
            int offset = options.Length * 5 + 1;
            foreach (var (token, data) in options)
            {
                answer.Byte(token);
                answer.Byte((byte)(offset >> 8)); answer.Byte((byte)offset);
                answer.Byte((byte)(data.Length >> 8)); answer.Byte((byte)data.Length);
                offset += data.Length;
            }
            answer.Byte(0xFF);
            foreach (var (_, data) in options) answer.Bytes(data);
        }

        static void Login(Tokens answer)
        {
            var ack = new Tokens();
            ack.Byte(1);
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.BVarChar("SQL Server stand-in");
            ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            answer.Byte(0xAD); answer.UShort(ack.Length); answer.Bytes(ack.ToArray());
            EnvChange(answer, 1, "dbomabdo", "master");
            EnvChange(answer, 4, PacketSize.ToString(CultureInfo.InvariantCulture), PacketSize.ToString(CultureInfo.InvariantCulture));
            answer.Byte(0xE3); answer.UShort(8); answer.Byte(7); answer.Byte(5); answer.Bytes(Collation); answer.Byte(0);
            answer.Done(Done, 0, 0, 0);
        }

        static void EnvChange(Tokens answer, byte type, string now, string before)
        {
            answer.Byte(0xE3); answer.UShort(3 + 2 * (now.Length + before.Length)); answer.Byte(type);
            answer.BVarChar(now); answer.BVarChar(before);
        }

        // sp_executesql: the statement, its declarations, then one value a parameter.
        static void Rpc(Tokens answer, byte[] data)
        {
            int p = BitConverter.ToInt32(data, 0);
            int nameLength = BitConverter.ToUInt16(data, p);
            p += 2;
            bool executeSql = nameLength == 0xFFFF ? BitConverter.ToUInt16(data, p) == 10
                : Encoding.Unicode.GetString(data, p, nameLength * 2).Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
            p += (nameLength == 0xFFFF ? 2 : nameLength * 2) + 2;
            var values = new List<(string, object)>();
            try
            {
                while (p < data.Length)
                {
                    string name = Encoding.Unicode.GetString(data, p + 1, data[p] * 2);
                    p += 1 + data[p] * 2 + 1;
                    values.Add((name, ReadValue(data, ref p)));
                }
                if (!executeSql || values.Count < 1) throw new NotSupportedException("only sp_executesql is supported");
            }
            catch (Exception ex)
            {
                answer.Error(ex.Message);
                answer.Done(DoneProc, 0x02, 0, 0);
                return;
            }
            Run(answer, (string)values[0].Item2, values.Skip(2).ToList(), true);
        }

        static object ReadValue(byte[] d, ref int p)
        {
            byte type = d[p++];
            switch (type)
            {
                case IntN:
                    {
                        int length = d[p + 1];
                        p += 2;
                        if (length == 0) return null;
                        long value = length switch { 1 => d[p], 2 => BitConverter.ToInt16(d, p), 4 => BitConverter.ToInt32(d, p), _ => BitConverter.ToInt64(d, p) };
                        p += length;
                        return value;
                    }
                case NVarChar:
                    {
                        int max = BitConverter.ToUInt16(d, p);
                        p += 2 + 5;
                        var bytes = new MemoryStream();
                        if (max == 0xFFFF)
                        {
                            if (BitConverter.ToUInt64(d, p) == ulong.MaxValue) { p += 8; return null; }
                            p += 8;
                            for (int n = BitConverter.ToInt32(d, p); n != 0; n = BitConverter.ToInt32(d, p))
                            {
                                bytes.Write(d, p + 4, n);
                                p += 4 + n;
                            }
                            p += 4;
                        }
                        else
                        {
                            int n = BitConverter.ToUInt16(d, p);
                            p += 2;
                            if (n == 0xFFFF) return null;
                            bytes.Write(d, p, n);
                            p += n;
                        }
                        return Encoding.Unicode.GetString(bytes.ToArray());
                    }
                default:
                    throw new NotSupportedException($"parameter type 0x{type:X2} is not supported");
            }
        }

        static void Run(Tokens answer, string batch, List<(string, object)> parameters, bool inProc)
        {
            byte done = inProc ? DoneInProc : Done;
            try
            {
                var statements = TSql.Translate(batch);
                lock (Gate)
                {
                    for (int i = 0; i < statements.Count; i++)
                    {
                        var statement = statements[i];
                        string sql = statement.Sql;
                        if (statement.Condition != null && Convert.ToInt64(Execute("SELECT " + statement.Condition, parameters).Rows[0][0]) == 0)
                            sql = statement.Otherwise;
                        if (sql == null) continue;
                        var result = Execute(sql, parameters);
                        int more = i < statements.Count - 1 || inProc ? 1 : 0;
                        if (result.Columns != null)
                        {
                            answer.Results(result.Columns, result.Rows);
                            answer.Done(done, 0x10 | more, 0xC1, result.Rows.Count);
                        }
                        else answer.Done(done, 0x10 | more, Command(sql), result.Affected);
                    }
                    if (statements.Count == 0) answer.Done(done, inProc ? 1 : 0, 0, 0);
                }
            }
            catch (Exception ex)
            {
                answer.Error(ex.Message);
                answer.Done(done, 0x02 | (inProc ? 1 : 0), 0, 0);
            }
            if (inProc)
            {
                answer.Byte(0x79); answer.Int(0);
                answer.Done(DoneProc, 0, 0, 0);
            }
        }

        static int Command(string sql) => sql.TrimStart().Split(' ', '(', '[')[0].ToLowerInvariant() switch
        {
            "insert" => 0xC3,
            "delete" => 0xC4,
            "update" => 0xC5,
            _ => 0,
        };

        record Column(string Name, byte Type, int Size);
        record Result(List<Column> Columns, List<object[]> Rows, int Affected);

        static Result Execute(string sql, List<(string, object)> parameters)
        {
            using var command = database.CreateCommand();
            command.CommandText = sql;
            foreach (string name in TSql.ParameterNames(sql))
                foreach (var (given, value) in parameters)
                    if (given.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        command.Parameters.AddWithValue(name, value ?? DBNull.Value);
                        break;
                    }
            using var reader = command.ExecuteReader();
            if (reader.FieldCount == 0) return new Result(null, null, reader.RecordsAffected);
            var declared = new string[reader.FieldCount];
            for (int i = 0; i < declared.Length; i++)
            {
                try { declared[i] = reader.GetDataTypeName(i).ToUpperInvariant(); }
                catch (InvalidOperationException) { declared[i] = ""; }
            }
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            var columns = new List<Column>();
            for (int i = 0; i < declared.Length; i++)
                columns.Add(Describe(reader.GetName(i), declared[i], rows.Select(r => r[i]).Where(v => v is not DBNull).ToList()));
            return new Result(columns, rows, 0);
        }

        // The TDS type of a column: from its declared type and the values SQLite gave.
        static Column Describe(string name, string declared, List<object> values)
        {
            if (values.Count == 0)
                return declared.Contains("BIT") ? new Column(name, BitN, 1)
                    : declared.Contains("INT") ? new Column(name, IntN, declared.Contains("BIGINT") ? 8 : 4)
                    : new Column(name, NVarChar, 8000);
            if (values.All(v => v is long))
                return declared.Contains("BIT") ? new Column(name, BitN, 1)
                    : new Column(name, IntN, declared.Contains("BIGINT") || values.Any(v => (long)v is > int.MaxValue or < int.MinValue) ? 8 : 4);
            return new Column(name, NVarChar, values.Any(v => Text(v).Length > 4000) ? 0xFFFF : 8000);
        }

        static string Text(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

        class Tokens
        {
            readonly MemoryStream buffer = new();
            public int Length => (int)buffer.Length;
            public byte[] ToArray() => buffer.ToArray();
            public void Byte(int b) => buffer.WriteByte((byte)b);
            public void Bytes(byte[] b) => buffer.Write(b);
            public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));
            public void Int(int v) => Bytes(BitConverter.GetBytes(v));
            public void BVarChar(string s) { Byte(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

            public void Done(byte token, int status, int command, long count)
            {
                Byte(token); UShort(status); UShort(command); Bytes(BitConverter.GetBytes(count));
            }

            public void Error(string message)
            {
                var body = new Tokens();
                body.Int(50000); body.Byte(1); body.Byte(16);
                body.UShort(message.Length); body.Bytes(Encoding.Unicode.GetBytes(message));
                body.BVarChar("127.0.0.1"); body.BVarChar(""); body.Int(1);
                Byte(0xAA); UShort(body.Length); Bytes(body.ToArray());
            }

            public void Results(List<Column> columns, List<object[]> rows)
            {
                Byte(0x81); UShort(columns.Count);
                foreach (var column in columns)
                {
                    Int(0); UShort(0x0001); Byte(column.Type);
                    if (column.Type == NVarChar) { UShort(column.Size); Bytes(Collation); }
                    else Byte(column.Size);
                    BVarChar(column.Name);
                }
                foreach (var row in rows)
                {
                    Byte(0xD1);
                    for (int i = 0; i < columns.Count; i++) Value(columns[i], row[i]);
                }
            }

            void Value(Column column, object value)
            {
                bool isNull = value is DBNull;
                switch (column.Type)
                {
                    case IntN:
                        Byte(isNull ? 0 : column.Size);
                        if (!isNull) Bytes(column.Size == 4 ? BitConverter.GetBytes((int)(long)value) : BitConverter.GetBytes((long)value));
                        break;
                    case BitN:
                        Byte(isNull ? 0 : 1);
                        if (!isNull) Byte((long)value != 0 ? 1 : 0);
                        break;
                    default:
                        byte[] text = isNull ? null : Encoding.Unicode.GetBytes(Text(value));
                        if (column.Size != 0xFFFF) { UShort(isNull ? 0xFFFF : text.Length); if (!isNull) Bytes(text); }
                        else if (isNull) Bytes(BitConverter.GetBytes(ulong.MaxValue));
                        else
                        {
                            Bytes(BitConverter.GetBytes((ulong)text.Length));
                            if (text.Length > 0) { Int(text.Length); Bytes(text); }
                            Int(0);
                        }
                        break;
                }
            }
        }
    }
}
