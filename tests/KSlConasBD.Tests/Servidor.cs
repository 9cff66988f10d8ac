/*
 * Test fixture that runs the server as a child process and hands out KSlConas connections to it.
 * Abrir only sets the server address, and Conectar also logs in as ADMIN, asserting success. The
 * port stays fixed for the fixture's lifetime, so Detener followed by Iniciar brings back a server
 * at the same address with a fresh database.
 */
namespace KSlConasBD.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using KSlConasBD;
    using Xunit;

    // Starts the stand-in server with mono on a free port, and stops it.
    public class Servidor : IDisposable
    {
        private Process g_proceso;

        /// <summary>
        /// Fixed at construction, so a server restarted with Iniciar listens on the same port and
        /// existing connections keep their address.
        /// </summary>
        public int Puerto { get; } = PuertoLibre();

        public Servidor()
        {
            Iniciar();
        }

        public static int PuertoLibre()
        {
            // Port 0 lets the system pick a free port; the listener is stopped so the server can
            // bind it.
            TcpListener lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            int lPuerto = ((IPEndPoint)lListener.LocalEndpoint).Port;
            lListener.Stop();
            return lPuerto;
        }

        public void Iniciar()
        {
            // The server's build output, found relative to the test assembly's folder.
            string lStExe = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/KSlConasServer/bin/Debug/net48/KSlConasServer.exe");
            ProcessStartInfo lInicio = new ProcessStartInfo("mono", "\"" + lStExe + "\" " + Puerto) { RedirectStandardOutput = true };
            g_proceso = Process.Start(lInicio);
            // Blocks until the server prints its first line, which it does only after its host is
            // open; null means the process ended first.
            if (g_proceso.StandardOutput.ReadLine() == null)
            {
                throw new InvalidOperationException("KSlConasServer no inició");
            }
        }

        public void Detener()
        {
            g_proceso.Kill();
            // Waiting for exit makes sure the old process is gone before Iniciar starts another on
            // the same port.
            g_proceso.WaitForExit();
        }

        public KSlConas Abrir()
        {
            KSlConas lConexion = new KSlConas();
            lConexion.Set_Appserver("localhost:" + Puerto, "KSlConasWCF");
            return lConexion;
        }

        public KSlConas Conectar()
        {
            KSlConas lConexion = Abrir();
            object lDatos;
            string lStError;
            Assert.Equal(0, lConexion.ProgramLogin(new object[] { "ADMIN", "kactus" }, out lDatos, out lStError));
            return lConexion;
        }

        public void Dispose()
        {
            Detener();
        }
    }
}
