namespace Microsoft.DDSolutions.SqlReportServer
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using Microsoft.DDSolutions.SqlReportServer.Interfaces;

    /// <summary>
    /// SOAP proxy of the ReportService2005.asmx endpoint of SQL Reporting Services 2008
    /// </summary>
    [WebServiceBinding]
    public class ReportingService2008Proxy : SoapHttpClientProtocol, IReportService
    {
        /// <param name="url">SQL Reporting Services SOAP API URL</param>
        public ReportingService2008Proxy(string url)
        {
            this.Url = url;
        }
    }
}
