namespace KSlConasBD.Tests
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using KSlConasBD;
    using Xunit;

    public class KSlConasTests : IClassFixture<Servidor>
    {
        private Servidor g_servidor;
        /// <summary>
        /// Passed by ref as OwnerData to every AS_* call; xUnit builds a new class instance per
        /// test, so it starts null in each.
        /// </summary>
        private object g_ownerData;

        public KSlConasTests(Servidor pServidor)
        {
            g_servidor = pServidor;
        }

        /// <summary>
        /// Packs its arguments into an object[], the shape of a row, a parameter list or a Delta;
        /// Fila("x") gives a one-element array.
        /// </summary>
        private static object[] Fila(params object[] pValores)
        {
            return pValores;
        }

        // A table whose every insert keeps the server busy some 80 seconds, past the client's one-minute timeout.
        private static void CrearTablaLenta(KSlConas pConexion)
        {
            // Counts 1 to n through a recursive CTE, work that grows with n and so can be scaled
            // to a wanted duration.
            string lStConteo = "WITH RECURSIVE c(x) AS (SELECT 1 UNION ALL SELECT x + 1 FROM c WHERE x < {0}) SELECT count(*) FROM c";
            Stopwatch lReloj = Stopwatch.StartNew();
            // Times 4,000,000 steps on this server, round trip included.
            pConexion.EjecutarSQL(Fila(string.Format(lStConteo, 4000000)), out object lDatos, out string lStError);
            // Scales n to 80,000 ms: if 4,000,000 steps took 500 ms, n is 4,000,000 × 80,000 / 500
            // = 640,000,000.
            pConexion.EjecutarSQL(Fila("CREATE VIEW lenta AS " + string.Format(lStConteo, 4000000 * 80000L / lReloj.ElapsedMilliseconds)), out lDatos, out lStError);
            pConexion.EjecutarSQL(Fila("CREATE TABLE lentas (n INTEGER)"), out lDatos, out lStError);
            // The trigger selects from the view before each insert, so any insert into lentas
            // waits for the whole count.
            pConexion.EjecutarSQL(Fila("CREATE TRIGGER lentas_lenta BEFORE INSERT ON lentas BEGIN SELECT * FROM lenta; END"), out lDatos, out lStError);
        }

        [Fact]
        public void ProgramLogin_devuelve_los_datos_del_usuario()
        {
            using (KSlConas lConexion = g_servidor.Abrir())
            {
                Assert.Equal(0, lConexion.ProgramLogin(new object[] { "JPEREZ", "clave1" }, out object lDatos, out string lStError));
                // The three columns of the server's login query: user code, name and user type.
                Assert.Equal(Fila("JPEREZ", "Juan Pérez", "U"), lDatos);
                Assert.Equal("", lStError);
            }
        }

        [Fact]
        public void ProgramLogin_con_clave_errada_devuelve_1_y_el_texto_del_servidor()
        {
            using (KSlConas lConexion = g_servidor.Abrir())
            {
                // A bad password gives code 1 and the server's own message, which the client is
                // expected to pass through unchanged.
                Assert.Equal(1, lConexion.ProgramLogin(new object[] { "ADMIN", "mala" }, out object lDatos, out string lStError));
                Assert.Equal("Usuario o clave no válidos", lStError);
            }
        }

        [Fact]
        public void Llamada_sin_login_lanza_COMException_con_el_texto_del_fault()
        {
            using (KSlConas lConexion = g_servidor.Abrir())
            {
                // Abrir does not log in, so the server's session check raises a fault; the client
                // is expected to rethrow it as COMException with the fault text as message.
                COMException lError = Assert.Throws<COMException>(() => lConexion.AS_GetProviderNames());
                Assert.Equal("Debe iniciar sesión", lError.Message);
            }
        }

        [Fact]
        public void Sin_servidor_ProgramLogin_devuelve_0_y_las_llamadas_el_mensaje_de_inactividad()
        {
            using (KSlConas lConexion = new KSlConas())
            {
                // PuertoLibre releases the port it found, so nothing listens there.
                string lStServidor = "localhost:" + Servidor.PuertoLibre();
                lConexion.Set_Appserver(lStServidor, "KSlConasWCF");
                // Login is expected to return 0 even though it failed; only the error text, which
                // names the address, shows the failure.
                Assert.Equal(0, lConexion.ProgramLogin(new object[] { "ADMIN", "kactus" }, out object lDatos, out string lStError));
                Assert.Contains("net.tcp://" + lStServidor + "/KSlConasWCF", lStError);
                // Later calls are expected to throw, with a message ending in the inactivity text.
                COMException lError = Assert.Throws<COMException>(() => lConexion.BuscarFechaServidor());
                Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", lError.Message);
            }
        }

        [Fact]
        public void AS_GetProviderNames_lista_las_tablas()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // Table names in alphabetical order from the server's sqlite_master query; lentas
                // is absent because the tests that create it use their own server.
                Assert.Equal("consultas,correos,empleados,empresas,programas,rmt,salidas,usuarios", lConexion.AS_GetProviderNames());
            }
        }

        [Fact]
        public void AS_GetRecords_ejecuta_la_consulta_con_sus_parametros()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                object lParams = new object[] { 2 };
                // With CommandText set, the server runs it instead of reading the ProviderName
                // table; -1 means no row limit, and RecsOut counts the rows returned.
                object lFilas = lConexion.AS_GetRecords("empleados", -1, out int lRecsOut, 0, "SELECT nom_empl FROM empleados WHERE cod_empr = ? ORDER BY cod_empl", ref lParams, ref g_ownerData);
                Assert.Equal(new object[] { Fila("Carlos Ruiz"), Fila("Elena Mora") }, lFilas);
                Assert.Equal(2, lRecsOut);
            }
        }

        [Fact]
        public void AS_GetRecords_envia_un_Params_escalar_o_DBNull_como_arreglo_y_lo_deja_vacio()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                object lParams = "uno";
                // A scalar Params is expected to reach the server as a one-element array bound to
                // the single ?, and to be left as an empty string afterwards.
                Assert.Equal(new object[] { Fila("uno") }, lConexion.AS_GetRecords("", -1, out int lRecsOut, 0, "SELECT ?", ref lParams, ref g_ownerData));
                Assert.Equal("", lParams);
                lParams = DBNull.Value;
                // A DBNull Params is expected to give one row whose value comes back as an empty
                // string.
                Assert.Equal(new object[] { Fila("") }, lConexion.AS_GetRecords("", -1, out lRecsOut, 0, "SELECT ?", ref lParams, ref g_ownerData));
                Assert.Equal("", lParams);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_escribe_las_filas_y_cuenta_las_erradas()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The second row has one value for a two-column table, so its INSERT OR REPLACE
                // fails while the first succeeds; -1 puts no cap on errors.
                object lDelta = new object[] { Fila(3, "Andes Ltda"), Fila(4) };
                object lErrores = lConexion.AS_ApplyUpdates("empresas", lDelta, -1, out int lErrorCount, ref g_ownerData);
                Assert.Equal(1, lErrorCount);
                // The SQLite message for the failed row is the only entry.
                Assert.Contains("2 columns but 1 values", (string)Assert.Single((object[])lErrores));
                // SQLite returns integers as Int64, hence 3L; company 3 now stays in the shared
                // database.
                Assert.Equal(Fila(3L, "Andes Ltda"), lConexion.AS_RowRequest("empresas", 3, 0, ref g_ownerData));
            }
        }

        [Fact]
        public void AS_ApplyUpdates_sin_errores_devuelve_DBNull()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                object lDelta = new object[] { Fila("CONTAB", "C:\\Kactus\\Contab.exe") };
                // With MaxErrors 0 the row is still written, since the server stops only once the
                // error count exceeds it; the server's null for no errors is expected to arrive as
                // DBNull.
                Assert.Equal(DBNull.Value, lConexion.AS_ApplyUpdates("programas", lDelta, 0, out int lErrorCount, ref g_ownerData));
                Assert.Equal(0, lErrorCount);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_que_vence_el_tiempo_no_se_envia_de_nuevo()
        {
            using (Servidor lServidor = new Servidor())
            using (KSlConas lConexion = lServidor.Conectar())
            {
                CrearTablaLenta(lConexion);
                // The trigger holds this insert about 80 seconds, so the client gives up with
                // COMException while the server goes on to finish it.
                Assert.Throws<COMException>(() => lConexion.AS_ApplyUpdates("lentas", new object[] { Fila(1) }, -1, out int lErrorCount, ref g_ownerData));
                // The server runs every statement under one lock on its connection, so this count
                // waits for the slow insert; 1 rather than 2 shows the timed-out call was not sent
                // again.
                lConexion.EjecutarSQL(Fila("SELECT count(*) FROM lentas"), out object lDatos, out string lStError);
                Assert.Equal(new object[] { Fila(1L) }, lDatos);
            }
        }

        [Fact]
        public void AS_GetParams_devuelve_las_columnas()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                Assert.Equal(Fila("cod_empr", "nom_empr"), lConexion.AS_GetParams("empresas", ref g_ownerData));
            }
        }

        [Fact]
        public void AS_RowRequest_devuelve_la_fila_de_la_clave()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The server uses the first element of a row array as the key and matches it
                // against the table's first column.
                Assert.Equal(Fila("PERSONAL", "C:\\Kactus\\Personal.exe"), lConexion.AS_RowRequest("programas", Fila("PERSONAL"), 0, ref g_ownerData));
            }
        }

        [Fact]
        public void AS_Execute_ejecuta_la_sentencia_con_sus_parametros()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                object lParams = Fila("VACACIONES", "C:\\Kactus\\Vacaciones.exe");
                lConexion.AS_Execute("programas", "INSERT INTO programas VALUES (?, ?)", ref lParams, ref g_ownerData);
                // A scalar key works too; the row read back equals the inserted parameters.
                Assert.Equal(lParams, lConexion.AS_RowRequest("programas", "VACACIONES", 0, ref g_ownerData));
            }
        }

        [Fact]
        public void AS_DataRequest_cuenta_las_filas()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // Data holds a column and a value, and the server counts the rows where that
                // column equals the value, returned as Int64.
                Assert.Equal(2L, lConexion.AS_DataRequest("empleados", Fila("est_empl", "R")));
            }
        }

        [Fact]
        public void DataRequest_y_Generic_envian_un_DBNull_como_arreglo_vacio()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The whole-table count is expected, and Generic is expected to answer 1 with no
                // rows, the server's reply when no stored query matches the name.
                Assert.Equal(5L, lConexion.AS_DataRequest("empleados", DBNull.Value));
                Assert.Equal(1, lConexion.Generic(DBNull.Value, out object lDatos));
                Assert.Empty((object[])lDatos);
            }
        }

        [Fact]
        public void Generic_ejecuta_la_consulta_con_nombre()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The server looks up the SQL stored under EMPLEADOS_ACTIVOS and binds the
                // remaining elements, here company 1, to its parameters.
                Assert.Equal(0, lConexion.Generic(Fila("EMPLEADOS_ACTIVOS", 1), out object lDatos));
                Assert.Equal(new object[] { Fila(101L, "Ana Gómez"), Fila(102L, "Luis Rojas") }, lDatos);
            }
        }

        [Fact]
        public void BuscarFechaServidor_devuelve_la_hora_del_servidor()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // A one-minute margin either side allows for the duration of the call.
                Assert.InRange(lConexion.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidas_registra_la_salida_del_usuario()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The server records the logged-in user, ADMIN from Conectar, with the program
                // code.
                lConexion.ActualizarSalidas("NOMINA");
                Assert.Equal(0, lConexion.EjecutarSQL(Fila("SELECT cod_usua FROM salidas WHERE cod_prog = ?", "NOMINA"), out object lDatos, out string lStError));
                Assert.Equal(new object[] { Fila("ADMIN") }, lDatos);
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_arma_la_linea_de_cada_programa()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // Each path found is joined by spaces with the parameters, user type and user
                // code; a code with no program, like NADA, gives an empty string.
                lConexion.BuscarPathProgramaArreglo(Fila("NOMINA", "NADA"), "/e", "A", "ADMIN", out object lDatos);
                Assert.Equal(Fila("C:\\Kactus\\Nomina.exe /e A ADMIN", ""), lDatos);
            }
        }

        [Fact]
        public void GenerarRMT_genera_una_fila_por_empleado_activo()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The server first deletes company 1's rows for the period, then inserts one per
                // active employee and returns how many it inserted, so a repeated call still gives
                // 2.
                Assert.Equal(2, lConexion.GenerarRMT(Fila(1, "2026-11")));
            }
        }

        [Fact]
        public void AsignaEmpresa_fija_la_empresa_en_que_ValidarEmpleado_busca()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The company is kept in the server's per-session instance, so ValidarEmpleado on
                // the same connection searches company 2.
                lConexion.AsignaEmpresa(Fila(2));
                Assert.Equal(0, lConexion.ValidarEmpleado(Fila(201), out object lDatos, out string lStError));
                // Only the first three columns come back; the status column is dropped once the
                // server has checked it is active.
                Assert.Equal(Fila(201L, "Carlos Ruiz", "cruiz@andina.com"), lDatos);
            }
        }

        [Fact]
        public void EjecutarSQL_devuelve_las_filas_de_la_consulta()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The first element is the SQL, and the rest are its parameters.
                Assert.Equal(0, lConexion.EjecutarSQL(Fila("SELECT nom_empr FROM empresas WHERE cod_empr = ?", 1), out object lDatos, out string lStError));
                Assert.Equal(new object[] { Fila("Digital Ware") }, lDatos);
            }
        }

        [Fact]
        public void EjecutarSQL_que_vence_el_tiempo_no_se_ejecuta_de_nuevo()
        {
            using (Servidor lServidor = new Servidor())
            using (KSlConas lConexion = lServidor.Conectar())
            {
                CrearTablaLenta(lConexion);
                // The same check as for AS_ApplyUpdates, made through EjecutarSQL.
                Assert.Throws<COMException>(() => lConexion.EjecutarSQL(Fila("INSERT INTO lentas VALUES (1)"), out object lDatos, out string lStError));
                lConexion.EjecutarSQL(Fila("SELECT count(*) FROM lentas"), out object lFilas, out string lStErrorConteo);
                Assert.Equal(new object[] { Fila(1L) }, lFilas);
            }
        }

        [Fact]
        public void EnviarCorreo_guarda_el_mensaje()
        {
            using (KSlConas lConexion = g_servidor.Conectar())
            {
                // The returned data holds the rowid of the stored message, read with
                // last_insert_rowid under the same lock as the insert.
                Assert.Equal(0, lConexion.EnviarCorreo(Fila("ana@x.com", "Asunto", "Cuerpo"), out object lDatos, out string lStError));
                lConexion.EjecutarSQL(Fila("SELECT para, asunto FROM correos WHERE rowid = ?", ((object[])lDatos)[0]), out object lCorreo, out lStError);
                Assert.Equal(new object[] { Fila("ana@x.com", "Asunto") }, lCorreo);
            }
        }

        [Fact]
        public void Tras_reiniciar_el_servidor_AS_GetRecords_reconecta_e_inicia_sesion_de_nuevo()
        {
            using (Servidor lServidor = new Servidor())
            using (KSlConas lConexion = lServidor.Conectar())
            {
                // Killing the process drops the in-memory database and the login session; the
                // server restarted on the same port reloads kactus.sql.
                lServidor.Detener();
                lServidor.Iniciar();
                object lParams = DBNull.Value;
                // The call is expected to reconnect and log in again by itself, and to see only
                // the two companies of the fresh database, without the one added on the shared
                // server.
                object lFilas = lConexion.AS_GetRecords("empresas", -1, out int lRecsOut, 0, "", ref lParams, ref g_ownerData);
                Assert.Equal(new object[] { Fila(1L, "Digital Ware"), Fila(2L, "Comercial Andina") }, lFilas);
            }
        }
    }
}
