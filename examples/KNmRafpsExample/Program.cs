// Does the Delphi client's part: KNmRafpsExample <host:port> <service> <user> <record>...
using KNmRafpsBD;
using System;
using System.Linq;
using System.Text;

namespace KNmRafpsExample
{
    public static class Program
    {
        /// <summary>
        /// Returns 1 after printing the server's error text when ProgramLogin gives a non-zero
        /// code, and 0 once every later call has run.
        /// </summary>
        public static int Main(string[] args)
        {
            var client = new KNmRafps();
            client.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            if (client.ProgramLogin(new object[] { args[2] }, out dataOut, out error) != 0)
            {
                Console.WriteLine("ProgramLogin refused: " + error);
                return 1;
            }
            // On success, the login's output is an object array, and its first element is printed.
            Console.WriteLine("ProgramLogin: " + ((object[])dataOut)[0]);

            int errorCount, recsOut;
            object ownerData = null, prms = DBNull.Value;
            // Every argument after the user becomes one line of a UTF-8 delta; with no records the
            // delta is empty.
            var delta = Encoding.UTF8.GetBytes(string.Join("\n", args.Skip(3)));
            client.AS_ApplyUpdates("Example", delta, 0, out errorCount, ref ownerData);
            Console.WriteLine("AS_ApplyUpdates: " + errorCount + " errors");
            // The records come back as an object that is cast to a byte array and printed as UTF-8
            // text.
            var records = (byte[])client.AS_GetRecords("Example", -1, out recsOut, 0, null, ref prms, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + recsOut + " records");
            Console.WriteLine(Encoding.UTF8.GetString(records));
            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
            client.Dispose();
            return 0;
        }
    }
}
