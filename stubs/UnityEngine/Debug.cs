// Stand-in for UnityEngine.Debug: every line goes to Player.Log.
using System;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Player.WriteLog(Text(message));
		public static void LogWarning(object message) => Player.WriteLog("warning: " + Text(message));
		public static void LogError(object message) => Player.WriteLog("error: " + Text(message));

		/// <summary>"exception: Type: message (at Class.Method)", the place being where it was thrown.</summary>
		public static void LogException(Exception exception)
		{
			while (exception is TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
			string where = "";
			StackFrame[] frames = new StackTrace(exception, false).GetFrames();
			if (frames != null && frames.Length > 0)
			{
				MethodBase m = frames[0].GetMethod();
				if (m != null) where = " (at " + Place(m) + ")";
			}
			Player.WriteLog("exception: " + exception.GetType().Name + ": " + exception.Message + where);
		}

		/// <summary>Class.Method, with an iterator's or lambda's generated names turned back into the method that holds it.</summary>
		static string Place(MethodBase m)
		{
			Type t = m.DeclaringType;
			string method = m.Name;
			while (t != null && t.Name.StartsWith("<") && t.DeclaringType != null)
			{
				int end = t.Name.IndexOf('>');
				if (end > 1) method = t.Name.Substring(1, end - 1);
				t = t.DeclaringType;
			}
			if (method.StartsWith("<") && method.IndexOf('>') > 1) method = method.Substring(1, method.IndexOf('>') - 1);
			return (t != null ? t.Name + "." : "") + method;
		}

		static string Text(object message) => message == null ? "Null" : message.ToString();
	}
}
