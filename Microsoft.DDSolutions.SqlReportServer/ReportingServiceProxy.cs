namespace Microsoft.DDSolutions.SqlReportServer
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using Microsoft.DDSolutions.SqlReportServer.Interfaces;

    /// <summary>
    /// SOAP proxy of the ReportService.asmx endpoint of SQL Reporting Services
    /// </summary>
    [WebServiceBinding]
    public class ReportingServiceProxy : SoapHttpClientProtocol, IReportService
    {
        /// <param name="url">SQL Reporting Services SOAP API URL</param>
        public ReportingServiceProxy(string url)
        {
            this.Url = url;
        }
    }
}
