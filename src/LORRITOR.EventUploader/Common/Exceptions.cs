/*
 * Declares four exception types, named for init, formatter, transmitter and filter failures, each
 * deriving from ApplicationException. Every type has the same four constructors: no arguments, a
 * message, a message with an inner exception, and the serialization form. The bodies add nothing,
 * so each type carries only its name, message and inner exception for callers to tell failures
 * apart by type.
 */
using System;
using System.Runtime.Serialization;

namespace LORRITOR.EventUploader.Common
{
    public class InitException : ApplicationException
    {
        public InitException(){}
        public InitException(string message):base(message){}
        public InitException(string message, Exception inner): base (message, inner){}
        /// <summary>
        /// Hands the serialization info and streaming context to the base class, so a serialized
        /// instance can be rebuilt with its stored message and inner exception.
        /// </summary>
        public InitException(SerializationInfo info, StreamingContext context):base (info, context){}
    }
    
    public class FormatterException : ApplicationException
    {
        public FormatterException(){}
        public FormatterException(string message):base(message){}
        public FormatterException(string message, Exception inner): base (message, inner){}
        public FormatterException(SerializationInfo info, StreamingContext context):base (info, context){}
    }
    
    public class TransmitterException : ApplicationException
    {
        public TransmitterException(){}
        public TransmitterException(string message):base(message){}
        public TransmitterException(string message, Exception inner): base (message, inner){}
        public TransmitterException(SerializationInfo info, StreamingContext context):base (info, context){}
    }
    
    public class FilterException : ApplicationException
    {
        public FilterException(){}
        public FilterException(string message):base(message){}
        public FilterException(string message, Exception inner): base (message, inner){}
        public FilterException(SerializationInfo info, StreamingContext context):base (info, context){}
    }
}
