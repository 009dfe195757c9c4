namespace Microsoft.DDSolutions.SqlReportServer.Interfaces
{
    /// <summary>
    /// A web-service proxy of a SQL Reporting Services instance, as ReportServiceFactory hands it out
    /// </summary>
    public interface IReportService
    {
    }
}
