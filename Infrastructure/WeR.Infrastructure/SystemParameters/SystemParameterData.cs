namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// A system parameter's key and value.
    /// </summary>
    public class SystemParameterData
    {
        public SystemParameterKey SystemParameterKey { get; set; }
        public string Value { get; set; }
    }
}
