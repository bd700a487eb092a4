// Stand-in for the rest of the Bmob SDK: the callback delegate (cn.bmob.http), response shapes
// (cn.bmob.response), its exception (cn.bmob.exception) and debug switches (cn.bmob.tools).
using System;
using System.Collections.Generic;
using cn.bmob.exception;
using cn.bmob.io;

namespace cn.bmob.http
{
    // exception is null on success; otherwise response is null.
    public delegate void BmobCallback<T>(T response, BmobException exception);
}

namespace cn.bmob.response
{
    public class QueryCallbackData<T>
    {
        public List<T> results;
        // Only set when the query asked for Count, or by a count statement.
        public BmobInt count;
    }

    public class CreateCallbackData
    {
        public string objectId;
        public string createdAt;
    }

    public class UpdateCallbackData
    {
        public string updatedAt;
    }
}

namespace cn.bmob.exception
{
    public class BmobException : Exception
    {
        public BmobException(string message) : base(message) { }
    }
}

namespace cn.bmob.tools
{
    public static class BmobDebug
    {
        public enum Level { TRACE }
        public static Level level;
        // Kept only; this stand-in logs nothing through it.
        internal static Action<object> logger;

        public static void Register(Action<object> log) { logger = log; }
    }
}
