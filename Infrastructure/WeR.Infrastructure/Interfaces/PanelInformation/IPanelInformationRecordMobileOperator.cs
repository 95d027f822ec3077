namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A mobile operator item of a panel information file.
    /// </summary>
    public interface IPanelInformationRecordMobileOperator
    {
        int Id { get; set; }
        int NetworkCode { get; set; }
        string Apn { get; set; }
        string User { get; set; }
        string Password { get; set; }
    }
}
