using System;
using WeR.Infrastructure.Logging.Entites;

namespace WeR.Infrastructure.AOP
{
    /// <summary>
    /// Marks a method whose exceptions the product handled generically (logged under a logical unit,
    /// the listed exception types let through); nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class GenericExceptionHandlerAspectAttribute : Attribute
    {
        public GenericExceptionHandlerAspectAttribute(Type[] exceptionTypesToRethrow, WeRLogicalUnit logicalUnit,
            EGenericOperationType operationType, bool logException, bool rethrow, bool logParameters)
        {
            ExceptionTypesToRethrow = exceptionTypesToRethrow;
            LogicalUnit = logicalUnit;
            OperationType = operationType;
            LogException = logException;
            Rethrow = rethrow;
            LogParameters = logParameters;
        }

        public Type[] ExceptionTypesToRethrow { get; }
        public WeRLogicalUnit LogicalUnit { get; }
        public EGenericOperationType OperationType { get; }
        public bool LogException { get; }
        public bool Rethrow { get; }
        public bool LogParameters { get; }
    }
}
