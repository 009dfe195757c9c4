namespace Microsoft.DDSolutions.SqlReportServer
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using Microsoft.DDSolutions.SqlReportServer.Interfaces;

    public sealed class ReportServiceFactory
    {
        private static ReportServiceFactory instance = new ReportServiceFactory();

        private ReportServiceFactory()
        {
        }

        /// <summary>
        /// Provides a single ReportServiceFactory instance for the application
        /// </summary>
        public static ReportServiceFactory Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Creates an instance of ReportService proxy for the appropriate SSRS version
        /// </summary>
        /// <param name="url">SQL Reporting Services SOAP API URL</param>
        /// <returns></returns>
        public static IReportService CreateReportService(string url)
        {
            IReportService reportService;
            // The probe issues a live HTTP GET each call; a network or HTTP failure throws out of
            // here and no proxy is created.
            int majorVersion = GetSSRSVersion(url);
            if (majorVersion >= 10)
            {
                // The standard proxy is never used from major version 10 on; its endpoint name is
                // swapped for the 2005 one before building the proxy.
                url = url.Replace("ReportService.asmx", "ReportService2005.asmx");
                reportService = new ReportingService2008Proxy(url);
            }
            else
            {
                // An earlier version, or 0 when no version string was found, gets the standard
                // proxy with the URL unchanged.
                reportService = new ReportingServiceProxy(url);
            }
            return reportService;
        }

        #region private methods

        /// <summary>
        /// Parses SQL Server version from SSRS Url endpoint. This version corresponds to version of SQL Server instance that report servers was installed with.
        /// </summary>
        /// <param name="rsUrl">Reporting Services SOAP API URL</param>
        /// <returns>Version of SQL Server instance</returns>
        private static int GetSSRSVersion(string rsUrl)
        {
            // initialize with default version number
            int version = 0;
            // strip server domain name from url, create http request for ReportServer endpoint
            Regex r = new Regex(@"//[^/]*/");
            // The host runs to the first slash after "//", dots, hyphens and port included.
            Match m = r.Match(rsUrl);
            // The probe keeps the scheme of the given URL.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(rsUrl.Substring(0, m.Index) + m.Value + "ReportServer/");
            req.Credentials = CredentialCache.DefaultCredentials;
            req.Method = "GET";
            // get response, SOAP apis endpoints are enabled in SSRS configuration
            string html;
            using (WebResponse resp = req.GetResponse())
            using (StreamReader sr = new StreamReader(resp.GetResponseStream(), System.Text.Encoding.UTF8))
            {
                html = sr.ReadToEnd();
            }
            // the title of the page contains version of Reporting Services, we can parse that number with regex
            Regex regex = new Regex(@"(?<ver>\d+\.\d+\.\d+\.\d+)");
            // The first dotted four-part number anywhere in the page wins, e.g. "10.50.1600.1"
            // gives 10.
            Match match = regex.Match(html);
            if (match.Success)
            { 
                string ssrsVersion = match.Value;
                // parse major number of version
                string[] verSplit = ssrsVersion.Split('.');
                int intValue = 0;
                if (verSplit.Length > 0 && int.TryParse(verSplit[0], out intValue))
                { 
                    version = intValue;
                }
            }
            return version;
        }
        #endregion
    }
}
