namespace WeR.Infrastructure.SystemParameters
{
    /// <summary>
    /// Names one system parameter: its key, the caller (module) it belongs to and the caller's instance.
    /// </summary>
    public class SystemParameterKey
    {
        public const string CallerIdentifierDefault = "Default";
        public const string CallerNameDefault = "Default";

        public SystemParameterKey()
        {
        }

        public SystemParameterKey(string parameterKey, string callerName, string callerIdentifier = CallerIdentifierDefault)
        {
            ParameterKey = parameterKey;
            CallerName = callerName;
            CallerIdentifier = callerIdentifier;
        }

        public string ParameterKey { get; set; }
        public string CallerName { get; set; }
        public string CallerIdentifier { get; set; }

        public override string ToString() => $"{CallerName}__{CallerIdentifier}__{ParameterKey}";
    }
}
