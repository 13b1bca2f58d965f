/*
 * Downloads remote files over HTTP into a local folder, sending a caller-supplied Cookie header
 * and creating the folder first when it is missing. One method pairs lists of URLs and file names
 * and fetches them one at a time, another fetches a single file named after a UUID, and a third
 * fetches DataTable rows with XML and UUID columns in parallel. getCookie reads the cookies
 * WinINet holds for a URL, HttpOnly ones included, so its result can be passed as the cookie
 * argument of the download methods. Failures reach the caller as new exceptions whose messages are
 * prefixed with the class and method name.
 */
using System;
using System.Collections.Generic;
using System.Net;

using System.Threading.Tasks;
using System.IO;
using System.Threading;
using System.Data;
using System.Text;
using System.Runtime.InteropServices;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public class XMLSATHandler
    {

        /// <summary>
        /// WinINet flag that lets InternetGetCookieEx return cookies marked HttpOnly; getCookie
        /// also multiplies it to size its buffer.
        /// </summary>
        private const int INTERNET_COOKIE_HTTPONLY = 0x00002000;

        /// <summary>
        /// Reads cookies for a URL from the WinINet store; size carries the buffer capacity in and
        /// the resulting length out.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, Int32 dwFlags, IntPtr lpReserved);

        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lpszCookieName, string lpszCookieData);

        public bool DescargaMasiva()
        {
            return true;
        }

        /// <summary>
        /// Saves urls[i] as names[i] inside path, one at a time, each with a fresh WebClient
        /// carrying the same cookie. The two lists must have equal counts. A failure stops the
        /// loop, leaving earlier files on disk.
        /// </summary>
        public bool masiveDownload(string cookie, List<string> urls, List<string> names, String path)
        {
            try
            {
                if (urls.Count != names.Count)
                {
                    throw new Exception("La cantidad de enlaces no noincide con la cantidad de elementos procesados");
                }

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                for (int i = 0; i < urls.Count; i++)
                {
                    using (WebClient client = new WebClient())
                    {
                        client.Headers.Add(HttpRequestHeader.Cookie, cookie);
                        client.DownloadFile(urls[i], Path.Combine(path, names[i]));
                    }
                    // A 200 ms pause between requests means 10 files take at least 2 seconds
                    // beyond the transfers themselves.
                    Thread.Sleep(200);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("XMLSATHandler.masiveDownload: {0}", ex.Message));
            }
            return true;
        }

        /// <summary>
        /// Saves url as uuid + ".xml" in path, so uuid "A1" and path "C:\x" give "C:\x\A1.xml".
        /// </summary>
        public bool downloadXML(string uuid, String path, String url, String cookie)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                using (WebClient client = new WebClient())
                {
                    client.Headers.Add(HttpRequestHeader.Cookie, cookie);
                    client.DownloadFile(url, Path.Combine(path, uuid + ".xml"));
                }
            }
            catch (WebException wex)
            {
                // Any WebException, not only a timeout, reaches the caller as a TimeoutException
                // with the same message.
                throw new TimeoutException(wex.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("XMLSATHandler.downloadXML: {0}", ex.Message));
            }
            return true;
        }

        /// <summary>
        /// Fetches each row's XML URL into UUID + ".xml" under path concurrently. An empty path
        /// throws before anything is created.
        /// </summary>
        public bool ParallelDownload(DataTable dt, String path, String cookie)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    throw new Exception("Ruta de descarga no especificada");
                }

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                //Parallel for para descargar todos los xml
                Parallel.For(0, dt.Rows.Count, (index, loopState) =>
                {
                    // Rows whose XML value is empty are skipped without error.
                    if (!string.IsNullOrEmpty(dt.Rows[index]["XML"].ToString()))
                    {
                        using (System.Net.WebClient client = new System.Net.WebClient())
                        {
                            client.Headers.Add(HttpRequestHeader.Cookie, cookie);
                            try
                            {
                                client.DownloadFile(dt.Rows[index]["XML"].ToString(), Path.Combine(path, dt.Rows[index]["UUID"] + ".xml"));
                            }
                            catch (WebException wex)
                            {
                                // Stop keeps Parallel.For from starting new iterations, while
                                // running ones finish. The thrown exception leaves Parallel.For
                                // wrapped in an AggregateException, which the general catch below
                                // rethrows with the method name prefixed.
                                Console.WriteLine("WebException: " + wex.Message);
                                //Se detiene la descarga
                                loopState.Stop();
                                throw new Exception("La descarga se detuvo por problemas con el Internet");
                            }
                        }
                    }
                });
            }
            catch (TimeoutException)
            {
            }
            catch (WebException)
            {
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("XMLSATHandler.ParallelDownload: {0}", ex.Message));
            }

            return true;
        }

        /// <summary>
        /// Returns the cookie string for url, or null when the call fails or yields nothing.
        /// </summary>
        public static string getCookie(string url)
        {
            // 0x2000 * 16 gives a capacity of 131072 characters.
            int datasize = INTERNET_COOKIE_HTTPONLY * 16;
            StringBuilder cookieData = new StringBuilder(datasize);

            // If the buffer is too small, the call returns false and null is returned, with no
            // retry at the size reported back.
            if (InternetGetCookieEx(url, null, cookieData, ref datasize, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
            {
                if (cookieData.Length > 0)
                {
                    return cookieData.ToString();
                }
            }
            return null;
        }
    }
}
