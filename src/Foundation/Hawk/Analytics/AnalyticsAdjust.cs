using System;

namespace Foundation.Hawk.Analytics
{
    public static class AnalyticsAdjust
    {
        /// <summary>
        /// An analytics parameter whose value is read when the event is built.
        /// </summary>
        public class ParameterCallback
        {
            public string paramName;
            public Func<object> callback;
        }
    }
}
