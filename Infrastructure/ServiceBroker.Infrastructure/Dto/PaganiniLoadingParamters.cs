namespace ServiceBroker.Infrastructure.Dto
{
    /// <summary>
    /// Where a publisher or consumer of a logic unit is loaded from: the module, the service and its instance.
    /// </summary>
    public class PaganiniLoadingParamters
    {
        public string ModuleIdentifier { get; set; }
        public string ServiceIdentifier { get; set; }
        public string ServiceName { get; set; }
    }
}
