// Does the part of the Delphi client, which calls KNmPccol through COM:
// Example.exe HOST PORT USER
using KNmPccolBD;
using System;

namespace Example
{
    public class Example
    {
        /// <summary>
        /// Formats a value for printing: an object array becomes bracketed, comma-separated text,
        /// with each element formatted the same way, so {1, {2, "a"}} prints as "[1, [2, a]]"; any
        /// other value goes through Convert.ToString.
        /// </summary>
        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "[" + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + "]";
        }

        /// <summary>
        /// args[0] is the host, args[1] the port and args[2] the user; with fewer than three
        /// arguments an IndexOutOfRangeException is thrown before anything is printed.
        /// </summary>
        public static int Main(string[] args)
        {
            KNmPccol kactus = new KNmPccol();
            kactus.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // A nonzero result ends the run with exit code 1 after Dispose, so every later call
            // runs only for a logged-in user.
            if (kactus.ProgramLogin(new object[] { args[2] }, out datos, out error) != 0)
            {
                Console.WriteLine("ProgramLogin falló: " + error);
                kactus.Dispose();
                return 1;
            }
            Console.WriteLine("ProgramLogin: " + Texto(datos));

            int errores, registros;
            object owner = null, parametros = null;
            object filas = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
            // The rows are stored under "Empleados" first so that AS_GetRecords on the same
            // provider name has something to read back.
            kactus.AS_ApplyUpdates("Empleados", filas, -1, out errores, ref owner);
            Console.WriteLine("AS_ApplyUpdates Empleados: " + Texto(filas) + ", errores " + errores);
            datos = kactus.AS_GetRecords("Empleados", -1, out registros, 0, "", ref parametros, ref owner);
            Console.WriteLine("AS_GetRecords Empleados: " + Texto(datos) + ", registros " + registros);

            kactus.Generic(new object[] { "Generic", 7 }, out datos);
            Console.WriteLine("Generic: " + Texto(datos));
            kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error);
            Console.WriteLine("EjecutarSQL: " + Texto(datos) + error);
            Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
            kactus.Dispose();
            return 0;
        }
    }
}
