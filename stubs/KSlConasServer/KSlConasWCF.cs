// Stand-in for the Kactus application server: every answer of IKSlConasWCF, computed from the SQLite database.
namespace KSlConasServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using Mono.Data.Sqlite;
    using KSlConasBD.ServiceReference;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KSlConasWCF : IKSlConasWCF
    {
        public static SqliteConnection g_conexion;

        private string g_usuario;
        private object g_empresa;

        // Rows of a query, or the number of rows that another statement changed.
        public static object[] Ejecutar(string pStSql, params object[] pParametros)
        {
            lock (g_conexion)
            {
                using (SqliteCommand lComando = new SqliteCommand(pStSql, g_conexion))
                {
                    foreach (object lParametro in pParametros)
                    {
                        lComando.Parameters.Add(new SqliteParameter { Value = lParametro ?? DBNull.Value });
                    }
                    using (SqliteDataReader lLector = lComando.ExecuteReader())
                    {
                        if (lLector.FieldCount == 0)
                        {
                            return new object[] { lLector.RecordsAffected };
                        }
                        List<object> lFilas = new List<object>();
                        while (lLector.Read())
                        {
                            object[] lFila = new object[lLector.FieldCount];
                            lLector.GetValues(lFila);
                            lFilas.Add(lFila.Select(lValor => lValor is DBNull ? null : lValor).ToArray());
                        }
                        return lFilas.ToArray();
                    }
                }
            }
        }

        private static object Valor(string pStSql, params object[] pParametros)
        {
            object[] lFilas = Ejecutar(pStSql, pParametros);
            return lFilas.Length == 0 ? null : ((object[])lFilas[0])[0];
        }

        private static object[] Columnas(string pStTabla)
        {
            return Ejecutar("PRAGMA table_info(" + pStTabla + ")").Select(lFila => ((object[])lFila)[1]).ToArray();
        }

        private void ValidarSesion()
        {
            if (g_usuario == null)
            {
                throw new FaultException("Debe iniciar sesión");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            object[] lFilas = Ejecutar("SELECT cod_usua, nom_usua, tip_usua FROM usuarios WHERE cod_usua = ? AND cla_usua = ?", pDataIN[0], pDataIN[1]);
            if (lFilas.Length == 0)
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            pDataOUT = (object[])lFilas[0];
            pStError = "";
            g_usuario = (string)pDataOUT[0];
            return 0;
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            return string.Join(",", Ejecutar("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name").Select(lFila => ((object[])lFila)[0]));
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarSesion();
            object[] lFilas = Ejecutar(CommandText == "" ? "SELECT * FROM " + ProviderName : CommandText, Params);
            if (Count != -1)
            {
                lFilas = lFilas.Take(Count).ToArray();
            }
            RecsOut = lFilas.Length;
            return lFilas;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            List<object> lErrores = new List<object>();
            foreach (object[] lFila in (object[])Delta)
            {
                if (MaxErrors != -1 && lErrores.Count > MaxErrors)
                {
                    break;
                }
                try
                {
                    Ejecutar("INSERT OR REPLACE INTO " + ProviderName + " VALUES (" + string.Join(", ", Enumerable.Repeat("?", lFila.Length)) + ")", lFila);
                }
                catch (SqliteException e)
                {
                    lErrores.Add(e.Message);
                }
            }
            ErrorCount = lErrores.Count;
            return lErrores.Count == 0 ? null : lErrores.ToArray();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarSesion();
            return Columnas(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarSesion();
            object lClave = Row is object[] ? ((object[])Row)[0] : Row;
            object[] lFilas = Ejecutar("SELECT * FROM " + ProviderName + " WHERE " + Columnas(ProviderName)[0] + " = ?", lClave);
            return lFilas.Length == 0 ? null : lFilas[0];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarSesion();
            Ejecutar(CommandText, Params as object[] ?? new object[] { Params });
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarSesion();
            if ((string)Data[0] == "")
            {
                return Valor("SELECT count(*) FROM " + ProviderName);
            }
            return Valor("SELECT count(*) FROM " + ProviderName + " WHERE " + Data[0] + " = ?", Data[1]);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            string lStSentencia = (string)Valor("SELECT sen_cons FROM consultas WHERE nom_cons = ?", pDataIN[0]);
            if (lStSentencia == null)
            {
                pDataOUT = new object[0];
                return 1;
            }
            pDataOUT = Ejecutar(lStSentencia, pDataIN.Skip(1).ToArray());
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            Ejecutar("INSERT INTO salidas VALUES (?, ?, ?)", g_usuario, pStCodProg, DateTime.Now);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                object lPath = Valor("SELECT pat_prog FROM programas WHERE cod_prog = ?", pArrPrograma[i]);
                pDataOUT[i] = lPath == null ? "" : lPath + " " + pStParams + " " + pStTipUsua + " " + pStCodUsua;
            }
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            lock (g_conexion)
            {
                Ejecutar("DELETE FROM rmt WHERE cod_empr = ? AND periodo = ?", pDataIN[0], pDataIN[1]);
                return (int)Ejecutar("INSERT INTO rmt SELECT cod_empr, cod_empl, ? FROM empleados WHERE cod_empr = ? AND est_empl = 'A'", pDataIN[1], pDataIN[0])[0];
            }
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            if (Valor("SELECT cod_empr FROM empresas WHERE cod_empr = ?", pDataIN[0]) == null)
            {
                throw new FaultException("La empresa no existe");
            }
            g_empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            try
            {
                pDataOUT = Ejecutar((string)pDataIN[0], pDataIN.Skip(1).ToArray());
                pStError = "";
                return 0;
            }
            catch (SqliteException e)
            {
                pDataOUT = new object[0];
                pStError = e.Message;
                return 1;
            }
        }

        public int ValidarEmpleado(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            ValidarSesion();
            pDataOut = new object[0];
            if (g_empresa == null)
            {
                pStError = "No hay empresa asignada";
                return 1;
            }
            object[] lFilas = Ejecutar("SELECT cod_empl, nom_empl, cor_empl, est_empl FROM empleados WHERE cod_empr = ? AND cod_empl = ?", g_empresa, pDataIn[0]);
            if (lFilas.Length == 0)
            {
                pStError = "El empleado no existe en la empresa";
                return 1;
            }
            object[] lEmpleado = (object[])lFilas[0];
            if ((string)lEmpleado[3] != "A")
            {
                pStError = "El empleado está retirado";
                return 1;
            }
            pDataOut = lEmpleado.Take(3).ToArray();
            pStError = "";
            return 0;
        }

        public int EnviarCorreo(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            ValidarSesion();
            pDataOut = new object[0];
            if (string.IsNullOrEmpty((string)pDataIn[0]))
            {
                pStError = "Falta el destinatario";
                return 1;
            }
            lock (g_conexion)
            {
                Ejecutar("INSERT INTO correos VALUES (?, ?, ?, ?)", pDataIn[0], pDataIn[1], pDataIn[2], DateTime.Now);
                pDataOut = new object[] { Valor("SELECT last_insert_rowid()") };
            }
            pStError = "";
            return 0;
        }
    }
}
