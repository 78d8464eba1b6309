// Takes the place of the Delphi client: logs in, reads the server's date, applies one row to a
// provider and reads the provider back. Usage: Example.exe HOST PORT USER
using System;
using KNmCopriBD;

namespace Example
{
    public class Program
    {
        public static int Main(string[] args)
        {
            KNmCopri copri = new KNmCopri();
            copri.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            if (copri.ProgramLogin(new object[] { args[2] }, out dataOut, out error) == 1)
            {
                Console.WriteLine(error);
                copri.Dispose();
                return 1;
            }
            Console.WriteLine("Fecha del servidor: " + copri.BuscarFechaServidor());

            object ownerData = null;
            int errorCount;
            copri.AS_ApplyUpdates("Ejemplo", new object[] { new object[] { 1, args[2] } }, 0, out errorCount, ref ownerData);

            object parameters = DBNull.Value;
            int recsOut;
            foreach (object[] row in (object[])copri.AS_GetRecords("Ejemplo", -1, out recsOut, 0, null, ref parameters, ref ownerData))
            {
                Console.WriteLine(string.Join(" | ", row));
            }
            copri.Dispose();
            return 0;
        }
    }
}
