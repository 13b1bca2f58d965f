/*
 * Tests the download methods of XMLSATHandler against a local HTTP server that returns a CFDI XML
 * only when the request carries the expected session cookie. PortalLocal is an xUnit class
 * fixture, so one server is shared by every test in XMLSATHandlerTests and closed after the last
 * one. Each test instance writes into its own temporary folder, and the tests check both the files
 * written and the exceptions raised for a missing session or bad input.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// Portal local: entrega /cfdi/&lt;uuid&gt;.xml sólo a quien manda la cookie de la sesión.
    /// </summary>
    public sealed class PortalLocal : IDisposable
    {
        /// <summary>
        /// The whole Cookie header must equal this string exactly; a header carrying this cookie
        /// plus any other cookie gets a 403.
        /// </summary>
        public const string Cookie = "SESION=abc123";
        private readonly HttpListener _Listener = new HttpListener();
        public string Url { get; }

        public PortalLocal()
        {
            // Binding a TcpListener to port 0 makes the OS pick a free loopback port, which is
            // read back and released so the HttpListener can register a prefix on it.
            var puerto = new TcpListener(IPAddress.Loopback, 0);
            puerto.Start();
            int numero = ((IPEndPoint)puerto.LocalEndpoint).Port;
            puerto.Stop();
            Url = "http://127.0.0.1:" + numero + "/cfdi/";
            _Listener.Prefixes.Add(Url);
            _Listener.Start();
            // The thread is a background thread, so a blocked GetContext call never keeps the test
            // process alive.
            new Thread(Atender) { IsBackground = true }.Start();
        }

        private void Atender()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and returning here is what
                // ends the serving thread.
                try { ctx = _Listener.GetContext(); } catch { return; }
                bool ok = ctx.Request.Headers["Cookie"] == Cookie;
                byte[] cuerpo = Encoding.UTF8.GetBytes(ok ? "<cfdi:Comprobante UUID=\"" + Path.GetFileNameWithoutExtension(ctx.Request.Url.AbsolutePath) + "\"/>" : "sin sesion");
                ctx.Response.StatusCode = ok ? 200 : 403;
                ctx.Response.OutputStream.Write(cuerpo, 0, cuerpo.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            _Listener.Close();
        }
    }

    /// <summary>
    /// IClassFixture passes the same PortalLocal instance to every test constructor and disposes it
    /// after the class finishes.
    /// </summary>
    public class XMLSATHandlerTests : IClassFixture<PortalLocal>
    {
        private readonly PortalLocal _Portal;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh uniquely named
        /// folder.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "xmlsat-" + Guid.NewGuid().ToString("N"));

        public XMLSATHandlerTests(PortalLocal portal)
        {
            _Portal = portal;
        }

        [Fact]
        public void Descargas_ConLaCookieGuardanCadaXml()
        {
            var handler = new XMLSATHandler();
            // The file is expected to be saved under the UUID argument plus ".xml".
            Assert.True(handler.downloadXML("U1", _Dir, _Portal.Url + "U1.xml", PortalLocal.Cookie));
            Assert.Contains("UUID=\"U1\"", File.ReadAllText(Path.Combine(_Dir, "U1.xml")));

            // URLs and file names are paired by index: U3.xml is expected to be saved as tres.xml.
            Assert.True(handler.masiveDownload(PortalLocal.Cookie, new List<string> { _Portal.Url + "U2.xml", _Portal.Url + "U3.xml" }, new List<string> { "dos.xml", "tres.xml" }, _Dir));
            Assert.Contains("UUID=\"U3\"", File.ReadAllText(Path.Combine(_Dir, "tres.xml")));

            var tabla = new DataTable();
            tabla.Columns.Add("XML");
            tabla.Columns.Add("UUID");
            tabla.Rows.Add(_Portal.Url + "U4.xml", "U4");
            // A row with an empty XML URL is expected to be skipped without making the call fail.
            tabla.Rows.Add("", "U5");
            Assert.True(handler.ParallelDownload(tabla, _Dir, PortalLocal.Cookie));
            Assert.True(File.Exists(Path.Combine(_Dir, "U4.xml")));
            Assert.False(File.Exists(Path.Combine(_Dir, "U5.xml")));
        }

        [Fact]
        public void Descargas_SinSesionOListasDesparejas_Fallan()
        {
            var handler = new XMLSATHandler();
            // The wrong cookie makes the portal answer 403, and the handler is expected to surface
            // that as a TimeoutException.
            Assert.Throws<TimeoutException>(() => handler.downloadXML("U6", _Dir, _Portal.Url + "U6.xml", "SESION=otra"));
            Assert.Contains("no noincide", Assert.Throws<Exception>(() => handler.masiveDownload(PortalLocal.Cookie, new List<string> { "a" }, new List<string>(), _Dir)).Message);
            var tabla = new DataTable();
            tabla.Columns.Add("XML");
            tabla.Columns.Add("UUID");
            tabla.Rows.Add(_Portal.Url + "U7.xml", "U7");
            // An empty cookie is expected to fail with a message prefixed by the method name.
            Assert.StartsWith("XMLSATHandler.ParallelDownload:", Assert.Throws<Exception>(() => handler.ParallelDownload(tabla, _Dir, "")).Message);
        }

        [Fact]
        public void GetCookie_SinWininetFalla()
        {
            Assert.Throws<DllNotFoundException>(() => XMLSATHandler.getCookie(_Portal.Url));
        }
    }
}
