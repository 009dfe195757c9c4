namespace Microsoft.DDSolutions.SqlReportServer {
    using System;
    using System.Text;
    using System.Net;
    using System.IO;
    using System.Text.RegularExpressions;
    /// <summary>
    /// 报表服务工厂
    /// </summary>
    public sealed class ReportServiceFactory {

        private static ReportServiceFactory instance = new ReportServiceFactory();
        private ReportServiceFactory() { 
        
        }

        public static ReportServiceFactory Instance {
            get {
                return instance;
            }
        }

        /// <summary>
        /// 创建报表
        /// </summary>
        public static IReportService CreateReportService(string url) {
            IReportService result = null;
            int ver = GetSSRSVersion(url);
            if (ver == 10) {
                // Generation 10 gets the 2005 endpoint name in place of "ReportService.asmx". Only
                // that exact text is replaced, so other paths pass unchanged.
                url = url.Replace("ReportService.asmx", "ReportService2005.asmx");
                result = new ReportingService2008Proxy(url);
            } else {
                result = new ReportingServiceProxy(url);
            }
            return result;
        }


        /// <summary>
        /// 获取报表版本
        /// </summary>
        static int GetSSRSVersion(string rsUrl) {
            int result = 0;
            //查询url
            string url = rsUrl.Substring(0, rsUrl.LastIndexOf("/"));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Credentials = CredentialCache.DefaultCredentials;
            request.Method = "GET";
            WebResponse response = request.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            String content = sr.ReadToEnd();
            sr.Close();
            response.Close();

            // The pattern takes the first dotted four-part run on the page, and since \d* allows
            // empty parts it can also match "..." with no digits. For "10.50.1600.1" the major
            // version is 10.
            Regex regex = new Regex(@"(?<ver>\d*\.\d*\.\d*\.\d*)");
            Match m = regex.Match(content);
            if (m.Success) {
                string ver = m.Value;
                string[] vers = ver.Split('.');
                int x = 0;
                if (vers.Length > 0 && int.TryParse(vers[0], out x)) {
                    result = x;
                }
            }

            // This is 0 when no version is found, which sends the caller to the default proxy.
            return result;
        }
    }
}
