// Types of BL.Notifications.Sms that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Sms;

namespace BL.Notifications.Sms
{
    public class CustomSmsProviderLoader : ICustomSmsProviderLoader
    {
    }

    /// <summary>
    /// Two string keys whose values equal their constants' names, so they always differ; a renamed
    /// constant keeps its old string unless both are changed.
    /// </summary>
    public static class CustomSmsSenderConstants
    {
        public const string RegistrationIdentifierDefault = "RegistrationIdentifierDefault";
        public const string RegistrationIdentifierSmpp = "RegistrationIdentifierSmpp";
    }

    public class CustomSmsSenderDefault : ICustomSmsSender
    {
    }

    public class CustomSmsSenderSmpp : ICustomSmsSender
    {
    }

    /// <summary>
    /// Implements ISmppSmsSender rather than ICustomSmsSender, so it is not one of the two custom
    /// senders above.
    /// </summary>
    public class SmppSmsSender : ISmppSmsSender
    {
    }
}
