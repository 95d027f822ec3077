namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A message of a panel: the account it came from.
    /// </summary>
    public interface IBaseADLMessage
    {
        string panelAccount { get; set; }
    }
}
