// Stand-in for the Ozeki VoIP SDK's Ozeki.Common namespace (the SDK is not served): the exception
// types Galtezo catches, the property bag calls carry, and the view-model attribute.
using System;
using System.Collections.Concurrent;

namespace Ozeki.Common
{
    public class SDKException : Exception
    {
        public SDKException(string message) : base(message) { }
    }

    public class MediaException : SDKException
    {
        public MediaException(string message) : base(message) { }
    }

    public class VoIPException : SDKException
    {
        public int ErrorCode { get; }

        public VoIPException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }
    }

    /// <summary>Free-form values kept on a call or a line.</summary>
    public class PropertyCollection
    {
        private readonly ConcurrentDictionary<string, object> _values = new ConcurrentDictionary<string, object>();

        public void AddOrUpdate(string key, object value) => _values[key] = value;

        public object Get(string key) => _values.TryGetValue(key, out var value) ? value : null;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
