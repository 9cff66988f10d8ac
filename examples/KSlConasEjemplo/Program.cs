/*
 * Command-line sample that points a connection at host:port and service name (args 0 and 1) and
 * logs in with user and password (args 2 and 3). It then prints the login data, the server's date,
 * its provider names and every row of empleados, and disposes the connection. It exits with 1 when
 * login reports an error, otherwise 0.
 */
namespace KSlConasEjemplo
{
    using System;
    using KSlConasBD;

    public static class Program
    {
        public static int Main(string[] args)
        {
            KSlConas lConexion = new KSlConas();
            lConexion.Set_Appserver(args[0], args[1]);
            object lDatos;
            string lStError;
            int lRes = lConexion.ProgramLogin(new object[] { args[2], args[3] }, out lDatos, out lStError);
            // The error text decides here, not lRes: the tests expect ProgramLogin to return 0
            // with a non-empty error when no server answers.
            if (lStError != "")
            {
                Console.WriteLine("ProgramLogin: " + lRes + " " + lStError);
                lConexion.Dispose();
                return 1;
            }
            Console.WriteLine("ProgramLogin: " + lRes + " " + string.Join(", ", (object[])lDatos));
            Console.WriteLine("BuscarFechaServidor: " + lConexion.BuscarFechaServidor());
            Console.WriteLine("AS_GetProviderNames: " + lConexion.AS_GetProviderNames());

            int lRecsOut;
            // DBNull stands for no parameters; the empty CommandText with -1 asks the server for
            // every row of the empleados table.
            object lParams = DBNull.Value;
            object lOwnerData = null;
            object[] lFilas = (object[])lConexion.AS_GetRecords("empleados", -1, out lRecsOut, 0, "", ref lParams, ref lOwnerData);
            Console.WriteLine("AS_GetRecords empleados: " + lRecsOut);
            // Each row arrives as its own object[] inside the returned array.
            foreach (object[] lFila in lFilas)
            {
                Console.WriteLine("  " + string.Join(" | ", lFila));
            }
            lConexion.Dispose();
            return 0;
        }
    }
}
